/*
 * The test sets options and progress under a German culture, ends the run and boots again, so a
 * fresh Main reads the save back. It then checks each value. Dispose restores the culture taken at
 * construction, so the following tests do not run under de-DE.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// The save game: what play and the screens change is written by Main's SaveGame and read back
/// by a fresh Main.
/// </summary>
public class SaveGameTests : EngineTest
{
	/// <summary>
	/// This is taken when the test object is constructed, before the test changes the current
	/// culture.
	/// </summary>
	private readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public override void Dispose()
	{
		// xUnit calls Dispose after each test whether it passes or fails, so the culture is
		// restored in both cases.
		CultureInfo.CurrentCulture = culture;
		base.Dispose();
	}

	[Fact]
	public void ProgressAndSettingsComeBackAfterAFreshStart()
	{
		// A device whose language writes decimals with a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Boot();
		Assert.Contains("No save game yet.", Log);

		Main.Options.MusicVol = 0.25f;
		// With sound turned off, the value read back is a SoundVol of 0, not just a flag.
		Main.Options.SoundEnabled = false;
		Main.Options.qualitySetting = Options.Quality.High;
		Main.Options.AnalogStickIsFixed = false;
		Options.Language = "de";
		Main.PlayerStats.AddMoney(1234);
		Main.PlayerStats.AddSkillpoints(3);
		Main.PlayerStats.AddKey();
		// Two calls leave a modifier of 0.05, which is checked to five places after a reload under
		// a comma-decimal culture.
		Main.PlayerStats.RebalanceDifficultyModifier(true);
		Main.PlayerStats.RebalanceDifficultyModifier(true);
		Weapon weapon = Main.WeaponManager.Weapons[1];
		weapon.Buy();
		weapon.Upgrade();
		weapon.Equip();
		Skill skill = Main.SkillManager.Skills[3];
		skill.Discover();
		skill.Buy();
		skill.Upgrade();
		skill.Equip();
		SetCollection set = Main.SetCollectionManager.GetSet(2);
		set.Complete();
		set.Items[0].LevelUp();
		Main.SetCollectionManager.Equip(set);
		Main.CharacterStatsManager.Level.Add(1500);
		Main.CharacterStatsManager.Attributes[2].Upgrade();
		Main.CharacterStatsManager.Attributes[2].Upgrade();
		Main.GlobalStatistic.totalScore = 4321;
		Main.GlobalStatistic.killedEnemys = 77;
		// This is read after every purchase and upgrade, so the comparison covers whatever those
		// spent.
		int skillPoints = Main.PlayerStats.SkillPoints;
		// A won level saves.
		Main.PlayerStats.SolveLevel(0);

		EngineLoop.EndRun();
		// The language is reset to English before the second boot, so the German text seen
		// afterwards has to come from the save.
		XpathHelper.language = "en";
		Boot();

		Assert.Contains("Save game loaded.", Log);
		Assert.DoesNotContain("Error", Log);
		Assert.DoesNotContain("Exception", Log);
		Assert.Equal(0.25f, Main.Options.MusicVol);
		Assert.Equal(0f, Main.Options.SoundVol);
		Assert.Equal(Options.Quality.High, Main.Options.qualitySetting);
		Assert.False(Main.Options.AnalogStickIsFixed);
		Assert.Equal("de", Options.Language);
		Assert.Equal("Zurück", Main.XPath.GetLangRoot("labels/BackButton"));
		Assert.Equal(1234, Main.PlayerStats.Money);
		Assert.Equal(skillPoints, Main.PlayerStats.SkillPoints);
		Assert.Equal(1, Main.PlayerStats.Keys);
		Assert.Equal(0.05f, Main.PlayerStats.DifficultyModifier, 5);
		Assert.Equal(1, Main.PlayerStats.VictoriesPerLevel[0]);
		Assert.Equal(2, Main.PlayerStats.UnlockedLevel);
		// The fresh Main builds new objects, so each one is fetched again, and Assert.Same checks
		// that the equipped item is that same object.
		weapon = Main.WeaponManager.Weapons[1];
		Assert.Same(weapon, Main.WeaponManager.CurrentWeapon);
		Assert.True(weapon.Unlocked);
		Assert.Equal(1, weapon.Level);
		skill = Main.SkillManager.Skills[3];
		Assert.Same(skill, Main.SkillManager.CurrentSkill);
		Assert.True(skill.Discovered);
		Assert.Equal(2, skill.UpgradeLevel);
		set = Main.SetCollectionManager.GetSet(2);
		Assert.Same(set, Main.SetCollectionManager.CurrentSet);
		Assert.True(set.Unlocked);
		Assert.Equal(1, set.Items[0].Level);
		Assert.Equal(1500, Main.CharacterStatsManager.Level.Experience);
		Assert.Equal(2, Main.CharacterStatsManager.Attributes[2].SpentPoints);
		Assert.Equal(4321, Main.GlobalStatistic.totalScore);
		Assert.Equal(77, Main.GlobalStatistic.killedEnemys);
	}
}
