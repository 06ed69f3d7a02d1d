/*
 * Quest objective that starts a looping sound when spawned and completes the level quest on
 * pickup, for runes only after a cutscene.
 */
using UnityEngine;

public class CollectableQuestItem : Collectable {
	public enum QuestType { STONELETTER = 1, FOUNTAIN =2, RUNE =3 };

	public QuestType questType;
	
	/// <summary>
	/// Declaring Start here replaces the base Start, so for quest items the drop sound, popup
	/// lookup and Init do not run.
	/// </summary>
	void Start() {
		SoundFader fader = SoundManager.Instance.CreateSound( SoundEffectClip.QUESTITEM_FX, gameObject.transform );
		fader.Play( true );
		fader.Volume = 1.0f;
	}

	public override void Pickup(CollectingObject collectingObject) {
		switch (questType) {
		case QuestType.STONELETTER:
			Game.LevelManager.QuestComplete();
			break;
		case QuestType.FOUNTAIN:
			Game.LevelManager.QuestComplete();
			break;
		case QuestType.RUNE:
			// Rune fragments are set to the maximum, and QuestComplete waits for the cutscene's
			// OnFinish event.
			Main.PlayerStats.RuneFragments = Props.LEVELRUNES_MAX;
			FindObjectOfType<CutsceneActIV_Salvation>().OnFinish += Game.LevelManager.QuestComplete;
			Game.GameplayCam.PlayCutscene( FindObjectOfType<CutsceneActIV_Salvation>());
			break;
		}

		base.Pickup(collectingObject);
	}
}
