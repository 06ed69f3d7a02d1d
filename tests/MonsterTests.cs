using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The monster kinds, each through its own classes in a level of its own: revivers, the ogre
/// slave, the rager, throwers and casters with their projectiles, the rifleman, the troll hut,
/// panic and flight, and the mage's emitter.
/// </summary>
public class MonsterTests : EngineTest
{
	static Player player;

	/// <summary>The level built, with the player.</summary>
	static void Level(int id, int seed = 1)
	{
		Boot();
		GameScene.Build(id, seed);
		player = Game.UnitManager.Player;
	}

	/// <summary>A monster of the level's kind spawned that far ahead of the player, as the spawners do.</summary>
	static Enemy Ahead(string kind, float distance)
	{
		Enemy enemy = Game.UnitManager.SpawnEnemy(GameScene.Prefab("Units/Enemys/" + kind), player.transform.position + new Vector3(0f, 0f, distance));
		Frames(2);
		return enemy;
	}

	/// <summary>In the level, a thrower or caster of the kind 7 ahead of the player, within its range, at the hit of its attack.</summary>
	static Enemy Shooter(int level, string kind)
	{
		Level(level);
		Enemy shooter = Ahead(kind, 7f);
		Until(shooter, ActionState.Attack);
		Play.Strike(shooter);
		return shooter;
	}

	static void Until(Enemy enemy, ActionState state)
	{
		Play.RunUntil(() => Play.State(enemy) == state, 300);
	}

	[Theory]
	[InlineData(5, "Trolls/TrollShaman", "Trolls/Troll")]
	[InlineData(8, "Trolls/TrollDruid", "Trolls/Wartroll")]
	public void ReviverRaisesAFallenTrollNearIt(int level, string reviver, string troll)
	{
		Level(level);
		UnitBehaviour caster = Ahead(reviver, 2f).GetComponent<EnemyBehaviour>();
		// A troll placed beside it as the level's spawner places its monsters
		MonsterTemplate fallen = new MonsterTemplate { prefab = GameScene.Prefab("Units/Enemys/" + troll), position = player.transform.position + new Vector3(3f, 0f, 2f) };
		Game.UnitManager.Templates.Add(fallen);
		Play.RunUntil(() => fallen.spawned, 300);
		Frames(2);
		fallen.spawnedEnemy.Components.attackable.killInstantly();
		Frames(2);
		Assert.Contains(fallen, Game.UnitManager.Revivables);
		Assert.DoesNotContain(fallen, Game.UnitManager.Templates);

		Play.RunUntil(() => caster.CurrentState.Name == "Revive", 300);
		Play.RunUntil(() => fallen.spawned && fallen.spawnedEnemy.Components.attackable.IsAlive, 300);
		Assert.Contains(fallen, Game.UnitManager.Templates);
		Assert.Empty(Game.UnitManager.Revivables);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void OgreSlaveStandsInItsBirthPoseUntilThePlayerComesNearThenHatchesAndFollows()
	{
		Level(9);
		Enemy slave = Ahead("Ogres/OgerSlave", 15f);
		OgreSlaveBehaviour birth = slave.GetComponent<OgreSlaveBehaviour>();
		Vector3 stand = slave.transform.position;
		Frames(60);
		Assert.Equal(ActionState.Sleep, Play.State(slave));
		Assert.Equal(stand, slave.transform.position);
		Assert.True(birth.slaveBase.gameObject.activeSelf);

		// Within its start distance it hatches: the birth clip plays, its base hidden, then it follows
		player.transform.position += new Vector3(0f, 0f, 6f);
		Frames(2);
		Assert.Equal("birth", birth.CurrentState.Name);
		Assert.False(birth.slaveBase.gameObject.activeSelf);
		Play.RunUntil(() => !birth.isBirthState, 40);
		Assert.True(birth.slaveBase.gameObject.activeSelf);
		Assert.Equal("Doodads", birth.slaveBase.parent.name);
		Until(slave, ActionState.Run);
		float far = Vector3.Distance(slave.transform.position, player.transform.position);
		Frames(10);
		Assert.True(Vector3.Distance(slave.transform.position, player.transform.position) < far);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void RagerHitsHarderAndFasterAfterItsSetNumberOfHits()
	{
		Level(6);
		// The player outlives the hits
		player.Attackable.invincible = true;
		Enemy rager = Ahead("Satyrs/SatyrRager", 1f);
		AttackingObject claws = rager.Components.attackingObject;
		ParticleSystem rage = rager.GetComponentInChildren<ParticleSystem>();
		for (int hit = 1; hit <= 3; hit++)
		{
			Assert.Equal(1f, claws.attackDamageMultiplier);
			Assert.False(rage.isPlaying);
			Until(rager, ActionState.Attack);
			Play.Strike(rager);
			Until(rager, ActionState.AttackCooldown);
		}

		Assert.Equal(3, claws.NumOfSuccessfulAttacks);
		Assert.Equal(1.3f, claws.attackDamageMultiplier);
		Assert.Equal(1.5f, claws.AttackSpeedMultiplier);
		Assert.True(rage.isPlaying);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void ThrowerAtRangeThrowsItsAxeAtThePlayerAndTheAxeHurtsOnItsTrigger()
	{
		Shooter(5, "Trolls/TrollAxeThrower");
		AxeProjectile axe = Object.FindObjectOfType<AxeProjectile>();
		float away = Vector3.Distance(axe.transform.position, player.transform.position);
		Frames(5);
		Assert.True(Vector3.Distance(axe.transform.position, player.transform.position) < away);

		float life = player.Attackable.CurLife;
		axe.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.True(player.Attackable.CurLife < life);
		// Spent, it is back in its pool
		Assert.False(axe.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void LichCastersMarkerFollowsThePlayerAndHurtsOnlyInItsHitWindow()
	{
		Shooter(12, "Lichs/LichCaster");
		LichCasterProjectile marker = Object.FindObjectOfType<LichCasterProjectile>();
		float life = player.Attackable.CurLife;
		// Physics sends a trigger to an enabled collider only
		void Touch()
		{
			if (marker.GetComponent<Collider>().enabled)
				marker.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		}

		player.transform.position += new Vector3(3f, 0f, 0f);
		Frames(30);
		Assert.InRange(Vector3.Distance(marker.transform.position, player.transform.position), 0.1f, 2f);
		Touch();
		Assert.Equal(life, player.Attackable.CurLife);
		// Three seconds of targeting, then a hit window of half a second
		Frames(66);
		Touch();
		Assert.True(player.Attackable.CurLife < life);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void MortarsRocketExplodesWhereItLandsAndHurtsWithinItsRadius()
	{
		Enemy mortar = Shooter(9, "Dwarfs/MadMortar");
		// The rocket hurts no one in flight
		float life = player.Attackable.MaxLife;
		Assert.Equal(life, player.Attackable.CurLife);
		Play.RunUntil(() => Object.FindObjectOfType<Explodable>() != null, 60);
		Explodable explosion = Object.FindObjectOfType<Explodable>();

		Assert.InRange(Vector3.Distance(explosion.transform.position, player.transform.position), 0f, explosion.range);
		Assert.Equal(life - explosion.damage, player.Attackable.CurLife);
		// The mortar, farther than its radius, is unhurt
		Assert.Equal(mortar.Components.attackable.MaxLife, mortar.Components.attackable.CurLife);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void RiflemanHitsOnlyWhileFacingThePlayer()
	{
		Level(9);
		Enemy rifleman = Ahead("Dwarfs/MadRifleman", 5f);
		// Every shot that faces the player lands
		rifleman.GetComponent<AttackingObjectRifle>().hitChance = 1f;
		float life = player.Attackable.CurLife;
		Until(rifleman, ActionState.Attack);
		Frames(10);
		Play.Strike(rifleman);
		Assert.True(player.Attackable.CurLife < life);

		// The next aim locks after 0.2 s; the player then steps aside
		Until(rifleman, ActionState.AttackCooldown);
		Until(rifleman, ActionState.Attack);
		Frames(10);
		player.transform.position = rifleman.transform.position + new Vector3(4f, 0f, 0f);
		life = player.Attackable.CurLife;
		Play.Strike(rifleman);
		Assert.Equal(life, player.Attackable.CurLife);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void TrollHutSpawnsTrollsOnceThePlayerIsNearUntilItIsDestroyed()
	{
		Level(5);
		House hut = Object.FindObjectOfType<House>();
		MobSpawner spawner = hut.Spawner;
		Frames(90);
		Assert.Equal(0, spawner.Count);

		// The player steps near, and outlives the trolls' hits
		player.transform.position = hut.transform.position + new Vector3(0f, 0f, 6f);
		player.Attackable.invincible = true;
		Play.RunUntil(() => spawner.Count == 2, 300);
		Assert.All(spawner.SpawnedMobs, troll => Assert.True(troll.GetComponent<Enemy>().WasSpawnedByMobSpawner));
		hut.GetComponent<Attackable>().killInstantly();
		Frames(2);
		Assert.Equal(ActionState.Dead, hut.GetComponent<InteractiveObject>().CurrentAction);
		// A troll killed now is not replaced
		spawner.SpawnedMobs[0].GetComponent<Attackable>().killInstantly();
		Frames(90);
		Assert.Equal(1, spawner.Count);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void MobDyingInPanicMakesANearbyOnePanicThenReturn()
	{
		Boot();
		// Trolls cause and catch panic, a second and a half long: the fleeing one stays in sight
		player = Play.Level(troll =>
		{
			PanicalObject panic = troll.GetComponent<PanicalObject>();
			panic.causesPanic = true;
			panic.canGetPanic = true;
			panic.panicDuration = 1.5f;
		});
		Enemy dying = Play.TrollAhead(player, 2f);
		Enemy other = Play.TrollAhead(player, 4f);
		dying.Components.attackable.killInstantly();
		Frames(2);
		Assert.Equal(ActionState.Panic, Play.State(other));
		float near = Vector3.Distance(other.transform.position, player.transform.position);
		Frames(30);
		Assert.True(Vector3.Distance(other.transform.position, player.transform.position) > near);

		// Then it comes back and attacks
		Play.RunUntil(() => Play.State(other) != ActionState.Panic, 30);
		Until(other, ActionState.Attack);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void FleeingCasterRunsFromAClosePlayer()
	{
		Level(12);
		Enemy caster = Ahead("Lichs/LichCaster", 3f);
		Play.RunUntil(() => Play.State(caster) == ActionState.Panic, 70);
		// It stays in its flight until it is beyond its flee distance, then returns
		float flee = caster.GetComponent<FleeingObject>().targetDistance;
		Play.RunUntil(() =>
		{
			Assert.Equal(ActionState.Panic, Play.State(caster));
			return Vector3.Distance(caster.transform.position, player.transform.position) > flee;
		}, 30);
		Play.RunUntil(() => Play.State(caster) != ActionState.Panic, 40);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void MagesEmitterStopsWhenItIsHit()
	{
		Level(6);
		Enemy mage = Ahead("Satyrs/SatyrMage", 1f);
		ParticleSystem emitter = mage.GetComponent<MageBehaviour>().emiter;
		// Its cast clip starts the emitter
		mage.Components.interactiveObject.Model.gameObject.SendMessage("StartParticleSystem");
		Assert.True(emitter.isPlaying);

		Play.Press(Game.IngameGui.actionButton1);
		Play.Strike(player);
		Assert.Equal(ActionState.Hit, Play.State(mage));
		Assert.False(emitter.isPlaying);
		Assert.DoesNotContain("Exception", Log);
	}
}
