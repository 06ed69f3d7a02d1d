/*
 * Lever variant of ButtonQuest. It loads the door-unlocked and lever help texts from the
 * notifications node, then calls FindAllButtons.
 */
using UnityEngine;

public class LeverQuest : ButtonQuest {
	
	public LeverQuest(LevelSection section, string testFlightCheckpointText = "") : base (section, testFlightCheckpointText) {
	}
	
	public override void InitQuest() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications");
		succeedText = Main.XPath.GetLang("doorUnlocked");
		helpText =Main.XPath.GetLang("leverQuestHelp");	

		FindAllButtons();
	}
}
