using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene's objects (scenes and prefabs aren't written): Game with its AssetLibrary,
/// ControlManager and AudioHandler, the camera holder, the loading screen, the IngameGui prefab
/// with its widgets and windows, and the player, built with what their code looks up.
/// </summary>
static class GameScene
{
	// Classes whose inspector fields get widgets of the declared types.
	static readonly Type[] filled = { typeof(IngameGui), typeof(HealthBar), typeof(EmblemManager), typeof(ManaBar),
		typeof(TutorialController), typeof(NotificationManager), typeof(ComboDisplay), typeof(PauseWin), typeof(HelpScreen),
		typeof(HelpScreenItem), typeof(OptionsScreen), typeof(QuitDialogue), typeof(LoadingScreen), typeof(LanguageSelector) };
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
		{ "comboItems", 5 }, { "generalItems", 4 }, { "controlsLabels", 4 }, { "stackItemSprites", 1 } };
	// Arrays whose first element's parent the code moves or hides: they sit in a strip of their own.
	static readonly HashSet<string> inStrip = new HashSet<string> { "buttonGraphics", "stackItemSprites" };
	// Prefabs or objects set by hand.
	static readonly HashSet<string> skipped = new HashSet<string> { "popupDamage", "popupGold", "popupRunes",
		"popupPowerUp", "lifebarPrefab", "ingameGui", "helpScreen", "optionsScreen", "quitDialogue" };
	// The HUD elements with a ButtonTweener (which needs a UIAnchor).
	static readonly HashSet<string> tweened = new HashSet<string> { "pauseButton", "playerHealthBar", "comboDisplay",
		"compassContainer", "actionButton1", "actionButton2", "spellDisplay" };

	public static IngameGui Gui;
	public static GameObject Player;

	/// <summary>
	/// Goes from the booted menu to the Game scene for the level and builds its objects; the first
	/// frame runs Game.awakeGame, which sets up the managers and hides the HUD behind the loading
	/// screen.
	/// </summary>
	public static void Load(int level)
	{
		Main.ScreenManager.SelectedLevel = level;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		Assert.Equal("Game", Application.loadedLevelName);

		GameObject uiRoot = new GameObject("UI Root");
		uiRoot.SetActive(false);
		uiRoot.AddComponent<UIRoot>().manualHeight = 720;
		Make(typeof(LoadingScreen), "LoadingScreen", uiRoot.transform).gameObject.AddComponent<UIPanel>();
		uiRoot.SetActive(true);

		GameObject game = new GameObject("Game");
		game.SetActive(false);
		game.AddComponent<AssetLibrary>();
		game.AddComponent<ControlManager>();
		game.AddComponent<AudioHandler>();
		GameplayCam cam = (GameplayCam)Make(typeof(GameplayCam), "CameraHolder", game.transform);
		Camera camera = (Camera)Make(typeof(Camera), "Camera", cam.transform);
		camera.tag = "MainCamera";
		camera.gameObject.AddComponent<CameraShaker>();
		cam.EffectSnow = (GameObject)Widget(typeof(GameObject), "EffectSnow", cam.transform);
		game.AddComponent<Game>();
		game.SetActive(true);

		Gui = (IngameGui)Make(typeof(IngameGui), "IngameGui", null);
		Gui.transform.parent = uiRoot.transform;
		PauseWin pause = Gui.pauseWin;
		pause.ingameGui = Gui;
		pause.helpScreen = (HelpScreen)Make(typeof(HelpScreen), "HelpScreen", Gui.transform);
		pause.optionsScreen = (OptionsScreen)Make(typeof(OptionsScreen), "OptionsScreen", Gui.transform);
		pause.quitDialogue = (QuitDialogue)Make(typeof(QuitDialogue), "QuitDialogue", Gui.transform);
		foreach (Component window in new Component[] { pause, pause.helpScreen, pause.optionsScreen, pause.quitDialogue })
			window.gameObject.SetActive(false);
		Make(typeof(Compass), "Needle", Gui.compassContainer).gameObject.AddComponent<UISprite>();
		Make(typeof(LifebarManager), "Lifebars", uiRoot.transform);
		Gui.gameObject.SetActive(true);
		EngineLoop.RunFrames(1);
	}

	/// <summary>
	/// What the level build and Game.startGame do for the HUD, with no map, terrain or units built
	/// (J16): the build's first step (Game.SetupLevel: the level definition, music, difficulty,
	/// statistic), its end (levelGenerationFinished, which only the whole build sets), the player
	/// as spawnPlayer registers it, then startGame's HUD calls and the intro cutscene, played to its
	/// end unless told not to.
	/// </summary>
	public static void Start(bool toIntroEnd = true)
	{
		Game.Instance.SetupLevel();
		typeof(Game).GetField("levelGenerationFinished", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game.Instance, true);

		Player = new GameObject("Player");
		Player.SetActive(false);
		GameObject model = new GameObject("Model") { tag = "Model" };
		model.transform.parent = Player.transform;
		model.AddComponent<Animation>();
		foreach (Type t in new[] { typeof(CharacterController), typeof(MonoHolder), typeof(InteractiveObject), typeof(PlayerMovingObject),
			typeof(PlayerAnimatedObject), typeof(DwarfAttackingObject), typeof(PlayerAttackable), typeof(PlayerSpells),
			typeof(PlayerBehaviour), typeof(Player) })
			Player.AddComponent(t);
		// The player's own units need the terrain (J17); only its Awake runs here.
		Player.GetComponent<Player>().enabled = false;
		Player.SetActive(true);
		Game.UnitManager.Player = Player.GetComponent<Player>();

		Gui.gameObject.SetActive(true);
		UnityEngine.Object.FindObjectOfType<LoadingScreen>().gameObject.SetActive(false);
		Gui.AwakeUnit();
		Gui.StartUnit();
		Game.GameplayCam.StartUnit();
		Game.GameplayCam.CutsceneIntro();
		while (toIntroEnd && Game.GameplayCam.IsInCutScene)
			EngineLoop.RunFrames(1);
	}

	public static void Click(Component button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
	}

	public static string Label(Component button)
	{
		return button.GetComponentInChildren<UILabel>().text;
	}

	static Component Make(Type type, string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent; else go.SetActive(false);
		if (tweened.Contains(name)) { go.AddComponent<UIAnchor>(); go.AddComponent<ButtonTweener>(); }
		if (type == typeof(Transform)) return go.transform;
		Component c = go.AddComponent(type);
		if (c is ButtonHandler)
		{
			go.AddComponent<BoxCollider>();
			go.AddComponent<UIImageButton>().target = (UISprite)Make(typeof(UISprite), "Background", go.transform);
			Make(typeof(UILabel), "Label", go.transform);
			go.AddComponent<ButtonControl>();
		}
		if (filled.Contains(type))
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (skipped.Contains(f.Name) || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))) continue;
				if (!f.FieldType.IsArray) { f.SetValue(c, Widget(t, f.Name, go.transform)); continue; }
				int n = lengths.TryGetValue(f.Name, out int l) ? l : f.Name == "skillItems" ? Main.SkillManager.Skills.Count : 3;
				Transform holder = inStrip.Contains(f.Name) ? ((GameObject)Widget(typeof(GameObject), f.Name, go.transform)).transform : go.transform;
				Array items = Array.CreateInstance(t, n);
				for (int i = 0; i < n; i++) items.SetValue(Widget(t, f.Name + i, holder), i);
				f.SetValue(c, items);
			}
		}
		return c;
	}

	static object Widget(Type type, string name, Transform parent)
	{
		if (type != typeof(GameObject)) return Make(type, name, parent);
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}
}

/// <summary>
/// Pausing a level, resuming, the settings inside the level and quitting to the level menu (J25),
/// through IngameGui, PauseWin, QuitDialogue and OptionsScreen.
/// </summary>
public class PauseTests : EngineTest
{
	[Fact]
	public void PauseFreezesTimeSavesAndHidesTheHudUntilResumed()
	{
		Boot();
		GameScene.Load(0);
		GameScene.Start();
		PauseWin pause = GameScene.Gui.pauseWin;
		Collider pauseButton = GameScene.Gui.pauseButton.GetComponent<Collider>();
		Frames(10);
		Assert.True(pauseButton.enabled);

		GameScene.Click(GameScene.Gui.pauseButton);
		Frames(10);

		Assert.True(pause.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(File.Exists(Path.Combine(dataPath, "savegame.xml")));
		Assert.False(pauseButton.enabled);
		Assert.False(GameScene.Gui.tutorialController.gameObject.activeSelf);
		Assert.Equal("Resume", GameScene.Label(pause.resumeButton));

		GameScene.Click(pause.resumeButton);
		Frames(10);

		Assert.False(pause.IsPaused);
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(pauseButton.enabled);
		Assert.True(GameScene.Gui.tutorialController.gameObject.activeSelf);
	}

	[Fact]
	public void PauseIsRefusedWhileTheLevelBuildsOrTheIntroPlays()
	{
		Boot();
		GameScene.Load(0);
		EngineLoop.SendApplicationFocus(false);
		Assert.False(GameScene.Gui.pauseWin.IsPaused);

		GameScene.Start(false);
		EngineLoop.SendApplicationPause(true);
		Assert.False(GameScene.Gui.pauseWin.IsPaused);
		Assert.Equal(1f, Time.timeScale);

		while (Game.GameplayCam.IsInCutScene) Frames(1);
		EngineLoop.SendApplicationPause(true);
		Assert.True(GameScene.Gui.pauseWin.IsPaused);
		// Escape toggles: the second press resumes.
		Frames(1);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.False(GameScene.Gui.pauseWin.IsPaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuitAddsTheLevelStatisticAndGoesToTheLevelMenu()
	{
		Boot();
		GameScene.Load(0);
		GameScene.Start();
		PauseWin pause = GameScene.Gui.pauseWin;
		int killedBefore = Main.GlobalStatistic.killedEnemys;
		Game.Statistic.killedEnemys = 7;
		GameScene.Gui.ClickedPause();
		Frames(1);

		GameScene.Click(pause.backToMenuButton);
		Frames(1);
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal("Leave the level and return to the menu?", pause.quitDialogue.bodyText.text);
		GameScene.Click(pause.quitDialogue.noButton);
		Assert.True(pause.gameObject.activeSelf);
		Assert.Equal("Game", Application.loadedLevelName);

		GameScene.Click(pause.backToMenuButton);
		GameScene.Click(pause.quitDialogue.yesButton);
		Frames(1);

		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(killedBefore + 7, Main.GlobalStatistic.killedEnemys);
		Assert.Null(Game.Instance);
	}

	[Fact]
	public void SettingsInsideTheLevelHideLevelReloadsAndReturnToThePause()
	{
		Boot();
		GameScene.Load(0);
		GameScene.Start();
		PauseWin pause = GameScene.Gui.pauseWin;
		OptionsScreen options = pause.optionsScreen;
		GameScene.Gui.ClickedPause();
		Frames(1);

		GameScene.Click(pause.optionsWinButton);
		Frames(1);
		Assert.True(options.gameObject.activeSelf);
		Assert.True(pause.brickWall.activeSelf);
		Assert.False(options.creditsButton.gameObject.activeSelf);
		Assert.False(options.languageApply.GetComponent<Collider>().enabled);

		bool vignette = Main.Options.VignetteEnabled;
		Main.Options.qualitySetting = Options.Quality.Fantastic;
		GameScene.Click(options.vignetteToggle);
		GameScene.Click(options.backButton);
		Frames(1);

		Assert.NotEqual(vignette, Main.Options.VignetteEnabled);
		Assert.False(options.gameObject.activeSelf);
		Assert.True(pause.gameObject.activeSelf);
		Assert.False(pause.brickWall.activeSelf);
		Assert.True(pause.IsPaused);
		Assert.Equal("Game", Application.loadedLevelName);
	}
}
