/*
 * Confirmation dialogue for leaving the level. Its labels come from the menu/quitWindow language
 * node, and Escape or No closes it. Yes unfreezes time, records the level's statistics and
 * switches to the level menu.
 */
using UnityEngine;
using RunicRampage;

public class QuitDialogue : Window
{
    public UILabel bodyText;
    public ButtonHandler yesButton;
    public ButtonHandler noButton;

    void Start()
    {
        yesButton.OnClickEvent = ClickedYes;
        noButton.OnClickEvent = ClickedNo;

        // update button labels
        Main.XPath.Reset();
        Main.XPath.GoToNext("menu", "quitWindow");

        bodyText.text = Main.XPath.GetLang("bodyText");
        yesButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("yesButton");
        noButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("noButton");

    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClickedNo();
        }
    }

    void ClickedYes()
    {
        // The pause window that opens this dialogue set the time scale to 0, so it is reset to
        // normal speed before leaving.
        Time.timeScale = 1;

        // ADD TO STATISTIC BEFORE CHANGING SCREEN / LEVEL; a quit is neither a win nor scored.
        Main.GlobalStatistic.Add(Game.Statistic, false);

        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
        
        Main.SoundManager.StopAll(0f);
    }

    void ClickedNo()
    {
        Close();
    }
}
