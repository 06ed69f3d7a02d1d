/*
 * Drives the in-game HUD. It wires the on-screen buttons to handlers and shows or hides HUD
 * widgets through their ButtonTweener components. It also forwards action-button presses to
 * Game.ControllManager, spawns floating text popups and picks which combo tutorial to start.
 * AwakeUnit must run before StartUnit, because StartUnit uses the compass found in AwakeUnit and
 * caches the camera that showPopup needs. The interfaceIsHidden flag starts true and is shared by
 * ShowInterface, HideInterface and the action handlers, so button presses are ignored until
 * ShowInterface runs.
 */
using UnityEngine;

public class IngameGui : MonoBehaviour
{
    private Compass compass;

    public Joystick joystickFixed;
    public Joystick joystickDetached;
    public ButtonHandler actionButton1;
    public ButtonHandler actionButton2;
    public ButtonHandler actionButton3;
    public ButtonHandler cheatWin;
    public ButtonHandler pauseButton;
    public HealthBar playerHealthBar;
    public HealthBar enemyHealthBar;
    public Transform compassContainer;
    public TextPopup popupDamage;
    public TextPopup popupGold;
    public TextPopup popupRunes;
    public TextPopup popupPowerUp;
    public UISprite slotImage;
    public EmblemManager spellDisplay;
    public ManaBar manaBar;
    public TutorialController tutorialController;
    public NotificationManager notificationManager;
    public ComboDisplay comboDisplay;
    public PauseWin pauseWin;
    public GameObject gameOverScreen;

    private bool onScreenControlsEnabled;
    /// <summary>
    /// Starts true so that the first ShowInterface call passes its guard and fades every element
    /// in.
    /// </summary>
    private bool interfaceIsHidden = true;
    private bool isTutorialMode;

    private Camera mainCamera;
    private Camera guiCamera;
    private float aspectRatio;

    private string controlsSuffix;

    private string critText;
    private string dodgeText;

    public void AwakeUnit()
    {
        UIRoot uiRoot = ((UIRoot) FindObjectOfType(typeof(UIRoot)));
        // This is UI units per screen pixel: a manual height of 720 on a 1440-pixel-tall screen
        // gives 0.5. It is handed to each text popup to map screen coordinates into the UI root's
        // space.
        aspectRatio = (float) uiRoot.manualHeight / Screen.height;

        actionButton1.OnPressed = Action1Pressed;
        actionButton2.OnPressed = Action2Pressed;
        actionButton3.OnPressed = Action3Pressed;
        pauseButton.OnClickEvent = ClickedPause;

        // The compass is found once here, and StartUnit calls into it, so AwakeUnit has to come
        // first.
        compass =  this.compassContainer.GetComponentInChildren<Compass>();

        cheatWin.OnClickEvent = ClickedWinningCheat;

        spellDisplay.AwakeUnit();
        manaBar.AwakeUnit();

        // currently only use on-screen controls when running on touch device
        if (Options.HasTouchControls && !Options.UseController)
        {
            onScreenControlsEnabled = true;
        }

        // Called even when the flag stays false, so the button sprites, the detached joystick and
        // the compass offset are all set to the no-touch layout.
        UpdateOnScreenControls(onScreenControlsEnabled);
    }

    public void Reset()
    {
        interfaceIsHidden = true;
        gameObject.SetActive(true);
    }

    public void UpdateOnScreenControls(bool enableOnScreenControls)
    {
        // Only the sprites of action buttons 1 and 2 are toggled; the ButtonHandler objects
        // themselves stay active.
        onScreenControlsEnabled = enableOnScreenControls;

        Game.IngameGui.actionButton1.GetComponentInChildren<UISprite>().enabled = onScreenControlsEnabled;
        Game.IngameGui.actionButton2.GetComponentInChildren<UISprite>().enabled = onScreenControlsEnabled;

        UpdateOnScreenJoystick();

        // fast hack: minimap goes beneath them if controls are visible
        if (onScreenControlsEnabled)
        {
            Game.IngameGui.compassContainer.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.17f, -0.4f);
        }
        else 
        {
            Game.IngameGui.compassContainer.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.415f, -0.38f);
        }
    }

    public bool OnScreenControlsEnabled
    {
        get { return onScreenControlsEnabled; }
    }

    public void StartUnit()
    {
        // The player health bar tracks the player's Attackable, so UnitManager must already hold
        // the player when this runs.
        playerHealthBar.CurTarget = Game.UnitManager.Player.GetComponent<Attackable>();

        // get combat texts
        Main.XPath.Reset();
        // The crit and dodge strings are loaded once per level start from the ingameGui/popups
        // language node.
        Main.XPath.GoToNext("ingameGui", "popups");
        critText = Main.XPath.GetLang("crit");
        dodgeText = Main.XPath.GetLang("dodge");

        compass.StartUnit();

        mainCamera = Camera.main;

        tutorialController.Init();
        tutorialController.Hide();
        notificationManager.Hide();

        // hide all elements, their tweens are now set so they can later fade in over time
        ButtonTweener[] tweeners = GetComponentsInChildren<ButtonTweener>();
        foreach(ButtonTweener bt in tweeners)
        {
            bt.FastHide();
            bt.StartUnit(0f);
        }

        // categorize what notification should be shown for not tutorial levels
        isTutorialMode = Game.LevelId == Props.LEVEL_TUTORIAL;
        if (isTutorialMode)
        {
            tutorialController.StartTutorialLevel();
        }
        else if (!Main.PlayerStats.comboHeavyAttackLearned)
        {
            tutorialController.TutorialHeavyAttack();
        }
        else if (!Main.PlayerStats.comboJumpAttackLearned)
        {
            tutorialController.TutorialJumpAttack();
        }
        else if (!Main.PlayerStats.comboUppercutLearned)
        {
            tutorialController.TutorialUppercut();
        }
        else if (!Main.PlayerStats.comboCircleAttackLearned)
        {
            tutorialController.TutorialCircularAttack();
        }

        cheatWin.OnClickEvent = ClickedWinningCheat;
        // Closing the pause window brings back the HUD that ClickedPause hid.
        pauseWin.OnClose = ShowInterface;
    }

    void ClickedWinningCheat()
    {
        Game.LevelManager.CHEAT_DefeatMiniBoss();
    }

    public void ClickedPause()
    {
        // ActivatePause returns true only when it has just opened the window. A press while paused
        // resumes instead and returns false, so saving and hiding happen only on entry.
        if (pauseWin.ActivatePause())
        {
            // possible auto-save may occur when pause win is opened
            Main.SaveGame.Save();
            HideInterface();
        }
    }

    void UpdateOnScreenJoystick()
    {
        // Only the detached joystick is toggled here. It is enabled when on-screen controls are on
        // and the fixed-stick option is off.
        joystickDetached.SetEnabled(onScreenControlsEnabled && !Main.Options.AnalogStickIsFixed);
    }

    /// <summary>
    /// Picks the joystick variant from the current option on every read, so Show and Hide reach
    /// whichever one is in use.
    /// </summary>
    public Joystick OnScreenJoystick
    {
        get { return Main.Options.AnalogStickIsFixed ? joystickFixed : joystickDetached; }
    }


    public void showDamageReportTexts(AttackingObject source, Attackable target, DamageReport report)
    {
        // Only critical hits produce text here; the crit string is the one loaded in StartUnit.
        if (report.wasCrit)
        {
            comboDisplay.ShowText(critText);
        }
    }

    public void showPopup(TextPopup popup, Transform target, string text)
    {
        // A fresh copy of the given template is spawned per call and parented under the HUD. It is
        // placed from the target's world position using the main camera cached in StartUnit, so
        // StartUnit must have run first.
        TextPopup p = Instantiate(popup);
        p.transform.parent = transform;

        p.showText(text, target.position, mainCamera, aspectRatio);

    }

    void Action1Pressed(ButtonHandler caller)
    {
        // Presses are dropped while the HUD is hidden, e.g. when paused or at game over. Otherwise
        // the button's current IsPressed value is forwarded, so the controller receives the
        // pressed or released state at that moment.
        if (!interfaceIsHidden)
        {
            Game.ControllManager.OnAction1Pressed(caller.IsPressed);
        }
    }

    void Action2Pressed(ButtonHandler caller)
    {
        if (!interfaceIsHidden)
        {
            Game.ControllManager.OnAction2Pressed(caller.IsPressed);
        }
    }

    void Action3Pressed(ButtonHandler caller)
    {
        if (!interfaceIsHidden)
        {
            Game.ControllManager.OnAction3Pressed(caller.IsPressed);
        }
    }

    public void ShowGameOverScreen()
    {
        // Hides the HUD first so its action buttons stop forwarding presses.
        HideInterface();
 
        // A TweenScale is added on each call: once activated below, the screen starts at three
        // times its size and eases down to normal size over 0.2 seconds.
        TweenScale tweenScale = gameOverScreen.AddComponent<TweenScale>();
        tweenScale.method = UITweener.Method.EaseIn;
        tweenScale.from = Vector3.one * 3;
        tweenScale.to = Vector3.one;
        tweenScale.duration = 0.2f;
        NGUITools.SetActive(gameOverScreen, true);
    }

    public void ShowInterface()
    {
        // Guarded so that repeated calls have no effect; the flag flips before any tween starts.
        if (interfaceIsHidden)
        {
            interfaceIsHidden = false;
            pauseButton.GetComponent<ButtonTweener>().Show();
            playerHealthBar.GetComponent<ButtonTweener>().Show();
            // Refreshing the detached joystick here applies any fixed-stick option change made
            // while the HUD was hidden.
            UpdateOnScreenJoystick();
            OnScreenJoystick.Show();
            comboDisplay.GetComponent<ButtonTweener>().Show();
            compassContainer.GetComponent<ButtonTweener>().Show();

            // show ingame buttons especially for tutorial level
            if (!isTutorialMode || tutorialController.tutAttackIntroduced)
            {
                actionButton1.GetComponent<ButtonTweener>().Show();
            }
            if (!isTutorialMode || tutorialController.tutDashIntroduced)
            {
                actionButton2.GetComponent<ButtonTweener>().Show();
            }
            if (!isTutorialMode || tutorialController.tutSpellIntroduced)
            {
                spellDisplay.Show();
            }

            // The tutorial panel stays hidden while a notification message is on screen.
            // NotificationManager.Show itself reactivates only when a message is visible.
            if (!notificationManager.MessageVisible)
            {
                tutorialController.Show();
            }
            notificationManager.Show();
        }
    }

    public void HideInterface()
    {
        // Hides every element regardless of tutorial progress; the flag set here also makes the
        // action handlers ignore presses.
        if (!interfaceIsHidden)
        {
            interfaceIsHidden = true;
            pauseButton.GetComponent<ButtonTweener>().Hide();
            playerHealthBar.GetComponent<ButtonTweener>().Hide();
            OnScreenJoystick.Hide();
            comboDisplay.GetComponent<ButtonTweener>().Hide();
            compassContainer.GetComponent<ButtonTweener>().Hide();
            actionButton1.GetComponent<ButtonTweener>().Hide();
            actionButton2.GetComponent<ButtonTweener>().Hide();
            
            spellDisplay.Hide();
            tutorialController.Hide();
            notificationManager.Hide();
        }
    }

    public void ShowComboCounter(int curCombo, bool rageMode, string rageModeText, float comboInterruptTime)
    {
        comboDisplay.Show(curCombo, rageMode, rageModeText, comboInterruptTime);
    }

    public void HideComboCounter()
    {
        comboDisplay.hide();
    }

    public void ActivateEmblem(Skill skill)
    {
        // The emblem sprite name is built from the skill's category; DeactivateEmblem switches
        // back to the plain attack sprite.
        actionButton1.SetSprite("buttonEmblem_" + skill.Category, true);
    }

    public void DeactivateEmblem()
    {
        actionButton1.SetSprite("buttonAttack", true);
    }
}
