using UnityEngine;
using Xunit;

/// <summary>
/// Achievements: the game's calls meet their conditions, the report path runs against the
/// sign-in stand-in (no service: never signed in), and the progress survives a save and a fresh start.
/// </summary>
public class AchievementTests : EngineTest
{
	private static string State(string id, string socialId, int progress, int percent, bool achieved)
	{
		return "Achievement " + id + " (" + socialId + "): progress " + progress + ", " + percent + "%, achieved " + achieved + ", reported False";
	}

	[Fact]
	public void PlayMeetsAchievementsWhoseProgressSurvivesAFreshStart()
	{
		Boot();
		AchievementManager.AchievementsViewable button = new AchievementManager.AchievementsViewable();
		Assert.True(button.Viewed);

		Weapon weapon = Main.WeaponManager.Weapons[0];
		for (int i = 0; i < weapon.MaxLevel; i++)
			weapon.Upgrade();
		for (int i = 0; i < 3; i++)
			Main.AchievementManager.Level_Completed();
		// AchievementUpdater reports every 10 s; with no sign-in nothing goes out.
		Frames(310);
		Main.AchievementManager.Test();

		Assert.Contains("Not signed in to Play Games.", Log);
		Assert.Contains(State("blacksmith", GPGSIds.achievement_blacksmith, 1, 100, true), Log);
		Assert.Contains(State("warrior", GPGSIds.achievement_warrior, 3, 30, false), Log);
		// The Play Games button is marked while an achievement is achieved but not reported.
		Assert.False(button.Viewed);

		Main.SaveGame.Save();
		EngineLoop.EndRun();
		Boot();
		int start = Log.Length;
		for (int i = 0; i < 7; i++)
			Main.AchievementManager.Level_Completed();
		Main.AchievementManager.Test();

		string log = Log.Substring(start);
		Assert.Contains(State("blacksmith", GPGSIds.achievement_blacksmith, 1, 100, true), log);
		Assert.Contains(State("warrior", GPGSIds.achievement_warrior, 10, 100, true), log);
		Assert.False(button.Viewed);
		Assert.DoesNotContain("Error", Log);
		Assert.DoesNotContain("Exception", Log);
	}
}
