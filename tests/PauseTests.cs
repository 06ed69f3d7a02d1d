/*
 * Tests pausing inside a built level. The pause button freezes Time.timeScale, writes
 * savegame.xml, and disables the pause button's collider and hides the tutorial until Resume.
 * Focus and application-pause events are ignored while the level builds and during the intro, and
 * Escape toggles the pause. The quit dialogue either returns to the pause window or loads
 * LevelMenu after adding the level's statistic to the global one. The in-level options screen
 * returns to the pause window without a scene load.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Pausing a level, resuming, the settings inside the level and quitting to the level menu,
/// through IngameGui, PauseWin, QuitDialogue and OptionsScreen.
/// </summary>
public class PauseTests : EngineTest
{
	[Fact]
	public void PauseFreezesTimeSavesAndHidesTheHudUntilResumed()
	{
		Boot();
		GameScene.Build(0);
		PauseWin pause = Game.IngameGui.pauseWin;
		Collider pauseButton = Game.IngameGui.pauseButton.GetComponent<Collider>();
		// The pause button's collider must be enabled after ten frames.
		Frames(10);
		Assert.True(pauseButton.enabled);

		Ui.Click(Game.IngameGui.pauseButton);
		Frames(10);

		Assert.True(pause.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(File.Exists(Path.Combine(dataPath, "savegame.xml")));
		Assert.False(pauseButton.enabled);
		Assert.False(Game.IngameGui.tutorialController.gameObject.activeSelf);
		Assert.Equal("Resume", pause.resumeButton.GetComponentInChildren<UILabel>().text);

		Ui.Click(pause.resumeButton);
		Frames(10);

		Assert.False(pause.IsPaused);
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(pauseButton.enabled);
		Assert.True(Game.IngameGui.tutorialController.gameObject.activeSelf);
	}

	[Fact]
	public void PauseIsRefusedWhileTheLevelBuildsOrTheIntroPlays()
	{
		Boot();
		GameScene.Enter(0);
		Frames(2);
		// Losing focus two frames into the build must not pause. An application pause after the
		// build but before the intro ends must not pause either.
		EngineLoop.SendApplicationFocus(false);
		Assert.False(Game.IngameGui.pauseWin.IsPaused);

		GameScene.RunUntilBuilt();
		EngineLoop.SendApplicationPause(true);
		Assert.False(Game.IngameGui.pauseWin.IsPaused);
		Assert.Equal(1f, Time.timeScale);

		GameScene.RunUntilIntroEnds();
		EngineLoop.SendApplicationPause(true);
		Assert.True(Game.IngameGui.pauseWin.IsPaused);
		// Escape toggles: the second press resumes.
		Frames(1);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.False(Game.IngameGui.pauseWin.IsPaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuitAddsTheLevelStatisticAndGoesToTheLevelMenu()
	{
		Boot();
		GameScene.Build(0);
		PauseWin pause = Game.IngameGui.pauseWin;
		int killedBefore = Main.GlobalStatistic.killedEnemys;
		// These seven kills must reach the global count only once the quit is confirmed.
		Game.Statistic.killedEnemys = 7;
		Game.IngameGui.ClickedPause();
		Frames(1);

		Ui.Click(pause.backToMenuButton);
		Frames(1);
		Assert.False(pause.gameObject.activeSelf);
		Assert.Equal("Leave the level and return to the menu?", pause.quitDialogue.bodyText.text);
		// No on the dialogue brings the pause window back, and the level stays loaded.
		Ui.Click(pause.quitDialogue.noButton);
		Assert.True(pause.gameObject.activeSelf);
		Assert.Equal("Game", Application.loadedLevelName);

		Ui.Click(pause.backToMenuButton);
		Ui.Click(pause.quitDialogue.yesButton);
		Frames(1);

		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(killedBefore + 7, Main.GlobalStatistic.killedEnemys);
		// A quit is neither a win nor scored
		Assert.Equal(0, Main.GlobalStatistic.totalWins);
		Assert.Equal(0, Main.GlobalStatistic.totalScore);
		// Leaving the level clears Game.Instance.
		Assert.Null(Game.Instance);
	}

	[Fact]
	public void SettingsInsideTheLevelHideLevelReloadsAndReturnToThePause()
	{
		Boot();
		GameScene.Build(0);
		PauseWin pause = Game.IngameGui.pauseWin;
		// The options screen here is the pause window's own, reached without loading the Options
		// scene.
		OptionsScreen options = pause.optionsScreen;
		Game.IngameGui.ClickedPause();
		Frames(1);

		Ui.Click(pause.optionsWinButton);
		Frames(1);
		Assert.True(options.gameObject.activeSelf);
		Assert.True(pause.brickWall.activeSelf);
		Assert.False(options.creditsButton.gameObject.activeSelf);
		// Inside a level, the credits button is hidden and the language apply's collider is off.
		Assert.False(options.languageApply.GetComponent<Collider>().enabled);

		bool vignette = Main.Options.VignetteEnabled;
		// Fantastic quality is set first because the vignette toggle is locked below it, as the
		// options tests show.
		Main.Options.qualitySetting = Options.Quality.Fantastic;
		Ui.Click(options.vignetteToggle);
		Ui.Click(options.backButton);
		Frames(1);

		// Back must have flipped the vignette, hidden options and the brick wall, and left the
		// game paused in the Game scene.
		Assert.NotEqual(vignette, Main.Options.VignetteEnabled);
		Assert.False(options.gameObject.activeSelf);
		Assert.True(pause.gameObject.activeSelf);
		Assert.False(pause.brickWall.activeSelf);
		Assert.True(pause.IsPaused);
		Assert.Equal("Game", Application.loadedLevelName);
	}
}
