/*
 * Checks what enemies drop and how pickups act. DropCount counts the children of the scene's Drops
 * object, where each dropped thing is placed. The tests kill enemies with and without items, pay
 * gold from a bag, and walk the player into health and mana globes. Each test then compares the
 * count and the player's stats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// What DropManager hands the level's enemies, what a fallen enemy drops, and the pickups.
/// </summary>
public class DropTests : EngineTest
{
	static int DropCount
	{
		// Find returns null when the scene has no Drops object, and this property then throws.
		get { return GameObject.Find("Drops").transform.childCount; }
	}

	[Fact]
	public void FallenEnemyDropsWhatDropManagerGaveItAndOthersDropNothing()
	{
		Boot();
		Player player = Play.Level(troll => troll.GetComponent<Attackable>().maxLife = 20f);
		// The arena's only enemy holds the level's health globe
		Enemy keeper = Game.UnitManager.Boss;
		Assert.Equal(new[] { "HealthGlobe" }, keeper.GetComponent<ItemContainer>().Inventory.Select(item => item.prefab.name));
		// This troll stands six behind the player, out of the hammer's reach, and carries no
		// items.
		Enemy empty = Play.TrollAhead(player, -6f);
		// It comes up to the player
		keeper.transform.position = player.transform.position + new Vector3(0f, 0f, 1f);
		Frames(2);

		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Assert.Equal(ActionState.Dead, Play.State(keeper));
		Assert.Equal(1, DropCount);
		Assert.Equal("HealthGlobe(Clone)", GameObject.Find("Drops").transform.GetChild(0).name);
		// Dropping takes the globe out of the inventory, so the enemy cannot drop it twice.
		Assert.False(keeper.GetComponent<ItemContainer>().Inventory.HasItems);

		empty.Components.attackable.killInstantly();
		Frames(2);
		Assert.Equal(ActionState.Dead, Play.State(empty));
		// An enemy with nothing to drop adds no object, so the count stays at the keeper's one
		// globe.
		Assert.Equal(1, DropCount);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void GoldInAFallenEnemysBagIsPaidAtOnce()
	{
		Boot();
		Player player = Play.Level();
		Enemy troll = Play.TrollAhead(player);
		troll.Components.interactiveObject.AddItem(new Gold(25, "Gameitems/GoldRunes/CoinSpawner"));
		int money = Main.PlayerStats.Money;

		troll.Components.attackable.killInstantly();
		Frames(1);

		Assert.Equal(money + 25, Main.PlayerStats.Money);
		Assert.Equal(25, Game.Statistic.collectedMoney);
		Assert.Contains(Game.IngameGui.GetComponentsInChildren<UILabel>(), label => label.text == "25");
		// The coin still leaves one object under Drops, though its gold was paid at once.
		Assert.Equal(1, DropCount);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void OrbsRefillLifeAndManaAndGoAway()
	{
		Boot();
		Player player = Play.Level();
		player.Attackable.HitWithEnvironmentDamage(300f);
		player.PlayerSpells.Mana.LosePortion(0.8f);
		GameObject life = Game.DropManager.DropOjectAtWithOffset(Game.AssetLibrary.Get(DropManager.healthDropPrefabPath, "Models/"), player.gameObject, 1f);
		GameObject mana = Game.DropManager.DropOjectAtWithOffset(Game.AssetLibrary.Get("Gameitems/HealthItems/ManaGlobe", "Models/"), player.gameObject, 1f);
		Frames(1);

		Play.WalkInto(player, life);
		Play.WalkInto(player, mana);

		// The expected life reads as 500 less the 300 taken, plus a quarter of 500: 200 + 125 =
		// 325.
		Assert.Equal(200f + 500f * 0.25f, player.Attackable.CurLife, 3);
		Assert.Equal(0.7f, player.PlayerSpells.Mana.Proportion, 3);
		// Both globes are removed once picked up.
		Assert.Equal(0, DropCount);
		Assert.DoesNotContain("Exception", Log);
	}
}
