/*
 * An options control that cycles through the supported languages with prev and next buttons. It
 * shows the current language's description plus an apply or a cannot-apply note, depending on
 * whether a game level is running. Language exposes the selection; nothing here applies it.
 */
using UnityEngine;

public class LanguageSelector : MonoBehaviour {
    public ButtonHandler languagePrev;
    public ButtonHandler languageNext;
    public UILabel languageCurrentLabel;
    public UILabel languageApplyLabel;
    public UILabel languageCantApply;

    private int currentLangIndex;

    public string Language {
        get {
            return Props.LANGUAGES[currentLangIndex];
        }
    }

	void Start () {
        Debug.Log("CURRENT_LANG: " + Options.Language);
        // If the saved language is not in the list, the index stays 0.
        for (int i = 0; i < Props.LANGUAGES.Length; i++)
        {
            if (Props.LANGUAGES[i] == Options.Language)
            {
                currentLangIndex = i;
                break;
            }
        }
        languagePrev.OnClickEvent = ClickedLanguagePrev;
        languageNext.OnClickEvent = ClickedLanguageNext;
        NGUITools.SetActive(languageCantApply.gameObject, Main.IsGameLevel);
        NGUITools.SetActive(languageApplyLabel.gameObject, !Main.IsGameLevel);
        UpdateLabels();
	}

    void ClickedLanguagePrev()
    {
        // Wraps around, e.g. with three languages prev from 0 goes to 2 and next from 2 goes to 0.
        currentLangIndex = (currentLangIndex > 0) ? currentLangIndex - 1 : Props.LANGUAGES.Length - 1;
        UpdateLabels();
    }

    void ClickedLanguageNext()
    {
        currentLangIndex = (currentLangIndex < Props.LANGUAGES.Length - 1) ? currentLangIndex + 1 : 0;
        UpdateLabels();
    }

    void UpdateLabels()
    {
        // Resets the XPath cursor before moving to menu/options, so lookups always start from the
        // same node.
        Main.XPath.Reset();
        Main.XPath.GoToNext("menu", "options");
        // The apply note is always English, while the cannot-apply note uses the selected
        // language.
        languageApplyLabel.text = Main.XPath.GetLang("LanguageApply", "en");
        // LANGUAGES_DESCR must line up index for index with LANGUAGES.
        languageCurrentLabel.text = Props.LANGUAGES_DESCR[currentLangIndex];
        languageCantApply.text = Main.XPath.GetLang("LanguageCantApply", Props.LANGUAGES[currentLangIndex]);
    }
	
	void Update () {
	
	}

}
