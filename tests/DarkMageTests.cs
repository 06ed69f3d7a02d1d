using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The act IV end boss (level 13): the Dark Mage's fight as DarkMageQuest and his state
/// machine run it, through the wyrm and the salvation to the story (the boss finale).
/// </summary>
public class DarkMageTests : EngineTest
{
	static string Notified
	{
		get { return Game.IngameGui.notificationManager.headline.text; }
	}

	static string Text(string key)
	{
		return Main.XPath.GetLangRoot("ingameGui/notifications/bossfightActIV/" + key);
	}

	static void Kill(string unit)
	{
		List<Attackable> units = Object.FindObjectsOfType<Attackable>().Where(a => a.name.StartsWith(unit) && a.IsAlive).ToList();
		Assert.NotEmpty(units);
		units.ForEach(a => a.killInstantly());
		Frames(2);
	}

	[Fact]
	public void MageIsHurtOnlyOnceHisClawsAreDeadThenTheWyrmAndTheSalvationEndTheActWithTheStory()
	{
		Boot();
		GameScene.Build(13);
		BossDarkMageBehaviour mage = Game.UnitManager.Boss.GetComponent<BossDarkMageBehaviour>();
		DarkMageQuest quest = Object.FindObjectOfType<DarkMageQuest>();
		Player player = Game.UnitManager.Player;
		Assert.Equal(GameObject.Find("BossMarker").transform.position, mage.transform.position);
		Assert.Equal(quest.transform.Find("PlayerMarker").position, player.transform.position);
		int lasers = 0;
		mage.laser.laserFinished += () => lasers++;
		void Hit()
		{
			player.GetComponent<DwarfAttackingObject>().attackTarget(mage.GetComponent<MonoHolder>(), 1f);
			Frames(1);
		}

		// He greets the player in front of him and lasers three times, then summons his claws.
		Play.RunUntil(() => mage.CurrentState.Name == "Summon" && !mage.CanSpawn);
		Assert.Equal(3, lasers);
		Hit();
		Assert.Equal(Text("mageIsInvunerable"), Notified);
		Assert.Equal(0f, quest.QuestProgress);
		Play.RunUntil(() => mage.CurrentState.Name == "Nova");
		Assert.Equal(Text("novaIsIncoming"), Notified);
		Play.RunUntil(() => Object.FindObjectOfType<CircleSpawnProjectile>() != null);
		Assert.False(mage.isVulnerable);
		// His claws are DarkClawBehaviour's hazards, which spawn their objects around them
		DarkClawBehaviour[] claws = Object.FindObjectsOfType<DarkClawBehaviour>();
		Assert.Equal(2, claws.Length);
		Assert.All(claws, claw => Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "DarkClawSpawn(Clone)" && Vector3.Distance(t.position, claw.transform.position) <= claw.spawnRadius + 0.01f));
		Kill("DarkClaw");
		Assert.Equal("Vulnerable", mage.CurrentState.Name);
		Assert.Equal(Text("mageIsVulnerable1"), Notified);
		Hit();
		Assert.Equal(1f / 3f, quest.QuestProgress);

		// The second phase's claws; his last hit turns him into the wyrm.
		Play.RunUntil(() => mage.CurrentState.Name == "Summon" && !mage.CanSpawn);
		Kill("DarkClaw");
		Hit();
		Assert.Equal(1f, quest.QuestProgress);
		Assert.True(Game.GameplayCam.IsInCutScene);
		Play.RunUntil(() => !Game.GameplayCam.IsInCutScene);
		Assert.False(mage.gameObject.activeSelf);
		Kill("DarkWyrm");

		// He falls and drops the rune; picked up, it frees the dwarfs, and the act ends with the story.
		Play.RunUntil(() => Object.FindObjectOfType<CollectableQuestItem>() != null && !Game.GameplayCam.IsInCutScene);
		Collider rune = Object.FindObjectOfType<CollectableQuestItem>().GetComponent<Collider>();
		Assert.True(rune.enabled);
		player.SendMessage("OnTriggerEnter", rune);
		Assert.True(Game.GameplayCam.IsInCutScene);
		Play.RunUntil(() => Application.loadedLevelName == "Story", 1500);
		Assert.Equal(1, Main.PlayerStats.VictoriesPerLevel[13]);
		Assert.Contains("bossIV=\"1\"", File.ReadAllText(Path.Combine(dataPath, "savegame.xml")));
		Assert.DoesNotContain("Exception", Log);
	}
}
