using UnityEngine;

/// <summary>
/// Represents items in the game that are needed or possible to trigger quests.
/// </summary>
public class QuestItem : MonoBehaviour {
	
	/// <summary>
	/// Section and quest are set from outside; this class only stores them.
	/// </summary>
	LevelSection section;
	Quest quest;

	virtual public void SucceedQuest() {}

	public Quest Quest {
		get {
			return quest;
		}
		set {
			quest = value;
		}
	}
	
	public LevelSection Section {
		get {
			return section;
		}
		set {
			section = value;
		}
	}
}
