/*
 * The first test boots fresh and checks the startup log, the frame rate, firstStart and quality,
 * then saves Low quality, ends the run and boots again to see the save applied. The second test
 * boots twice and checks that the second startup object is gone while the first Main and its
 * PlayerStats remain.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the startup scene's object with FadingSequence and Main builds the services.
/// </summary>
public class StartTests : EngineTest
{
	[Fact]
	public void StartBuildsTheServicesLoadsTheSaveAndAppliesItsQuality()
	{
		Boot();

		Assert.Contains("Sets inited.", Log);
		Assert.Contains("Save game holds Options, PlayerStats, SetCollectionManager, CharacterStatsManager, WeaponManager, SkillManager, Achievement, AchievementManager, Statistic.", Log);
		Assert.Contains("No save game yet.", Log);
		Assert.Contains("Not signed in to Play Games.", Log);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.True(Main.PlayerStats.firstStart);
		Assert.Equal("MobileFantastic", QualitySettings.names[QualitySettings.GetQualityLevel()]);

		Main.Options.qualitySetting = Options.Quality.Low;
		Main.PlayerStats.firstStart = false;
		// Saving by hand puts Low quality and firstStart being false into the save that the next
		// Boot loads.
		Main.SaveGame.Save();
		EngineLoop.EndRun();
		Boot();

		Assert.Contains("Save game loaded.", Log);
		Assert.False(Main.PlayerStats.firstStart);
		Assert.Equal("MobileLow", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void TheStartupSceneLoadedAgainKeepsTheFirstMain()
	{
		Boot();
		PlayerStats stats = Main.PlayerStats;

		GameObject copy = Boot();
		Frames(1);

		// One frame after the second Boot its object is destroyed, and PlayerStats is still the
		// same instance as before.
		Assert.True(copy == null);
		Assert.Same(stats, Main.PlayerStats);
		Assert.Single(Object.FindObjectsOfType<Main>());
	}
}
