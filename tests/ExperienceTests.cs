/*
 * Puts the player 150 experience short of level 3, hurt and at half mana, against trolls whose
 * life is cut to 20 so one strike kills; the first kill brings 100 (2350 to 2450) and changes
 * nothing else, while the second passes 2500 and must grant the skill points, unlock the mace and
 * refill life and mana.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// A kill's experience and the level-up it can bring.
/// </summary>
public class ExperienceTests : EngineTest
{
	[Fact]
	public void KillsGainExperienceAndCrossingTheThresholdLevelsUp()
	{
		Boot();
		CharacterLevel level = Main.CharacterStatsManager.Level;
		// Level 2; level 3 begins at 2500
		level.SetExperience(2350);
		int points = Main.PlayerStats.SkillPoints;
		Weapon mace = Main.WeaponManager.Weapons.Find(weapon => weapon.Id == "heavymace");
		Player player = Play.Level(troll => troll.GetComponent<Attackable>().maxLife = 20f);
		player.Attackable.HitWithEnvironmentDamage(100f);
		// The damage and lost mana give the level-up's refill something to restore, which is
		// checked once level 3 is reached.
		player.PlayerSpells.Mana.LosePortion(0.5f);

		// Out of the hit first
		Frames(20);
		Play.TrollAhead(player);
		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Assert.Equal(2450, level.Experience);
		Assert.Equal(2, level.Level);
		Assert.Equal(points, Main.PlayerStats.SkillPoints);
		Assert.False(mace.IsAvailable);

		Frames(30);
		Play.TrollAhead(player);
		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Assert.Equal(3, level.Level);
		Assert.Equal(points + Props.SKILL_POINTS_PER_LEVEL, Main.PlayerStats.SkillPoints);
		Assert.True(mace.IsAvailable);
		Assert.Equal(player.Attackable.MaxLife, player.Attackable.CurLife);
		Assert.Equal(1f, player.PlayerSpells.Mana.Proportion);
		Main.XPath.Reset();
		Assert.Equal(Main.XPath.GetLang("ingameGui/notifications/levelUp"), Game.IngameGui.notificationManager.headline.text);
		Assert.NotNull(player.transform.Find("LevelUp(Clone)"));
		Assert.DoesNotContain("Exception", Log);
	}
}
