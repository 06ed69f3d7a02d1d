/*
 * Tests the level menu screen. Open boots, applies a progress setup and switches ScreenManager to
 * LevelMenu. It then builds the menu's scene objects by hand under an inactive root and activates
 * that root. The tests check which level and act buttons are enabled, which scene a click loads,
 * and how reaching an act plays its lock's unlock with input off. They also check that the unlock
 * survives a fresh boot.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level menu and the act unlock on it, reached from the main menu.
/// </summary>
public class LevelMenuTests : EngineTest
{
	/// <summary>
	/// Root of the hand-built scene. Open sets it before Lock parents each lock object under it, so
	/// Lock only works once root exists.
	/// </summary>
	private Transform root;

	/// <summary>Boots with the progress given, goes to the level menu as Play does, and builds its scene (woken as one).</summary>
	private LevelMenu Open(System.Action progress, int locks = 0)
	{
		Boot();
		// The progress callback runs after Boot and before the screen change, before any menu
		// object exists.
		progress();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		root = new GameObject("LevelMenuScene").transform;
		// The root stays inactive while children and references are wired. Unity wakes components
		// on an inactive object only when it is activated, so they wake once against the complete
		// tree.
		root.gameObject.SetActive(false);
		Ui.Add<CameraShaker>("Camera", root);
		ButtonManager manager = Ui.Add<ButtonManager>("ButtonManager", root);
		manager.buttonHiLite = Ui.Add<UISprite>("HiLite", manager);
		manager.frameHiLite = Ui.Add<UISlicedSprite>("Frame", manager);
		manager.buttonCol1 = manager.buttonCol2 = manager.buttonCol3 = manager.buttonCol4 = new ButtonHandler[0];
		LevelMenu menu = Ui.Add<LevelMenu>("LevelMenu", root);
		menu.disableCollider = menu.gameObject.AddComponent<BoxCollider>();
		menu.exitButton = Ui.Button("Exit", menu);
		menu.naviUp = Ui.Button("Up", menu);
		menu.naviDown = Ui.Button("Down", menu);
		menu.draggablePanel = Ui.Add<UIDraggablePanel>("Panel", menu);
		// Four act buttons, each with a child Button.
		menu.actButtons = new LevelMenuActButton[4];
		for (int i = 0; i < 4; i++)
		{
			menu.actButtons[i] = Ui.Add<LevelMenuActButton>("Act" + i, menu);
			menu.actButtons[i].button = Ui.Button("Button", menu.actButtons[i]);
		}
		menu.prologueLabel = Ui.Add<UILabel>("Prologue", menu);
		menu.act1Label = Ui.Add<UILabel>("Act1", menu);
		menu.act2Label = Ui.Add<UILabel>("Act2", menu);
		menu.act3Label = Ui.Add<UILabel>("Act3", menu);
		menu.act4Label = Ui.Add<UILabel>("Act4", menu);
		// Level ids run on across the acts: prologue 0–1, act 1 2–4, act 2 5–7, act 3 8–10 and act
		// 4 11–13. Each button is named Level plus its id, which is how Level(id) finds it.
		menu.prologueButtons = Levels(menu, 0, 2);
		menu.act1Buttons = Levels(menu, 2, 3);
		menu.act2Buttons = Levels(menu, 5, 3);
		menu.act3Buttons = Levels(menu, 8, 3);
		menu.act4Buttons = Levels(menu, 11, 3);
		// With locks = 2 this adds Lock0 and Lock1 for acts 0 and 1; with the default 0, no lock
		// object exists.
		for (int act = 0; act < locks; act++)
			Lock(act);
		root.gameObject.SetActive(true);
		// One frame after activation lets the menu set up its buttons before Open returns.
		Frames(1);
		return menu;
	}

	/// <summary>
	/// Creates count level buttons under the draggable panel, with ids from first to first+count-1.
	/// Each gets a name label, a description with label and holder, and a progress object with
	/// three rune sprites.
	/// </summary>
	private LevelButton[] Levels(LevelMenu menu, int first, int count)
	{
		LevelButton[] buttons = new LevelButton[count];
		for (int i = 0; i < count; i++)
		{
			LevelButton b = buttons[i] = Ui.Add<LevelButton>("Level" + (first + i), menu.draggablePanel);
			b.nameLabel = Ui.Add<UILabel>("Name", b);
			b.description = new GameObject("Description");
			b.description.transform.parent = b.transform;
			b.descriptionLabel = Ui.Add<UILabel>("DescriptionLabel", b.description.transform);
			b.descriptionHolder = Ui.Add<UISlicedSprite>("DescriptionHolder", b.description.transform);
			b.progress = new GameObject("Progress");
			b.progress.transform.parent = b.transform;
			b.progressRunes = new UISprite[3];
			for (int r = 0; r < 3; r++)
				b.progressRunes[r] = Ui.Add<UISprite>("Rune" + r, b.progress.transform);
			b.button = Ui.Button("Button", b);
		}
		return buttons;
	}

	/// <summary>
	/// Adds a LevelMenuLocked for the act under root, with the animation, collider, key, previews,
	/// particles and armature it references.
	/// </summary>
	private void Lock(int act)
	{
		LevelMenuLocked l = Ui.Add<LevelMenuLocked>("Lock" + act, root);
		l.actIndex = act;
		l.gameObject.AddComponent<Animation>();
		l.gameObject.AddComponent<BoxCollider>();
		l.unlockButton = Ui.Button("Unlock", l);
		l.lockAnimation = Ui.Add<Animation>("LockAnimation", l);
		l.keyTrans = Ui.Add<CopyTransform>("Key", l);
		l.keyTrans.target = Ui.Add<Transform>("KeyTarget", l);
		l.previewLeft = Ui.Add<UISprite>("PreviewLeft", l);
		l.previewRight = Ui.Add<UISprite>("PreviewRight", l);
		l.lockParticles = Ui.Add<ParticleSystem>("LockParticles", l);
		l.unlockParticles = new[] { Ui.Add<ParticleSystem>("UnlockParticles", l) };
		l.lockArmature = Ui.Add<Transform>("Armature", l);
	}

	private static LevelButton Level(int id)
	{
		// Lookup by name, which depends on Levels giving every id a unique name.
		return GameObject.Find("Level" + id).GetComponent<LevelButton>();
	}

	[Fact]
	public void LevelsOpenByWinsAndRunesAndAnOpenLevelLoadsTheGame()
	{
		// Level 0 is solved and act 0 unlocked, with no rune fragments set. So level 1 stays
		// closed with one fragment missing, level 2 opens, level 3 does not, and act 1's button is
		// disabled.
		LevelMenu menu = Open(() => { Main.PlayerStats.SolveLevel(0); Main.PlayerStats.UnlockAct(0); });

		Assert.Equal("Tutorial", Level(0).nameLabel.text);
		Assert.True(Level(0).button.IsEnabled);
		Assert.False(Level(1).button.IsEnabled);
		Assert.Equal("Rune fragments missing: 1", Level(1).descriptionLabel.text);
		Assert.True(Level(2).button.IsEnabled);
		Assert.Equal("buttonLong_normal", Level(2).button.Target.spriteName);
		Assert.True(Level(2).progress.activeSelf);
		Assert.False(Level(3).button.IsEnabled);
		Assert.Equal("buttonLong_locked", Level(3).button.Target.spriteName);
		Assert.True(menu.actButtons[0].button.IsEnabled);
		Assert.False(menu.actButtons[1].button.IsEnabled);

		// Clicking the disabled level 3 leaves the scene on LevelMenu. Clicking level 2 loads Game
		// and records 2 as the selected level.
		Ui.Click(Level(3).button);
		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Ui.Click(Level(2).button);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(2, Main.ScreenManager.SelectedLevel);
	}

	[Fact]
	public void TheLegendLevelGoesThroughTheStory()
	{
		// With one rune fragment set, level 1 opens, and its click loads Story instead of Game.
		LevelMenu menu = Open(() => { Main.PlayerStats.SolveLevel(0); Main.PlayerStats.RuneFragments = 1; Main.PlayerStats.UnlockAct(0); });

		Ui.Click(Level(1).button);

		Assert.Equal("Story", Application.loadedLevelName);
		Assert.Equal(1, Main.ScreenManager.SelectedLevel);
	}

	[Fact]
	public void ReachingAnActPlaysItsUnlockWithInputOffThenEscapeReturns()
	{
		// Only level 0 is solved and UnlockAct is never called, yet act 0 must read as unlocked
		// after opening. Locks are built for acts 0 and 1.
		LevelMenu menu = Open(() => Main.PlayerStats.SolveLevel(0), 2);
		LevelMenuLocked act0 = GameObject.Find("Lock0").GetComponent<LevelMenuLocked>();
		LevelMenuLocked act1 = GameObject.Find("Lock1").GetComponent<LevelMenuLocked>();

		Assert.True(Main.PlayerStats.ActUnlocked(0));
		Assert.False(Main.PlayerStats.ActUnlocked(1));
		Assert.False(act1.keyTrans.gameObject.activeSelf);
		// While the unlock plays, the menu's UI is off and Escape must not leave LevelMenu.
		Assert.False(menu.UIEnabled);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal("LevelMenu", Application.loadedLevelName);

		// 6 * 30 + 10 frames is six seconds at 30 frames a second plus a margin; by then input is
		// back.
		Frames(6 * 30 + 10);
		Assert.True(menu.UIEnabled);
		Assert.True(Object.FindObjectOfType<ButtonManager>().enabled);
		Assert.True(act0.gameObject.activeSelf);
		// Nine seconds later, the act 0 lock has deactivated itself, while act 1's lock stays.
		Frames(9 * 30);
		Assert.False(act0.gameObject.activeSelf);
		Assert.True(act1.gameObject.activeSelf);

		// With input back on, Escape returns to MainMenu.
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// The unlock was saved: a fresh start finds the act unlocked
		EngineLoop.EndRun();
		Boot();
		Assert.True(Main.PlayerStats.ActUnlocked(0));
	}
}
