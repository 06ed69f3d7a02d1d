using UnityEngine;
using Xunit;

/// <summary>
/// The main menu (J4), and the screen flow from it (J2).
/// </summary>
public class MainMenuTests : EngineTest
{
	/// <summary>The MainMenu scene's objects: the UI camera and the menu with its buttons.</summary>
	private static MainMenu BuildMenu()
	{
		Scene.Add<UICamera>("UICamera").gameObject.AddComponent<Camera>();
		MainMenu menu = Scene.Add<MainMenu>("MainMenu");
		menu.playButton = Scene.Button("Play", menu);
		menu.forgeButton = Scene.Button("Shop", menu);
		menu.optionsButton = Scene.Button("Options", menu);
		menu.creditsButton = Scene.Button("Credits", menu);
		menu.statsButton = Scene.Button("Stats", menu);
		menu.statsBackButton = Scene.Button("StatsBack", menu);
		menu.feedbackButton = Scene.Button("Feedback", menu);
		menu.facebookButton = Scene.Button("Facebook", menu);
		menu.bottomButton = Scene.Button("PlayGames", menu);
		foreach (ButtonHandler badged in new[] { menu.forgeButton, menu.bottomButton })
			badged.gameObject.AddComponent<Exclamation>().exclamationMarker = Scene.Add<UISprite>("Exclamation", badged);
		menu.menu = Scene.Add<UIPanel>("Menu", menu);
		menu.statsWin = Scene.Add<StatsWin>("StatsWin", menu);
		menu.scoreLabel = Scene.Add<UILabel>("Score", menu);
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
		Main.GlobalStatistic.totalScore = 1234;
		Main.PlayerStats.SkillPoints = 1;
		MainMenu menu = BuildMenu();

		Assert.Equal("Play", Scene.Text(menu.playButton));
		Assert.Equal("Shop", Scene.Text(menu.forgeButton));
		Assert.Equal("1234", menu.scoreLabel.text);
		Assert.True(Badge(menu.forgeButton));
		Assert.False(Badge(menu.bottomButton));

		Scene.Click(menu.bottomButton);
		Assert.Equal(3, Log.Split("Not signed in to Play Games.").Length);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.True(EngineLoop.QuitRequested);

		Scene.Click(menu.playButton);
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

		Scene.Click(GameObject.Find(button).GetComponent<ButtonHandler>());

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

		Scene.Click(menu.playButton);
		int loaded = Time.frameCount;

		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Assert.True(menu == null);
		Frames(30);
		// 0.5 s at 30 frames a second.
		Assert.InRange(finished - loaded, 14, 16);
	}
}
