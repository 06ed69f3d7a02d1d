/*
 * Runs the options window, which is shared by the menus and game levels. Start wires every
 * control, localizes labels from the menu/options path, and disables or hides the language and
 * credits parts when Main.IsGameLevel is true. Each handler writes a value into Main.Options and
 * then calls UpdateElements, which redraws checks, sliders and button sprites from Main.Options,
 * so the widgets always show the stored options. Leaving through Back or Credits saves the game
 * first. A hidden review-mode button appears only after repeated reveal presses.
 */
using UnityEngine;

public class OptionsScreen : RunicRampage.Window
{
    public UILabel audioHeadline;
    public UILabel musicLabel;
    public ButtonHandler musicToggle;
    public UISprite musicCheck;
    public UISlider musicSlider;
    public UILabel soundLabel;
    public ButtonHandler soundToggle;
    public UISprite soundCheck;
    public UISlider soundSlider;
	
    public UILabel graphicsHeadline;
    public UILabel qualityLabel;
    public ButtonHandler qualityLowButton;
    public ButtonHandler qualityHighButton;
    public ButtonHandler qualityFantasticButton;
    public UILabel vignetteLabel;
    public ButtonHandler vignetteToggle;
    public UISprite vignetteCheck;
    public UILabel displayLabel;
    public ButtonHandler displayPhone;
    public ButtonHandler displayTablet;
	
    public UILabel languageHeadline;
    public UILabel languageLabel;
    public LanguageSelector languageSelector;
    public ButtonHandler languageApply;
    
    public UILabel analogStickLabel;
    public ButtonHandler analogStickFixed;
    public ButtonHandler analogStickDetached;
    
    public ButtonHandler backButton;
    public ButtonHandler creditsButton;

    public ButtonHandler cheatButton;
    
    public ButtonHandler revealUnlockAll;
    /// <summary>
    /// Counts reveal presses up to 5; the press after that shows the cheat button.
    /// </summary>
    private int debugRevealReview;

    // Use this for initialization
    void Start()
    {
        backButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedBack);
        creditsButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedCredits);
        musicToggle.OnClickEvent = new ButtonHandler.ButtonEvent(ToggleMusic);
		// Horizontal input on the toggles steps the matching volume through ChangeMusicVol and
		// ChangeSoundVol, besides clicks that flip the channel on or off.
		musicToggle.GetComponent<ButtonControl>().OnHorizontal += new ButtonControl.ControlEvent( ChangeMusicVol );
        soundToggle.OnClickEvent = new ButtonHandler.ButtonEvent(ToggleSound);
		soundToggle.GetComponent<ButtonControl>().OnHorizontal += new ButtonControl.ControlEvent( ChangeSoundVol );
        qualityLowButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedQualityLow);
        qualityHighButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedQualityHigh);
        qualityFantasticButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedQualityFantastic);
        vignetteToggle.OnClickEvent = new ButtonHandler.ButtonEvent(ToggleVignette);
		// Applying a language reloads the screen, which is only done outside game levels; in a
		// level the apply button is disabled instead.
		if(!Main.IsGameLevel)
        	languageApply.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedLanguageApply);
		else
           	languageApply.SetEnable(false, false);

        analogStickFixed.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedAnalogStickFixed); 
        analogStickDetached.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedAnalogStickDetached); 
		
		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"menu","options"});
		
        audioHeadline.text = Main.XPath.GetLang("AudioHeadline");
        musicLabel.text = Main.XPath.GetLang("MusicLabel");
        soundLabel.text = Main.XPath.GetLang("SoundLabel");
		
        graphicsHeadline.text = Main.XPath.GetLang("GraphicsHeadline");
        qualityLabel.text = Main.XPath.GetLang("QualityLabel");
        qualityLowButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("QualityLow");
        qualityHighButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("QualityHigh");
        qualityFantasticButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("QualityFantastic");
        vignetteLabel.text = Main.XPath.GetLang("VignetteLabel");
		
        languageHeadline.text = Main.XPath.GetLang("LanguageHeadline");
        languageLabel.text = Main.XPath.GetLang("LanguageLabel");
		
		analogStickLabel.text = Main.XPath.GetLang("AnalogStickLabel");
		analogStickFixed.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("AnalogStickFixed");
		analogStickDetached.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("AnalogStickDetached");
		
		backButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("BackButton");
		
		//if this is a game level, then hide the credits button, otherwise localize it
		if(Main.IsGameLevel)
			NGUITools.SetActive(creditsButton.gameObject, false);
		else
			creditsButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("CreditsButton");
			
		//only set up the cheat button if it exists, otherwise we are ingame..
		//if PlayerStats cheat begin true, then just update the cheat button 'cause we are probably in game as we
		//already were here in normal menu's before
        if (cheatButton != null && !Main.PlayerStats.cheatModeActive)
        {
            // Without active cheat mode the button gets its handler but stays hidden until
            // onRevealUnlockAll turns it on.
            cheatButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedCheat);
            NGUITools.SetActive(cheatButton.gameObject, false);
        }
        else if(cheatButton != null && Main.PlayerStats.cheatModeActive){
			// With cheat mode already active no handler is assigned, and the button only shows its
			// disabled review-mode state.
			UpdateCheatButton();
		}
		
        // Always available so it don't plot its secrets so obviously
        revealUnlockAll.OnClickEvent = new ButtonHandler.ButtonEvent(onRevealUnlockAll);

        // Widgets are filled from Main.Options before the slider callbacks are added below, so
        // these first slider assignments cannot reach MusicVolChanged or SoundVolChanged.
        UpdateElements();

        musicSlider.onValueChange += MusicVolChanged;
        soundSlider.onValueChange += SoundVolChanged;
    }

	void Update(){
        if (Input.GetKeyUp(KeyCode.Hash))
        {
            onRevealUnlockAll();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClickedBack();
        }
	}

    void ClickedBack()
    {
        Main.SaveGame.Save();

        //if this is a game level, then close the level, otherwise load the main menu
        if (Main.IsGameLevel)
        {
            // In a level the camera re-reads the vignette option, which may have changed here,
            // before the window closes.
            Game.GameplayCam.ApplyVignetteSetting();
			Close();
        }
        else
        {
            Main.ScreenManager.ChangeScreen(ScreenManager.Screens.MainMenu);
        }
    }
    void ClickedCredits()
    {
        Main.SaveGame.Save();
        Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Credits);
    }

    void ClickedCheat()
    {
        Main.PlayerStats.Cheat();
        UpdateCheatButton();
    }

    void onRevealUnlockAll()
    {
        // Example: starting from 0, the first five calls raise the counter to 5 and do nothing
        // visible. The sixth and every later call activates the cheat button when one exists,
        // whether it came from the button or from releasing the Hash key.
        if (debugRevealReview < 5)
        {
            debugRevealReview++;
        }
        else if (cheatButton != null)
        {
            NGUITools.SetActive(cheatButton.gameObject, true);
        }
    }

    void UpdateCheatButton()
    {
        // Once cheat mode is on, the button is disabled, relabeled with the review-mode warning
        // and dimmed to 0.3 alpha. The label and the sprite are each changed only if found among
        // its children.
        cheatButton.SetEnable(false, true);
        UILabel label = cheatButton.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = "Review Mode ENABLED!\nDuring Review Mode progress will not get saved!\nRestart game to exit Review Mode";
        }

        UISprite sprite = cheatButton.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.alpha = 0.3f;
        }
    }

    void ToggleMusic()
    {
        // Flipping the enabled flag leaves MusicVol untouched, so turning music back on returns to
        // the previous level.
        Main.Options.MusicEnabled = !Main.Options.MusicEnabled;
        UpdateElements();
    }
    void ChangeMusicVol(float amount)
    {
        // Each horizontal step moves the volume by amount divided by 10 and clamps it to 0..1. For
        // example, 0.5 with amount 1 gives 0.6, and 0.05 with amount -1 clamps to 0.
        MusicVolChanged(Mathf.Clamp01(Main.Options.MusicVol + amount / 10.0f));
    }
    void MusicVolChanged(float newVal)
    {
        // UpdateElements setting the slider reports the value back; that echo changes nothing, so
        // a channel turned off keeps its stored level.
        if (newVal == Main.Options.MusicVol)
            return;
        Main.Options.MusicVol = newVal;
        // A volume of 0 also marks the channel disabled, and any positive value enables it, so
        // raising the slider turns a muted channel back on.
        Main.Options.MusicEnabled = (newVal > 0);
        UpdateElements();
    }
    void ToggleSound()
    {
        Main.Options.SoundEnabled = !Main.Options.SoundEnabled;
        UpdateElements();
    }
    void ChangeSoundVol(float amount)
    {
        SoundVolChanged(Mathf.Clamp01(Main.Options.SoundVol + amount / 10.0f));
    }
    void SoundVolChanged(float newVal)
    {
        if (newVal == Main.Options.SoundVol)
            return;
        Main.Options.SoundVol = newVal;
        Main.Options.SoundEnabled = (newVal > 0);
        UpdateElements();
    }

    void ClickedQualityLow()
    {
        ChangeQuality(Options.Quality.Low);
    }
    void ClickedQualityHigh()
    {
        ChangeQuality(Options.Quality.High);
    }
    void ClickedQualityFantastic()
    {
        ChangeQuality(Options.Quality.Fantastic);
    }

    void ChangeQuality(Options.Quality quality)
    {
        // Picking the quality that is already set does nothing, so the level is not reapplied.
        if (quality != Main.Options.qualitySetting)
        {
            Main.Options.qualitySetting = quality;
            // ApplyQualityLevel runs after the new setting is stored, and UpdateElements then also
            // changes whether the vignette toggle is allowed.
            Options.ApplyQualityLevel( true );
            UpdateElements();
        }
    }

    void ToggleVignette()
    {
        Main.Options.VignetteEnabled = !Main.Options.VignetteEnabled;
        UpdateElements();
    }
    void ClickedDisplayPhone()
    {

    }
    void ClickedDisplayTablet()
    {

    }

    void ClickedLanguageApply()
    {
        // The chosen language is stored on Options, and the current screen is reloaded rather than
        // relabeling widgets here.
        Options.Language = languageSelector.Language;
        Main.ScreenManager.ReloadScreen();
    }
	
    void ClickedAnalogStickFixed()
    {
        Main.Options.AnalogStickIsFixed = true;
        UpdateElements();
    }
    void ClickedAnalogStickDetached()
    {
        Main.Options.AnalogStickIsFixed = false;
        UpdateElements();
    }

    void UpdateElements()
    {
        NGUITools.SetActive(musicCheck.gameObject, Main.Options.MusicEnabled);
        musicSlider.sliderValue = Main.Options.MusicVol;

        NGUITools.SetActive(soundCheck.gameObject, Main.Options.SoundEnabled);
        soundSlider.sliderValue = Main.Options.SoundVol;

        // The button matching qualitySetting shows the pressed sprite and the others the dark one.
        // The analog stick pair below works the same way, with exactly one of the two pressed.
        qualityLowButton.SetSprite(Main.Options.qualitySetting == Options.Quality.Low ? "button_pressed" : "button_dark", true, true, true, true);
        qualityHighButton.SetSprite(Main.Options.qualitySetting == Options.Quality.High ? "button_pressed" : "button_dark", true, true, true, true);
        qualityFantasticButton.SetSprite(Main.Options.qualitySetting == Options.Quality.Fantastic ? "button_pressed" : "button_dark", true, true, true, true);
        UpdateVignette();

        analogStickFixed.SetSprite(Main.Options.AnalogStickIsFixed ? "button_pressed" : "button_dark", true, true, true, true);
        analogStickDetached.SetSprite(Main.Options.AnalogStickIsFixed ? "button_dark" : "button_pressed", true, true, true, true);
    }

    void UpdateVignette()
    {
        // The vignette toggle is usable only on Fantastic quality. On Low or High its label turns
        // grey and the toggle is disabled, while the check still shows the stored VignetteEnabled
        // value.
        bool allowed = Main.Options.qualitySetting == Options.Quality.Fantastic;
        Color c = allowed ? Color.white : Color.grey;
        vignetteLabel.color = c;

        vignetteToggle.SetEnable(allowed, true);
        NGUITools.SetActive(vignetteCheck.gameObject, Main.Options.VignetteEnabled);
    }

    void saveSettings()
    {
        Main.SaveGame.Save();
    }
}
