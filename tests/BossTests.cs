using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The act I–III end bosses (levels 4, 7 and 10) fight through their own behaviours: each
/// wakes when the player comes near, greets him in its cutscene (which starts the level's music),
/// fights, and its death leads to the level's end.
/// </summary>
public class BossTests : EngineTest
{
	static Player Player
	{
		get { return Game.UnitManager.Player; }
	}

	/// <summary>
	/// The player walks up to the sleeping boss (the position is set), which greets him: the
	/// level's music starts with the greeting, the player can't strike during it, and the boss
	/// wakes when its scene has played.
	/// </summary>
	static Enemy Greeted()
	{
		Enemy boss = Game.UnitManager.Boss;
		FMODSoundFader music = Object.FindObjectOfType<FMODSoundFader>();
		Frames(30);
		Assert.False(music.IsPlaying);
		Player.transform.position = boss.transform.position + new Vector3(0f, 0f, 5f);
		Frames(2);
		Assert.True(Game.GameplayCam.IsInCutScene);
		Play.Press(Game.IngameGui.actionButton1);
		Assert.Equal("stand", Play.Combo(Player));
		Play.RunUntil(() => !Game.GameplayCam.IsInCutScene);
		Assert.True(music.IsPlaying);
		return boss;
	}

	/// <summary>The boss's attack reaches its hit; the player loses life.</summary>
	static void Hurts(Enemy boss)
	{
		float life = Player.GetComponent<Attackable>().CurLife;
		Play.RunUntil(() => Play.State(boss) == ActionState.Attack);
		Play.Strike(boss);
		Assert.True(Player.GetComponent<Attackable>().CurLife < life);
	}

	/// <summary>
	/// The player walks over a pickup (the trigger as physics would send it: only from an active,
	/// enabled collider).
	/// </summary>
	static void Picks(Collectable item)
	{
		Collider collider = item.GetComponent<Collider>();
		if (collider.enabled && collider.gameObject.activeInHierarchy)
			Player.SendMessage("OnTriggerEnter", collider);
	}

	/// <summary>
	/// The boss killed: its drop is not thrown at once, only when its death clip has played, and
	/// is there to pick up once its defeat has been shown.
	/// </summary>
	static T ThrownAtDeath<T>(Enemy boss, Func<T> drop) where T : Component
	{
		Assert.Null(drop());
		boss.GetComponent<Attackable>().killInstantly();
		Frames(2);
		Assert.Null(drop());
		Play.RunUntil(() => drop() != null && drop().GetComponent<Collider>().enabled && !Game.GameplayCam.IsInCutScene);
		return drop();
	}

	void Won(int level, string boss)
	{
		Play.RunUntil(() => Application.loadedLevelName == "Story");
		Assert.Equal(1, Main.PlayerStats.VictoriesPerLevel[level]);
		Assert.Contains(boss + "=\"1\"", File.ReadAllText(Path.Combine(dataPath, "savegame.xml")));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void ShamanFightsSummonsAndDropsTheStoneLetterOnlyWhenDead()
	{
		Boot();
		GameScene.Build(4, 1);
		Enemy boss = Greeted();
		Hurts(boss);

		// After meleeDuration (10 s) the shaman throws from afar; his homing shot hurts on its trigger.
		Frames(10 * 30);
		Player.transform.position = boss.transform.position + new Vector3(0f, 0f, 5f);
		Play.RunUntil(() => Play.State(boss) == ActionState.Attack);
		Play.Strike(boss);
		float life = Player.GetComponent<Attackable>().CurLife;
		Object.FindObjectOfType<ShamanBossProjectile>().SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
		Assert.True(Player.GetComponent<Attackable>().CurLife < life);

		// The summon phase calls up trolls. The boss's death kills them (they fall once the boss's
		// defeat has been shown), and only his played death clip throws the stone letter.
		MobSpawner spawner = boss.GetComponent<MobSpawner>();
		Play.RunUntil(() => spawner.Count == 2);
		Assert.All(spawner.SpawnedMobs, mob => Assert.NotNull(mob.GetComponent<ItemContainer>()));
		CollectableQuestItem letter = ThrownAtDeath(boss, () => Object.FindObjectOfType<CollectableQuestItem>());
		Assert.All(spawner.SpawnedMobs, mob => Assert.False(mob.GetComponent<Enemy>().IsAlive));
		Picks(letter);
		Won(4, "bossI");
	}

	[Fact]
	public void SatyrFightsSummonsAndItsDefeatLeadsToTheFountainsWater()
	{
		Boot();
		GameScene.Build(7, 1);
		Enemy boss = Greeted();
		Hurts(boss);
		MobSpawner spawner = boss.GetComponent<MobSpawner>();
		Play.RunUntil(() => spawner.Count == 2);

		// The fountain must be repaired first: while the satyr lives, walking into its water wins nothing.
		FountainQuest fountain = Object.FindObjectOfType<FountainQuest>();
		CollectableQuestItem water = fountain.questCollider.GetComponent<CollectableQuestItem>();
		Light lamp = fountain.questCollider.GetComponent<Light>();
		Picks(water);
		Frames(2);
		Assert.Equal(0, Main.PlayerStats.VictoriesPerLevel[7]);
		Assert.True(Player.ControlEnabled);

		// Killed, it takes its satyrs along; its defeat is shown and repairs the fountain: the thorns
		// die and the lamp brightens over 4 s (to half its light at 2 s), then the water ends the level.
		int outros = 0;
		Object.FindObjectOfType<CutsceneActII_Outro>().OnFinish += () => outros++;
		boss.GetComponent<Attackable>().killInstantly();
		Play.RunUntil(() => outros == 1);
		Assert.True(lamp.intensity < 0.02f);
		Frames(2 * 30);
		Assert.All(fountain.fountainThorns, thorn => Assert.True(thorn.IsDead));
		Assert.InRange(lamp.intensity, 0.23f, 0.27f);
		Frames(2 * 30);
		Assert.Equal(0.5f, lamp.intensity, 0.001f);
		Play.RunUntil(() => !Game.GameplayCam.IsInCutScene);
		Assert.All(spawner.SpawnedMobs, mob => Assert.False(mob.GetComponent<Enemy>().IsAlive));
		Picks(water);
		Won(7, "bossII");
	}

	[Fact]
	public void OgerLordShutsTheGateFightsAndHisKeyThrownAtHisDeathFreesTheElderDwarf()
	{
		Boot();
		// With this seed he stands inside the cage's potion zone (a trigger box): his line of sight
		// starts in it.
		GameScene.Build(10, 10);
		// The front gate opens before the player; the boss's greeting shuts it behind him.
		Gate gate = GameObject.Find("Front Gate").GetComponent<Gate>();
		Player.transform.position = gate.transform.position + Vector3.right;
		Frames(30);
		Assert.False(gate.GetComponent<Collider>().enabled);
		Enemy boss = Greeted();
		Assert.True(gate.GetComponent<Collider>().enabled);
		Hurts(boss);

		// His key is thrown when his death clip has played. The player hammers the cage's three
		// pairs of buttons, each gate's pair with the pairs before it, and the three gates open.
		Collectable key = ThrownAtDeath(boss, () => GameObject.Find("CageKey(Clone)") == null ? null : GameObject.Find("CageKey(Clone)").GetComponentInChildren<Collectable>());
		HitButton[] buttons = Object.FindObjectsOfType<HitButton>().Reverse().ToArray();
		for (int pairs = 1; pairs <= 3; pairs++)
		{
			Play.RunUntil(() => buttons.All(button => !button.ButtonPressed));
			foreach (HitButton button in buttons.Take(2 * pairs))
				Play.Hammer(Player, button, () => button.ButtonPressed);
		}
		OgerLordQuest quest = Object.FindObjectOfType<OgerLordQuest>();
		Assert.Equal(1f, quest.QuestProgress);
		Assert.Equal(Main.XPath.GetLangRoot("ingameGui/notifications/bossfightActIII/lastGateHasOpened"), Game.IngameGui.notificationManager.headline.text);

		// The key picked up opens the cage.
		Picks(key);
		quest.triggerZone.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
		Won(10, "bossIII");
	}
}
