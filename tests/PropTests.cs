using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The props with game code a level places: the breakable vases and barrels with the gold and the
/// secret key they hold, the desert castle's spike traps and the fountain's thorns and poles.
/// </summary>
public class PropTests : EngineTest
{
	static Player Player
	{
		get { return Game.UnitManager.Player; }
	}

	/// <summary>The player walks up to the target and hammers it until it falls.</summary>
	static void HitUntilDown(Component target)
	{
		Play.Hammer(Player, target, () => !target.GetComponent<Attackable>().HasHealth);
	}

	[Fact]
	public void BrokenPropShowsItsRubblePaysItsGoldAndDropsTheSecretKey()
	{
		Boot();
		GameScene.Build(3, 5);
		Destructable prop = Game.UnitManager.Destructables.Single(d => d.GetComponent<ItemContainer>() != null && d.Inventory.Has(Game.DropManager.SecretKey.prefab));
		int gold = prop.Inventory.OfType<Gold>().Sum(bag => bag.Amount);
		Assert.True(gold > 0);
		int money = Main.PlayerStats.Money;

		HitUntilDown(prop);
		Frames(2);
		Assert.False(prop.normal.activeSelf);
		Assert.True(prop.destructed.activeSelf);
		Assert.Equal(money + gold, Main.PlayerStats.Money);
		Assert.NotNull(Object.FindObjectOfType<CoinSpawner>());

		CollectableSecretKey key = Object.FindObjectOfType<CollectableSecretKey>();
		Assert.Equal(prop.transform.position, key.transform.position);
		Player.SendMessage("OnTriggerEnter", key.GetComponent<Collider>());
		Frames(1);
		Assert.Equal(1, Main.PlayerStats.Keys);
		Assert.False(key.GetComponent<Collider>().enabled);
		Assert.DoesNotContain("Exception", Log);
	}

	/// <summary>The player steps onto the trap's plate (its sensor's trigger, as physics would send it).</summary>
	static void StepOn(SpikeTrap trap)
	{
		Player.transform.position = trap.transform.position;
		trap.GetComponentInChildren<SensorForAttackables>().SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
	}

	[Fact]
	public void SpikeTrapStrikesAfterItsDelayAndTheAutomaticOneOnItsCycle()
	{
		Boot();
		GameScene.Build(3, 5);
		Attackable life = Player.GetComponent<Attackable>();
		SpikeTrap trap = Object.FindObjectsOfType<SpikeTrap>().First(t => !(t is SpikeTrapAutomatic));
		SpikeTrapAutomatic automatic = Object.FindObjectOfType<SpikeTrapAutomatic>();

		// The spikes come out timeDelayedTrigger (1 s) after the step.
		StepOn(trap);
		Frames(25);
		Assert.Equal(life.MaxLife, life.CurLife);
		Frames(10);
		Assert.Equal(life.MaxLife - trap.damage, life.CurLife);
		trap.GetComponentInChildren<SensorForAttackables>().SendMessage("OnTriggerExit", Player.GetComponent<Collider>());

		// The automatic trap ignores the step and strikes when its cycle comes round, then again
		// after shownDuration and hiddenDuration (6 s).
		StepOn(automatic);
		float before = life.CurLife;
		for (int i = 0; i < 200 && life.CurLife == before; i++)
			Frames(1);
		Assert.Equal(before - automatic.damage, life.CurLife);
		Frames(170);
		Assert.Equal(before - automatic.damage, life.CurLife);
		Frames(20);
		Assert.Equal(before - 2 * automatic.damage, life.CurLife);
		Assert.DoesNotContain("Exception", Log);
	}

	/// <summary>The health globes lying at the pole.</summary>
	static CollectableLife[] LifeAt(FountainPole pole)
	{
		return Object.FindObjectsOfType<CollectableLife>().Where(life => life.transform.position == pole.transform.position).ToArray();
	}

	[Fact]
	public void FountainThornKilledLetsItsPoleGrowALifeGlobeThatComesBackOnceTaken()
	{
		Boot();
		GameScene.Build(7, 1);
		Thorns thorns = Object.FindObjectOfType<Thorns>();
		FountainPole pole = thorns.fountainPole;
		Assert.Empty(LifeAt(pole));

		HitUntilDown(thorns);
		Frames(1);
		Assert.Equal(ActionState.Dead, thorns.GetComponent<InteractiveObject>().CurrentAction);
		CollectableLife life = Assert.Single(LifeAt(pole));

		// Hurt, so the globe has life to give back.
		Player.GetComponent<Attackable>().HitWithEnvironmentDamage(100f);
		float hurt = Player.GetComponent<Attackable>().CurLife;
		Player.SendMessage("OnTriggerEnter", life.GetComponent<Collider>());
		Frames(1);
		Assert.True(Player.GetComponent<Attackable>().CurLife > hurt);
		Assert.Empty(LifeAt(pole));
		// The pole's respawnTime is 40 s.
		Frames(39 * 30);
		Assert.Empty(LifeAt(pole));
		Frames(2 * 30);
		Assert.Single(LifeAt(pole));
		Assert.DoesNotContain("Exception", Log);
	}
}
