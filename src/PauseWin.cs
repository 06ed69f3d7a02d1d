/*
 * The pause window: it freezes time while open, restores the earlier time scale on resume, and
 * lets the player open help, options or the quit dialogue. Each sub-screen hides this window when
 * opened and reopens it through its OnClose event. The brickWall object is shown for help and
 * options and turned off again in Show. IngameGui.ClickedPause calls ActivatePause, which both
 * opens and closes the pause.
 */
using UnityEngine;
using RunicRampage;

public class PauseWin : Window
{

    public ButtonHandler helpButton;
    public ButtonHandler backToMenuButton;
    public ButtonHandler optionsWinButton;
    public ButtonHandler resumeButton;

    public IngameGui ingameGui;
    public HelpScreen helpScreen;
    public OptionsScreen optionsScreen;
    public QuitDialogue quitDialogue;

    public GameObject brickWall;

    private float currentTimeScale;

    private bool isPaused;

    public bool IsPaused
    {
        get { return isPaused; }
    }

    void Start() 
    {
        helpButton.OnClickEvent = ClickedHelp;
        optionsWinButton.OnClickEvent = ClickedOptions;
        backToMenuButton.OnClickEvent = ClickedQuit;

        resumeButton.OnClickEvent = ClickedResume;

        helpScreen.OnClose += Open;
        optionsScreen.OnClose += Open;
        quitDialogue.OnClose += Open;

        // update button labels
        Main.XPath.Reset();
        Main.XPath.GoToNext("menu", "pause");

        helpButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Help");
        optionsWinButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Settings");
        backToMenuButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Quit");
        resumeButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("Resume");
    }

    public bool ActivatePause()
    {
        // Pausing is refused during level generation and during cutscenes.
        if (Game.IsGeneratingLevel || Game.GameplayCam.IsInCutScene)
        {
            return false;
        }

        if (!isOpen && !isPaused)
        {
            // A zero scale is never stored here, so a later resume does not copy a frozen value
            // taken at this moment.
            if (Time.timeScale > 0)
            {
                currentTimeScale = Time.timeScale;
            }
            Time.timeScale = 0;
            isPaused = true;

            Open();

            return true;
        }
        else if (isOpen && isPaused)
        {
            // A second request while paused resumes the game and returns false, so the caller does
            // not save or hide the HUD again.
            ClickedResume();
        }

		return false;
    }

    void ClickedHelp()
    {
        helpScreen.Open();
        NGUITools.SetActive(brickWall, true);

        Hide();
    }

    void ClickedQuit()
    {
        quitDialogue.Open();

        Hide();
    }

    void ClickedOptions()
    {
        optionsScreen.Open();
        NGUITools.SetActive(brickWall, true);

        Hide();
    }
	
	void ClickedResume()
	{
        ingameGui.gameObject.SetActive(true);
        
        // Restores the scale saved by ActivatePause. If time was already frozen when pausing, the
        // value kept from an earlier pause is used, or 0 if there was none.
        Time.timeScale = currentTimeScale;

        Close();

        isPaused = false;
    }

    public override void Show()
    {
        base.Show();

        NGUITools.SetActive(brickWall, false);
    }
}
