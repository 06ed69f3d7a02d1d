/*
 * A popup that shows a headline and an optional message, fades them in, and fades them out after
 * the inherited timeout. It hides the tutorial panel while a message is up. Once the fade out
 * finishes, it reshows the tutorial if one is still running. messageVisible is set in ShowMessage
 * and cleared when the fade out begins.
 */
using UnityEngine;

public class NotificationManager : NotificationTweener
{
    public UILabel headline;
    public UILabel message;
    public UISprite background;
	
	private Vector3 posHeadline;
	private Vector3 posDescr;

    private bool messageVisible;
    private TutorialController tutorialController;

    private static NotificationManager instance;

    void Awake()
    {
        tutorialController = FindObjectOfType<TutorialController>();
        // The last instance to wake becomes Instance.
        instance = this;
    }

    void Start()
    {
        NGUITools.SetActive(gameObject, false);

        posHeadline = headline.transform.localPosition;
        posDescr = message.transform.localPosition;

        AddAlphaElements(headline.gameObject, message.gameObject, background.gameObject);

        OnFadeOut = HandleFadeOut;

        if (tutorialController != null)
        {
            OnFinishFadeOut = CheckRunningTutorial;
        }
    }

    public static NotificationManager Instance
    {
        get { return instance; }
    }

    public override void Show()
    {
        // Reactivation is skipped when no message is up, so the HUD's ShowInterface does not bring
        // back an empty panel.
        if (messageVisible)
        {
            base.Show();
        }
    }

    public void ShowMessage(string headline, string msg = "")
    {
        messageVisible = true;

        this.headline.text = headline;
        message.text = msg;

        // An empty message centres the headline, and an empty headline centres the message.
        this.headline.transform.localPosition = msg == string.Empty ? Vector3.zero : posHeadline;
        message.transform.localPosition = headline == string.Empty ? Vector3.zero : posDescr;

        FadeIn();
        // FadeIn stops all coroutines first, so a new message replaces any earlier pending
        // timeout.
        StartCoroutine(TimeOut());

        if (tutorialController != null)
        {
            tutorialController.Hide();
        }
    }

    public bool MessageVisible
    {
        get { return messageVisible; }
    }

    void HandleFadeOut()
    {
        messageVisible = false;
    }

    void CheckRunningTutorial()
    {
        if (tutorialController.HasTutorialRunning)
        {
            tutorialController.Show();
        }
    }
}
