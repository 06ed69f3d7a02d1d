/*
 * Shows story text on a label whose alpha follows fadeVal, which the fade animations drive. Each
 * fade method stores the new text and plays its clip. The text reaches the label only after
 * ChangeText sets a flag, on the next Update.
 */
using UnityEngine;

public class StoryTextController : MonoBehaviour
{
    private Animation textAnimation;
    private UILabel uiLabel;
    private Color uiColor;
    private string displayText;

    private bool changeText;
    private int frameCount = 0;
    public float fadeVal = 1f;
    private float lastFadeVal = 1f;

    void Start()
    {
        textAnimation = GetComponent<Animation>();
        uiLabel = GetComponent<UILabel>();
        uiColor = uiLabel.color;

        displayText = string.Empty;
        // Starting at 0 while lastFadeVal is 1 makes the first allowed Update apply alpha 0.
        fadeVal = 0.0f;
    }

    void Update()
    {
        fadeVal = Mathf.Clamp(fadeVal, 0f, 1f);

         if (changeText == true)
        {
            uiLabel.text = displayText;
            uiLabel.MarkAsChanged();
            changeText = false;
        }

        frameCount++;
        // The label keeps its original RGB and is recoloured only after the first two frames, and
        // only when fadeVal has changed. For example, fadeVal 0.5 gives alpha 0.5.
        if (uiLabel != null && lastFadeVal != fadeVal && frameCount > 2)
        {
            uiLabel.color = new Color(uiColor.r, uiColor.g, uiColor.b, fadeVal);

            lastFadeVal = fadeVal;
        }
    }

    public void FadeInText(string text)
    {
        displayText = text;
        textAnimation.Play("Text_FadeIn");
    }

    public void FadeOutInText(string text)
    {
        displayText = text;
        textAnimation.Play("Text_FadeOutIn");
    }


    /// <summary>
    /// With the default empty text, the label is left blank once ChangeText runs.
    /// </summary>
    public void FadeOutText(string text = "")
    {
        displayText = text;
        textAnimation.Play("Text_FadeOut");
    }

    public void ChangeText()
    {
        Debug.Log("Change da text");

        changeText = true;
    }
}
