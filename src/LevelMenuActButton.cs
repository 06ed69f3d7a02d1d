/*
 * Controls one act tab in the level menu. It locks and dims itself when its act is not yet
 * reachable, reports clicks as its act index through OnActSelect, and swaps highlight sprites on
 * request.
 */
using UnityEngine;

public class LevelMenuActButton : MonoBehaviour {

	public delegate void ActSelectEvent (int i);
	public ActSelectEvent OnActSelect;

	public ButtonHandler button;
	int actIndex;
	bool isEnabled = true;


	// Use this for initialization
	void Start () {
		button.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedButton);
	}

	public void Init (int actIndex) {
		this.actIndex = actIndex;

		if(!IsUnlocked(actIndex)) {
			button.SetEnable(false, true);
			// Sprite suffix _1 marks a locked act, _2 normal and _3 highlighted. A locked button
			// ignores HiLite.
			button.SetSprite("level_act"+(actIndex+1).ToString()+"_1");
			isEnabled = false;
		}
	}

	void ClickedButton () {
		if(OnActSelect != null) {
			OnActSelect(actIndex);
		}
	}

	public static bool IsUnlocked(int actIndex) {
		// Each of acts 0 to 3 needs UnlockedLevel to reach a fixed Props.LV level; any other index
		// counts as unlocked.
		bool locked = (actIndex == 0 && Main.PlayerStats.UnlockedLevel < (int)Props.LV.Desert_StartOfPath) ||
			(actIndex == 1 && Main.PlayerStats.UnlockedLevel < (int)Props.LV.Forest_Entrance) ||
			(actIndex == 2 && Main.PlayerStats.UnlockedLevel < (int)Props.LV.Stronghold_CaveEntrance) ||
			(actIndex == 3 && Main.PlayerStats.UnlockedLevel < (int)Props.LV.Ice_Entrance);
		return !locked;
	}

	public void HiLite (bool hiLite) {
		if(!isEnabled) {
			return;
		}
		if(hiLite) {
			button.SetSprite("level_act"+(actIndex+1).ToString()+"_3");
		} else {
			button.SetSprite("level_act"+(actIndex+1).ToString()+"_2");
		}
	}
	
}
