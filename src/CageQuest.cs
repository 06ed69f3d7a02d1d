/*
 * Traps the player in the target section until it is cleared. On the first check with the player
 * inside, both gates close and the section's spawners start. The quest is met once no monster
 * template of that section is still unspawned or standing in it, and no spawner has a living mob
 * or is still alive and spawning. If the room is already clear on entry, the player is marked
 * caged without closing the doors, and the success message is suppressed. The second door is
 * handed to this quest and receives SucceedQuest on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CageQuest : Quest
{
	private Gate door1;
	private Gate door2;
	private bool playerCaged;
	private bool skipMessages;
	private MobSpawner[] spawners;
	private string startText;
	private string succeedText;
	private string helpText;
	
	public CageQuest (LevelSection section, string testFlightCheckpointText = "")
		: base (section, testFlightCheckpointText)
	{
	}
	
	public override void InitQuest ()
	{
		Main.XPath.Reset ();
		Main.XPath.GoToNext ("ingameGui", "notifications");
		this.startText = Main.XPath.GetLang ("cageQuestStart");
		this.succeedText = Main.XPath.GetLang ("cageQuestSucceeded");
		this.helpText = Main.XPath.GetLang ("cageQuestHelp");
		this.findDoors ();
		// Both doors start open so the player can walk in.
		this.door1.openGate (false);
		this.door2.openGate (false);
		this.findRelevantSpawners ();
		Receivers.Clear ();
	}
	
	public override bool IsQuestTargetComplete ()
	{
		Vector3 position = Game.UnitManager.Player.transform.position;
		// playerCaged limits this entry check to a single run. After that the method only reports
		// checkQuestTarget.
		if (!this.playerCaged && this.targetSection.IsInsideSection (position)) {
			if (!this.checkQuestTarget ()) {
				this.startQuest ();
			} else {
				this.playerCaged = true;
				this.skipMessages = true;
			}
		}
		return this.checkQuestTarget ();
	}
	
	private void findDoors ()
	{
		Gate[] array = (Gate[])UnityEngine.Object.FindObjectsOfType (typeof(Gate));
		foreach (Gate gate in array) {
			// If several gates share an id, the last one found is used. door1 is detached from any
			// quest, while door2 loses autoOpen and is bound to this quest.
			if (gate.Section.id == this.targetSection.id) {
				this.door1 = gate;
				this.door1.Quest = null;
			}
			if (gate.Section.id == this.targetSection.id + 1) {
				this.door2 = gate;
				this.door2.autoOpen = false;
				this.door2.Quest = this;
			}
		}
		// Only logs here; a missing door then throws a NullReferenceException at the openGate
		// calls in InitQuest.
		if (this.door1 == null || this.door2 == null) {
			Debug.LogError ("Can't find doors to close for Cage Quest! - Check level definition!");
		}
	}
	
	private void findRelevantSpawners ()
	{
		List<MobSpawner> list = new List<MobSpawner> ();
		UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType (typeof(SpawnerItem));
		foreach (SpawnerItem spawnerItem in array) {
			if (spawnerItem.Section.id == this.targetSection.id) {
				list.Add (spawnerItem.Spawner);
			}
		}
		this.spawners = list.ToArray ();
	}
	
	private void startQuest ()
	{
		Game.IngameGui.notificationManager.ShowMessage (this.startText, string.Empty);
		this.door1.closeGate (true);
		this.door2.closeGate (true);
		this.playerCaged = true;
		foreach (MobSpawner mobSpawner in this.spawners) {
			mobSpawner.StartSpawning ();
		}
	}
    private static Predicate<GameObject> pd;
    private bool checkQuestTarget ()
	{
		// Every template of the section must have spawned, and its enemy must have left the
		// section's map blocks, for example by dying.
		List<MonsterTemplate> list = Game.UnitManager.Templates.FindAll ((MonsterTemplate x) => {
			return x.sectionId == this.targetSection.id;
		});
		for (int i = 0; i < list.Count; i++) {
			MonsterTemplate monsterTemplate = list [i];
			if (!monsterTemplate.spawned) {
				return false;
			}
			if (monsterTemplate.spawnedEnemy.Components.movingObject.MapBlock != null && monsterTemplate.spawnedEnemy.Components.movingObject.MapBlock.section.id == this.targetSection.id) {
				return false;
			}
		}

        foreach (MobSpawner spawner in this.spawners)
		{
			// A spawner with no Attackable counts as not dead.
			bool attackableDead = spawner.GetComponent<Attackable>() != null && spawner.GetComponent<Attackable>().IsDead;
			bool spawningFinished = spawner.SpawningFinished;
			
			bool hasNoSpawnedMob = (spawner.SpawnedMobs.Exists( delegate(GameObject mob) {
				return mob.GetComponent<Attackable>() != null && !mob.GetComponent<Attackable>().IsDead;
			})==false);
			
			// For example, a spawner that has finished spawning with all its mobs dead passes even
			// if it is still alive. A destroyed spawner that still has one living mob fails.
			if (!hasNoSpawnedMob || (!attackableDead && !spawningFinished))
			{
				return false;
			}
		}
		return true;
	}
	
	public override void SucceedQuest ()
	{
		base.SucceedQuest ();
		this.door2.SucceedQuest ();
		// The message only shows when the doors actually closed; skipMessages is set when the room
		// was already clear on entry.
		if (this.playerCaged && !this.skipMessages) {
			Game.IngameGui.notificationManager.ShowMessage (this.succeedText, string.Empty);
		}
	}
	
	protected override string GetHelpText ()
	{
		return this.helpText;
	}
}
