/*
 * Base class for quests tied to a level section. Subclasses load texts in InitQuest, define
 * completion in IsQuestTargetComplete, and may report a goal position. SucceedQuest informs each
 * receiver, passes a test-flight checkpoint, marks the quest finished and raises succeeded.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest {
	
	protected LevelSection targetSection;
	private List<QuestItem> receivers = new List<QuestItem>();
	private string testFlightCheckpointText;
	private bool finished = false;

	public event QuestEventDelegate succeeded;
	
	
	public Quest(LevelSection targetSection, string testFlightCheckpointText) {
		this.targetSection = targetSection;
		this.testFlightCheckpointText = testFlightCheckpointText;
	}
	
	public virtual void InitQuest() {}
	
	public virtual void UpdateQuest() {}
	
	public virtual bool IsQuestTargetComplete() {
		return false;
	}

	public virtual void SucceedQuest() {
		foreach (QuestItem receiver in Receivers) {
			receiver.SucceedQuest();
		}
		// The subclasses here default the checkpoint text to the empty string, in which case no
		// checkpoint is passed.
		if (testFlightCheckpointText != string.Empty) {
			TestFlightUnity.PassCheckpoint(testFlightCheckpointText);
			Debug.Log("Testflight: " + testFlightCheckpointText); 
		}
		// finished is set before the event fires, so handlers already see IsFinished as true.
		finished = true;
		OnSucceded();
	}
	
	public virtual bool HasGoalPosition {
		get {
			return false;
		}
	}
	
	public virtual Vector3 GoalPosition {
		get {
			return Vector3.zero;
		}
	}

	/// <summary>
	/// The goal marker is requested only when the subclass reports a goal position, as KeyQuest
	/// does while its key is not carried.
	/// </summary>
	public void ShowHelp () {
		Game.IngameGui.notificationManager.ShowMessage(GetHelpText(), string.Empty);
		if (HasGoalPosition) {
			Game.LevelProgress.ShowQuestGoal(this);
		}
	}

	public List<QuestItem> Receivers {
		get {
			return receivers;
		}
		set {
			receivers = value;
		}
	}

	public LevelSection TargetSection {
		get {
			return targetSection;
		}
	}

	public bool IsFinished {
		get {
			return finished;
		}
	}

	protected virtual string GetHelpText() {
		return string.Empty;
	}

	#region Events

	protected void OnSucceded () {
		if (succeeded != null) {
			succeeded(this);
		}
	}

	public delegate void QuestEventDelegate(Quest quest);

	#endregion
}
