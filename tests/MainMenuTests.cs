/*
 * Builds the MainMenu scene's objects by hand and drives them with clicks and keys. The tests
 * check the menu's labels, score and exclamation badges after boot, and the Play Games button's
 * message when signed out. They also check that Escape requests a quit and which scene each button
 * loads. One test hooks the fading sequence to measure how many frames after the load its fade
 * ends.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu, and the screen flow from it.
/// </summary>
public class MainMenuTests : EngineTest
{
	/// <summary>The MainMenu scene's objects: the UI camera and the menu with its buttons.</summary>
	internal static MainMenu BuildMenu()
	{
		Ui.Add<UICamera>("UICamera").gameObject.AddComponent<Camera>();
		MainMenu menu = Ui.Add<MainMenu>("MainMenu");
		menu.playButton = Ui.Button("Play", menu);
		menu.forgeButton = Ui.Button("Shop", menu);
		menu.optionsButton = Ui.Button("Options", menu);
		menu.creditsButton = Ui.Button("Credits", menu);
		menu.statsButton = Ui.Button("Stats", menu);
		menu.statsBackButton = Ui.Button("StatsBack", menu);
		menu.feedbackButton = Ui.Button("Feedback", menu);
		menu.facebookButton = Ui.Button("Facebook", menu);
		menu.bottomButton = Ui.Button("PlayGames", menu);
		// Only the shop and Play Games buttons get an Exclamation with a marker sprite. Badge
		// calls GetComponent on the button and reads the marker's active state, so it works on
		// those two buttons only.
		foreach (ButtonHandler badged in new[] { menu.forgeButton, menu.bottomButton })
			badged.gameObject.AddComponent<Exclamation>().exclamationMarker = Ui.Add<UISprite>("Exclamation", badged);
		menu.menu = Ui.Add<UIPanel>("Menu", menu);
		menu.statsWin = Ui.Add<StatsWin>("StatsWin", menu);
		menu.scoreLabel = Ui.Add<UILabel>("Score", menu);
		Frames(1);
		return menu;
	}

	private static bool Badge(ButtonHandler button)
	{
		return button.GetComponent<Exclamation>().exclamationMarker.gameObject.activeSelf;
	}

	[Fact]
	public void MenuShowsLabelsScoreAndBadgesSignsInQuitsAndPlayGoesToTheStoryOnTheFirstStart()
	{
		Boot();
		// With one skill point set, the shop badge must be on and the Play Games badge off.
		Main.GlobalStatistic.totalScore = 1234;
		Main.PlayerStats.SkillPoints = 1;
		MainMenu menu = BuildMenu();

		Assert.Equal("Play", Ui.Text(menu.playButton));
		Assert.Equal("Shop", Ui.Text(menu.forgeButton));
		Assert.Equal("1234", menu.scoreLabel.text);
		Assert.True(Badge(menu.forgeButton));
		Assert.False(Badge(menu.bottomButton));

		Ui.Click(menu.bottomButton);
		// Split yields n+1 pieces for n occurrences, so 3 means the message was logged twice.
		Assert.Equal(3, Log.Split("Not signed in to Play Games.").Length);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.True(EngineLoop.QuitRequested);

		// With firstStart left as booted, Play goes to Story with level 0 selected. The test below
		// sets it false and gets LevelMenu instead.
		Ui.Click(menu.playButton);
		Assert.Equal("Story", Application.loadedLevelName);
		Assert.Equal(0, Main.ScreenManager.SelectedLevel);
	}

	[Theory]
	[InlineData("Shop", "Forge")]
	[InlineData("Options", "Options")]
	[InlineData("Credits", "Credits")]
	public void EachButtonLoadsItsScreen(string button, string scene)
	{
		Boot();
		BuildMenu();

		Ui.Click(GameObject.Find(button).GetComponent<ButtonHandler>());

		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void PlayLoadsTheLevelMenuAndTheFadeFinishesAfterTheLoad()
	{
		Boot();
		Main.PlayerStats.firstStart = false;
		MainMenu menu = BuildMenu();
		int finished = 0;
		Main.FadingSequence.OnFinished += () => finished = Time.frameCount;

		Ui.Click(menu.playButton);
		// Frame count at the load, from which the fade's finish frame is measured.
		int loaded = Time.frameCount;

		Assert.Equal("LevelMenu", Application.loadedLevelName);
		// Unity's == reports the destroyed menu as null, so the click itself replaced the scene.
		Assert.True(menu == null);
		Frames(30);
		// 0.5 s at 30 frames a second.
		Assert.InRange(finished - loaded, 14, 16);
	}
}
