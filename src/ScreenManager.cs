/*
 * Turns screen requests into scene loads through a state machine with one state per reachable
 * screen, each named like its scene. ChangeScreen records the request and asks the current state
 * to check its bridges; every bridge carries checkNewScreen, so it passes only towards the screen
 * just requested. stateChangedHandler, registered as the machine's StateChanged callback, fades,
 * loads the scene named after the new state and reapplies the sleep timeout. Selected and previous
 * level numbers are stored here for other screens to read, and a static helper puts Android into
 * immersive fullscreen.
 */
using System;
using UnityEngine;

/// <summary>
/// Manages the loading and transition of game screens, using Unity's application level system together with
/// the state machine and some additional logic.
/// </summary>
public class ScreenManager
{
	/// <summary>
	/// The different screens the application can reach.
	/// </summary>
	public enum Screens {None, MainMenu, LevelMenu, Forge, Options, Credits, Game, ChestPick, Statistic, Story, Splash}

	/// <summary>
	/// Fade-in length for every screen except Game, which uses fadingDurationToGame.
	/// </summary>
	private const float fadingDuration = 0.5f;
	private const float fadingDurationToGame = 0.35f;
    private int selectedLevel = 0;
    private int lastLevel = 0;
	private StateMachine stateMachine;
	/// <summary>
	/// Screen asked for by the last ChangeScreen; checkNewScreen compares bridge targets against
	/// it.
	/// </summary>
	private Screens currentScreen;
	/// <summary>
	/// None until the first ChangeScreen.
	/// </summary>
	private Screens lastScreen;

	public ScreenManager ()
	{
		// Starts as MainMenu whatever scene is loaded, while the machine's start state is taken
		// from the loaded scene name.
		currentScreen = Screens.MainMenu;
		lastScreen = Screens.None;
		initStateMachine ();

        ApplyScreenTimeout();
	}

	/// <summary>
	/// Pairs not listed here have no bridge, and Splash and None get no state at all.
	/// </summary>
	private void initStateMachine ()
	{
		// ToString("f") gives the member name, which must also be the scene name, since
		// stateChangedHandler loads the scene named after the state.
		State menuState = new State (Screens.MainMenu.ToString ("f"));
		State levelState = new State (Screens.LevelMenu.ToString ("f"));
		State forgeState = new State (Screens.Forge.ToString ("f"));
		State optionsState = new State (Screens.Options.ToString ("f"));
		State creditsState = new State (Screens.Credits.ToString ("f"));
		State gameState = new State (Screens.Game.ToString ("f"));
        State chestpickState = new State(Screens.ChestPick.ToString("f"));
        State statisticState = new State(Screens.Statistic.ToString("f"));
        State storyState = new State(Screens.Story.ToString("f"));
        
		State[] allStates = {menuState, levelState, forgeState, optionsState, creditsState, gameState, chestpickState, statisticState, storyState};
		this.stateMachine = new StateMachine (findStartState (allStates));
		this.stateMachine.StateChanged = stateChangedHandler;

		StateBridge bridge = new StateBridge (menuState, levelState, false); //from main menu to level screen
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
        bridge = new StateBridge(menuState, storyState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(menuState, forgeState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		bridge = new StateBridge (menuState, optionsState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		bridge = new StateBridge (menuState, creditsState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		
		bridge = new StateBridge (levelState, gameState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		bridge = new StateBridge (levelState, menuState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
        bridge = new StateBridge(levelState, storyState, false); //from level menu to story level screen
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(storyState, gameState, false); //from story level screen to game
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(storyState, menuState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(storyState, levelState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(storyState, statisticState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(storyState, creditsState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);

        //from game to chestpick
        bridge = new StateBridge(gameState, chestpickState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(gameState, statisticState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(gameState, levelState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(gameState, storyState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);

        bridge = new StateBridge(chestpickState, statisticState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(chestpickState, storyState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(statisticState, menuState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(statisticState, gameState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(statisticState, levelState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(statisticState, forgeState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(levelState, menuState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(forgeState, menuState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(forgeState, levelState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
        bridge = new StateBridge(forgeState, gameState, false);
        bridge.Conditions += checkNewScreen;
        this.stateMachine.AddBridge(bridge);
		bridge = new StateBridge (optionsState, menuState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		bridge = new StateBridge (optionsState, creditsState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
		bridge = new StateBridge (creditsState, menuState, false);
		bridge.Conditions += checkNewScreen;
		this.stateMachine.AddBridge (bridge);
	}

	/// <summary>
	/// Returns null when the loaded scene matches no state, for example a scene named Splash.
	/// </summary>
	private State findStartState (State[] allStates)
	{
		foreach (State state in allStates) {
			if (state.Name == Application.loadedLevelName) {
				return state;
			}
		}
		
		return null;
	}

	/// <summary>
	/// currentScreen is set before the bridges are checked so checkNewScreen sees the request; both
	/// fields stay changed even if no bridge leads there.
	/// </summary>
	public void ChangeScreen (Screens newScreen)
	{
		lastScreen = currentScreen;
		currentScreen = newScreen;
		this.stateMachine.CurrentState.proofStateChanges ();
	}

	/// <summary>
	/// If some "random" effect (like shuffling) happens that should be visible in editor mode, we can
	/// reload the currently loaded scene.
	/// </summary>
	public void ReloadScreen()
	{
		// The handler ignores its argument and reloads whatever state is current.
		stateChangedHandler(stateMachine.CurrentState);
	}
	
	private bool checkNewScreen (StateBridge bridge)
	{
		return currentScreen.ToString ("f") == bridge.Target.Name;
	}

	/// <summary>
	/// White fade for the chest screen, black for all others.
	/// </summary>
	private void stateChangedHandler (State oldState)
	{
		if(stateMachine.CurrentState.Name == Screens.ChestPick.ToString())
		{
			Main.FadingSequence.SetColor(Color.white);
		}
		else
		{
			Main.FadingSequence.SetColor(Color.black);
		}
		Main.FadingSequence.WaitForNextLevel();
        Application.LoadLevel(stateMachine.CurrentState.Name);
        float duration = fadingDuration;

		// The Game screen fades in faster: 0.35 s instead of 0.5 s.
		if(this.CurrentScreen == Screens.Game)
		{
			duration = fadingDurationToGame;
		}

		if(stateMachine.CurrentState.Name == Screens.ChestPick.ToString())
		{
			Main.FadingSequence.FadeIn(duration, Color.white);
		}
		else
		{
			Main.FadingSequence.FadeIn(duration);
		}
        ApplyScreenTimeout();
	}

    /// <summary>
    /// Set system UI flags to hide the navigation and status bars on API levels above 18.
    /// </summary>
    public static void EnsureAndroidFullscreen()
    {
        // Give the game a full screen at least after the splash screen.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        try
        {
            // SDK_INT is read through JNI; the immersive sticky flag exists from API level 19.
            var apiLevel = new AndroidJavaClass("android.os.Build$VERSION").GetStatic<int>("SDK_INT");
            if (apiLevel >= 19)
            {
                var flags = new AndroidJavaClass("android.view.View");
                var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                var view = activity.Call<AndroidJavaObject>("findViewById", new AndroidJavaClass("android.R$id").GetStatic<int>("content"));
                // The layout flags let content extend under the bars, the hide flags remove them,
                // and immersive sticky keeps them hidden after the user swipes them back.
                int statusBarFlag = flags.GetStatic<int>("SYSTEM_UI_FLAG_LAYOUT_STABLE")
                                  | flags.GetStatic<int>("SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION")
                                  | flags.GetStatic<int>("SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN")
                                  | flags.GetStatic<int>("SYSTEM_UI_FLAG_HIDE_NAVIGATION")
                                  | flags.GetStatic<int>("SYSTEM_UI_FLAG_FULLSCREEN")
                                  | flags.GetStatic<int>("SYSTEM_UI_FLAG_IMMERSIVE_STICKY");
                // View changes must run on the Android UI thread; the runnable has its own try
                // because it may run after the outer try has finished.
                activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    try
                    {
                        view.Call("setSystemUiVisibility", statusBarFlag);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }));
            }
        }
        catch (Exception e)
        {
            // Any JNI failure is logged and the game keeps running without fullscreen.
            Debug.LogException(e);
        }
    }

    public Screens CurrentScreen
	{
		get
		{
			return currentScreen;
		}
	}
	
	public Screens LastScreen
	{
		get
		{
			return lastScreen;
		}
	}

    public int SelectedLevel
    {
        get
        {
            return selectedLevel;
        }

        set
        {
            // lastLevel takes the previous value even when the same level is set again.
            lastLevel = selectedLevel;
            selectedLevel = value;
        }
    }

    public int LastSelected
    {
        get
        {
            return lastLevel;
        }
    }

    /// <summary>
    /// Called from the constructor and after every handled screen change.
    /// </summary>
    public void ApplyScreenTimeout()
	{
        Screen.sleepTimeout = GetScreenTimeoutForCurrentLevel();
	}

    /// <summary>
    /// Screen timeout to apply; the screen currently never times out.
    /// </summary>
    /// <returns>-1 for never time out, -2 for system settings.</returns>
    private int GetScreenTimeoutForCurrentLevel()
    {
        return SleepTimeout.NeverSleep;
    }
}
