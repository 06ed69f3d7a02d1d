/*
 * Once the base quest has started, shows the chest tutorial a single time and marks the quest
 * finished in the same update.
 */
using UnityEngine;

public class TutorialQuestChest : TutorialQuest 
{
	public TutorialQuestChest(LevelSection section, string testFlightText) : base(section, testFlightText)
	{

	}
	
	public override void UpdateQuest()
	{
		base.UpdateQuest();
		if(!tutStarted || tutFinished)
			return;
		
		Game.IngameGui.tutorialController.TutorialChest();
		tutFinished = true;
	}
}
