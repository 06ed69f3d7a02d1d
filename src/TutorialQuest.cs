/*
 * Quest that sets tutStarted once the player is inside the target section. It is complete when
 * tutFinished is set, which only subclasses do.
 */
using UnityEngine;

/// <summary>
/// Generic version of our TutorialQuest
/// </summary>
public class TutorialQuest : Quest 
{
	protected bool tutStarted = false;
	protected bool tutFinished = false;
	
	public TutorialQuest(LevelSection section, string testFlightText) : base(section, testFlightText)
	{
	}
	
	public override void UpdateQuest()
	{
		if(!tutStarted && !tutFinished && targetSection.IsInsideSection(Game.UnitManager.Player.transform.position))
		{
			tutStarted = true;
		}
	}
	
	public override bool IsQuestTargetComplete()
	{
		return tutFinished;
	}
}
