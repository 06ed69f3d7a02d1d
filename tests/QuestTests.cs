/*
 * The tests build real levels with GameScene.Build and check that each kind of quest opens or
 * closes its gates. The helpers below move the player, find gates and read the notification
 * headline. A gate's collider being enabled means it blocks the way, and a disabled collider means
 * it is open. Each test acts, runs frames so QuestManager can see the change, checks quest state,
 * collider state and notice text, and ends by checking that the log holds no "Exception".
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's quests completing as their conditions are met, run by QuestManager from Game's
/// frames, and the bosses' quests.
/// </summary>
public class QuestTests : EngineTest
{
	/// <summary>
	/// This returns the player's Transform, not the Player component, so WalkTo can set its
	/// position; the tests that need the component read Game.UnitManager.Player directly.
	/// </summary>
	static Transform Player
	{
		get { return Game.UnitManager.Player.transform; }
	}

	/// <summary>
	/// The notification currently shown in game; the tests compare it with Text(...), so the check
	/// holds in whatever language is loaded.
	/// </summary>
	static string Notified
	{
		get { return Game.IngameGui.notificationManager.headline.text; }
	}

	/// <summary>
	/// The name is a path under ingameGui/notifications and may hold a subfolder, as in
	/// "bossfightActIII/aGateHasOpened".
	/// </summary>
	static string Text(string name)
	{
		return Main.XPath.GetLangRoot("ingameGui/notifications/" + name);
	}

	static Gate Door<T>() where T : Quest
	{
		// Single throws if the level has no gate whose quest is a T, or more than one, so each
		// level built for a test must hold exactly one.
		return Object.FindObjectsOfType<Gate>().Single(gate => gate.Quest is T);
	}

	/// <summary>
	/// The player walks up to a point (no physics here: the position is set).
	/// </summary>
	static void WalkTo(Vector3 position, int frames = 2)
	{
		Player.position = position;
		EngineLoop.RunFrames(frames);
	}

	[Fact]
	public void KeyDroppedByItsCarrierOpensTheDoorOnce()
	{
		Boot();
		GameScene.Build(2, 7);
		Gate door = Door<KeyQuest>();
		// The carrier is the only monster template whose inventory holds the key; Single fails if
		// there is none or more than one.
		MonsterTemplate carrier = Game.UnitManager.Templates.Single(t => t.Inventory != null && t.Inventory.Has<RunicRampage.Key>());

		// One unit to the right of the door is near enough to bring up the help notice; without
		// the key the gate stays shut.
		WalkTo(door.transform.position + Vector3.right);
		Assert.Equal(Text("keyQuestHelp"), Notified);
		Assert.True(door.GetComponent<Collider>().enabled);
		WalkTo(carrier.position, 20);
		carrier.spawnedEnemy.GetComponent<Attackable>().killInstantly();
		Frames(2);
		CollectableKey key = Object.FindObjectOfType<CollectableKey>();
		// The key is picked up by sending the trigger message that physics would send; holding it
		// is not enough, because the quest only finishes at the door.
		Game.UnitManager.Player.SendMessage("OnTriggerEnter", key.GetComponent<Collider>());
		Assert.True(Game.UnitManager.Player.GetComponent<CollectingObject>().Inventory.Has<RunicRampage.Key>());
		Assert.False(door.Quest.IsFinished);

		// Back at the door, with 30 frames to react, the quest finishes, the gate opens and the
		// key leaves the inventory, so the key is used up on this one door.
		WalkTo(door.transform.position + Vector3.right, 30);
		Assert.True(door.Quest.IsFinished);
		Assert.Equal(Text("doorUnlocked"), Notified);
		Assert.False(door.GetComponent<Collider>().enabled);
		Assert.False(Game.UnitManager.Player.GetComponent<CollectingObject>().Inventory.Has<RunicRampage.Key>());
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void SteppingOnTheLeverOpensTheDoor()
	{
		Boot();
		GameScene.Build(2, 1);
		Gate door = Door<LeverQuest>();
		HitLever lever = Object.FindObjectOfType<HitLever>();

		WalkTo(door.transform.position + Vector3.right, 30);
		Assert.Equal(Text("leverQuestHelp"), Notified);
		Assert.True(door.GetComponent<Collider>().enabled);
		// The player's collider is sent to the lever as a trigger message; the 30 frames that
		// follow let the quest see ButtonPressed.
		lever.SendMessage("OnTriggerEnter", Game.UnitManager.Player.GetComponent<Collider>());
		Frames(30);

		Assert.True(lever.ButtonPressed);
		Assert.True(door.Quest.IsFinished);
		Assert.Equal(Text("doorUnlocked"), Notified);
		Assert.False(door.GetComponent<Collider>().enabled);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void CageClosesBehindThePlayerUntilTheSectionsMonstersAreDead()
	{
		Boot();
		GameScene.Build(11, 3);
		Gate exit = Door<CageQuest>();
		LevelSection cage = exit.Quest.TargetSection;
		// The entry gate is the one whose Section is the cage, and both gates start open before
		// the player arrives.
		Gate entry = Object.FindObjectsOfType<Gate>().Single(gate => gate.Section == cage);
		Assert.False(entry.GetComponent<Collider>().enabled);
		Assert.False(exit.GetComponent<Collider>().enabled);

		// worldRect is two-dimensional, so its y becomes the world z; standing at the centre of
		// the section's first block counts as entering the cage and shuts both gates.
		WalkTo(new Vector3(cage.blocks[0].worldRect.center.x, 0, cage.blocks[0].worldRect.center.y), 20);
		Assert.Equal(Text("cageQuestStart"), Notified);
		Assert.True(entry.GetComponent<Collider>().enabled);
		Assert.True(exit.GetComponent<Collider>().enabled);
		// ToList takes a copy of the templates before any monster dies, so the loop goes over a
		// fixed list.
		foreach (MonsterTemplate monster in Game.UnitManager.Templates.Where(t => t.sectionId == cage.id).ToList())
		{
			WalkTo(monster.position, 20);
			monster.spawnedEnemy.GetComponent<Attackable>().killInstantly();
			Frames(2);
		}
		Frames(30);

		Assert.True(exit.Quest.IsFinished);
		Assert.Equal(Text("cageQuestSucceeded"), Notified);
		Assert.False(exit.GetComponent<Collider>().enabled);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void OgerLordsButtonPairsOpenTheArenaGatesInTurn()
	{
		Boot();
		GameScene.Build(10, 1);
		// The indices below depend on this reversed find order: buttons run pair by pair, and
		// gates[0] is the front gate, with gates[1], [2] and [3] behind it.
		HitButton[] buttons = Object.FindObjectsOfType<HitButton>().Reverse().ToArray();
		Gate[] gates = Object.FindObjectsOfType<Gate>().Reverse().ToArray();
		Player player = Game.UnitManager.Player;
		void Press(HitButton button)
		{
			Play.Hammer(player, button, () => button.ButtonPressed);
		}
		// The Ogre Lord is beaten first (alive, he follows the player to the buttons and stands in
		// the hammer's way), and his defeat shown.
		Game.UnitManager.Boss.GetComponent<Attackable>().killInstantly();
		Frames(2);
		// This waits for the camera to leave the defeat cut scene, with 300 as its limit, so the
		// buttons can be hammered afterwards.
		Play.RunUntil(() => !Game.GameplayCam.IsInCutScene, 300);

		// The first pair opens the first gate behind the front gate; the pair then rewinds.
		Press(buttons[0]);
		Assert.Equal(Text("bossfightActIII/oneButtonRemaining"), Notified);
		Press(buttons[1]);
		Assert.Equal(Text("bossfightActIII/aGateHasOpened"), Notified);
		Frames(30);
		Assert.False(gates[1].GetComponent<Collider>().enabled);
		Assert.True(gates[2].GetComponent<Collider>().enabled);
		Frames(150);
		// After 150 more frames the first button is no longer pressed: the pair has reset even
		// though its gate stays open.
		Assert.False(buttons[0].ButtonPressed);

		// Each next gate wants the pairs before it pressed again, and its own.
		foreach (HitButton button in buttons.Take(4))
			Press(button);
		Assert.Equal(Text("bossfightActIII/anotherGateHasOpened"), Notified);
		Frames(30);
		Assert.False(gates[2].GetComponent<Collider>().enabled);
		Assert.True(gates[3].GetComponent<Collider>().enabled);
		Frames(150);
		// Pressing all the buttons opens the last gate, and QuestProgress reaches exactly 1.
		foreach (HitButton button in buttons)
			Press(button);
		Assert.Equal(Text("bossfightActIII/lastGateHasOpened"), Notified);
		Assert.Equal(1f, Object.FindObjectOfType<OgerLordQuest>().QuestProgress);
		Assert.DoesNotContain("Exception", Log);
	}
}
