using UnityEngine;
using Xunit;
using Screens = ScreenManager.Screens;

/// <summary>
/// The Story screen: each way in tells its part of the story with its music and goes on.
/// </summary>
public class StoryTests : EngineTest
{
	/// <summary>The Story scene's objects: the story text (a label with its fade clips) and the continue button.</summary>
	private static StoryScreen BuildStory()
	{
		StoryScreen story = Ui.Add<StoryScreen>("Story");
		UILabel label = Ui.Add<UILabel>("StoryText", story);
		label.gameObject.AddComponent<Animation>();
		story.storyText = label.gameObject.AddComponent<StoryTextController>();
		story.continueButton = Ui.Button("Continue", story);
		Frames(2);
		return story;
	}

	/// <summary>The part's music was asked for and its text shows once the fade clip changes the text.</summary>
	private StoryScreen Told(string part, SoundEffectClip music)
	{
		StoryScreen story = BuildStory();
		story.storyText.SendMessage("ChangeText");
		Frames(1);
		Assert.Contains("No AudioClip found for: " + music, Log);
		Assert.Equal(Ui.Text("menu/story/" + part), story.storyText.GetComponent<UILabel>().text);
		return story;
	}

	[Fact]
	public void FirstPlayTellsTheIntroThenStartsTheTutorialAndLaterPlaysLeadToTheLevelMenu()
	{
		Boot();
		Ui.Click(MainMenuTests.BuildMenu().playButton);
		Assert.Equal("Story", Application.loadedLevelName);
		StoryScreen story = Told("Intro", SoundEffectClip.MUSIC_STORY_INTRO);
		Assert.Contains(Object.FindObjectsOfType<SoundFader>(), music => music.IsPlaying);

		Ui.Click(story.continueButton);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(0, Main.ScreenManager.SelectedLevel);

		// Out of the tutorial to the level menu, and back to the main menu.
		Main.ScreenManager.ChangeScreen(Screens.LevelMenu);
		Main.ScreenManager.ChangeScreen(Screens.MainMenu);
		Ui.Click(MainMenuTests.BuildMenu().playButton);
		Assert.Equal("LevelMenu", Application.loadedLevelName);

		EngineLoop.EndRun();
		Boot();
		Ui.Click(MainMenuTests.BuildMenu().playButton);
		Assert.Equal("LevelMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// Each way in sets the level as it does: level 1 chosen in the level menu, -1 by the chest pick
	/// after the first rune, the won boss level by the game.
	/// </summary>
	[Fact]
	public void LegendLeadsToTheLevelMenuAnActsEndToTheResultsAndTheOutroToTheCredits()
	{
		Boot();
		Tell(1, "Legend", SoundEffectClip.MUSIC_STORY_LEGEND, "LevelMenu", Screens.LevelMenu);
		Tell(-1, "Legend", SoundEffectClip.MUSIC_STORY_LEGEND, "LevelMenu", Screens.Game, Screens.ChestPick);
		Tell(4, "ActI", SoundEffectClip.MUSIC_STORY_ACTI, "Statistic", Screens.Game);
		Tell(13, "Outro", SoundEffectClip.MUSIC_STORY_OUTTRO, "Credits", Screens.Game);
		Assert.True(Main.PlayerStats.firstStart);
	}

	private void Tell(int level, string part, SoundEffectClip music, string next, params Screens[] way)
	{
		foreach (Screens screen in way)
			Main.ScreenManager.ChangeScreen(screen);
		Main.ScreenManager.SelectedLevel = level;
		Main.ScreenManager.ChangeScreen(Screens.Story);
		Ui.Click(Told(part, music).continueButton);
		Assert.Equal(next, Application.loadedLevelName);
	}
}
