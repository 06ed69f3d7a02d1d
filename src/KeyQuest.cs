/*
 * A quest solved by bringing its key to a receiver. It completes once the player carries the key
 * within 4 units of any receiver, and completing consumes the key.
 */
using UnityEngine;
using RunicRampage;

public class KeyQuest : Quest {
	
	private const float minDistanceToUnlock = 4f;

	private string helpText;
	private string succeedText;

	private Key key;

	public KeyQuest(Key key , LevelSection section, string testFlightCheckpointText = "") : base (section, testFlightCheckpointText) {
		this.key = key;
	}


	public override void InitQuest() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications");
		succeedText = Main.XPath.GetLang("doorUnlocked");
		helpText =Main.XPath.GetLang("keyQuestHelp");
	}

	public override bool IsQuestTargetComplete() {
		// On success the key leaves the inventory and the reference is cleared, so GoalPosition
		// falls back to the base value afterwards.
		if (key.IsCarriedByPlayer) {
			foreach (QuestItem receiver in Receivers) {
				if (KeyFitsDoor(key, receiver)) {
					key.RemoveFromInventory();
					key = null;
					return true;
				} 
			}
		}
		return false;
	}

	/// <summary>
	/// Measures from the door to the key's world position. Example: 3.5 units counts as fitting,
	/// while exactly 4 does not.
	/// </summary>
	bool KeyFitsDoor(Key key, QuestItem door) {
		float distance = Vector3.Distance(door.transform.position, key.WorldPosition);
		return distance < minDistanceToUnlock;
	}

	public override void SucceedQuest() {
		base.SucceedQuest();
		Game.IngameGui.notificationManager.ShowMessage(succeedText, string.Empty);
	}

	/// <summary>
	/// Points the player to the key only while it exists, belongs to an inventory and is not
	/// carried by the player.
	/// </summary>
	public override bool HasGoalPosition {
		get {
			if (key == null || key.Inventory == null) {
				return false;
			} else {
				return !key.IsCarriedByPlayer;
			}
		}
	}

	public override Vector3 GoalPosition {
		get {
			if (key != null) {
				return key.WorldPosition;
			} else {
				return base.GoalPosition;
			}
		}
	}

	protected override string GetHelpText() {
		return helpText;
	}
}
