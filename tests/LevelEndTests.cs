/*
 * Plays levels to their end and checks the outcome in memory, in the saved XML and in the next
 * scene loaded. The helpers read an element from savegame.xml, find the chest and make the player
 * strike it once. RunWhileIn steps at most 600 frames while the named scene stays loaded, so a
 * failed scene change cannot hang the test. One test wins at the chest after the keeper dies, one
 * loses to a troll, and one uses the cheat-win button.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A level won at its chest or lost with the player's death, and the cheat-win button.
/// </summary>
public class LevelEndTests : EngineTest
{
	XElement Saved(string writable)
	{
		// Reads the save file from disk, so the asserts prove the result was actually written.
		return XDocument.Load(Path.Combine(dataPath, "savegame.xml")).Root.Element(writable);
	}

	static ChestQuest Chest()
	{
		return Object.FindObjectOfType<ChestQuest>();
	}

	static void HitChest()
	{
		// A single attack with factor 1 from the player's attacking component against the chest's
		// holder.
		Game.UnitManager.Player.GetComponent<DwarfAttackingObject>().attackTarget(Chest().GetComponent<MonoHolder>(), 1f);
	}

	static void RunWhileIn(string scene)
	{
		for (int i = 0; i < 600 && Application.loadedLevelName == scene; i++)
			EngineLoop.RunFrames(1);
	}

	[Fact]
	public void ChestOpensOnlyAfterItsKeeperFallsAndWinsTheLevelOnce()
	{
		Boot();
		GameScene.Build(0, 1234);
		Frames(2);
		NotificationManager notification = Game.IngameGui.notificationManager;

		HitChest();
		// Hitting the chest while its keeper lives only brings up the defeat-the-keepers
		// notification.
		Assert.Equal(Main.XPath.GetLangRoot("ingameGui/notifications/chest/defeatChestkeepers"), notification.headline.text);
		Game.UnitManager.Boss.GetComponent<Attackable>().killInstantly();
		Frames(2);
		Assert.Equal(Main.XPath.GetLangRoot("ingameGui/notifications/chest/lootChest"), notification.headline.text);
		HitChest();
		// Two hits after the keeper's death must still record a single victory, as the
		// VictoriesPerLevel check shows.
		HitChest();

		// Once the level is won, the player is invincible and has lost control.
		Assert.True(Game.UnitManager.Player.GetComponent<PlayerAttackable>().invincible);
		Assert.False(Game.UnitManager.Player.ControlEnabled);
		Assert.Equal(1, Main.PlayerStats.VictoriesPerLevel[0]);
		Assert.Equal(2, Main.PlayerStats.UnlockedLevel);
		Assert.Equal("1", Saved("PlayerStats").Attribute("winsPerLevel").Value.Split(',')[0]);
		Assert.Equal("2", Saved("PlayerStats").Attribute("unlockedLevel").Value);
		Assert.Equal(1, Main.GlobalStatistic.totalWins);
		Assert.True(Main.GlobalStatistic.LastLevelStatistic.unlockedNewLevel);
		// When the frame budget runs out without a scene change, the loaded scene is still "Game"
		// and the ChestPick assert fails.
		RunWhileIn("Game");
		Assert.Equal("ChestPick", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void PlayerBeatenToDeathByATrollLosesTheLevelSavesItAndShowsTheResults()
	{
		Boot();
		Player player = Play.Level();
		Enemy troll = Play.TrollAhead(player, 4f);
		float damage = troll.Components.attackingObject.TotalAttackDamage;

		// The troll sees the player, runs up to him and attacks; each attack clip's hit takes its
		// damage (no crit, dodge or reduction) from the player's 500 life
		for (int i = 0, hits = 0; i < 1000 && !Game.IngameGui.gameOverScreen.activeSelf; i++)
		{
			// Damage is only checked on frames where the troll is in its attack state. Strike
			// applies that attack's hit.
			if (Play.State(troll) == ActionState.Attack)
			{
				Play.Strike(troll);
				// Life is clamped at zero. With 150 damage per hit, for example, the third hit
				// leaves 50 and the fourth gives max(0, 500 − 600) = 0.
				Assert.Equal(Mathf.Max(0f, 500f - ++hits * damage), player.Attackable.CurLife, 3);
			}
			Frames(1);
		}

		// The loop can end by running out of its 1000 frames, so this assert separates a real
		// death from a timeout.
		Assert.True(Game.IngameGui.gameOverScreen.activeSelf);
		Assert.True(Main.GlobalStatistic.LastLevelStatistic.levelLost);
		Assert.Equal(1, Main.GlobalStatistic.totalDeaths);
		Assert.Equal("1", Saved("Statistic").Attribute("totalDeaths").Value);
		Assert.Equal("1", Saved("PlayerStats").Attribute("lossesInRow").Value);
		// A lost level adds nothing to that level's victory count.
		Assert.Equal(0, Main.PlayerStats.VictoriesPerLevel[1]);
		RunWhileIn("Game");
		Assert.Equal("Statistic", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void CheatWinButtonDefeatsTheChestKeeper()
	{
		Boot();
		GameScene.Build(2, 1234);
		Frames(2);

		Ui.Click(Game.IngameGui.cheatWin);
		// After the cheat button, one hit on the chest is enough to win level 2.
		HitChest();

		Assert.Equal(1, Main.PlayerStats.VictoriesPerLevel[2]);
		RunWhileIn("Game");
		Assert.Equal("ChestPick", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", Log);
	}
}
