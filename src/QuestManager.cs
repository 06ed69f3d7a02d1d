using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the level's quests. InitQuests hands each quest the quest items of its target section (the
/// gates it opens, the spawners of a cage) as receivers, tells those items their quest, and then
/// lets the quest set itself up, so a quest may still rewire them there (CageQuest does).
/// UpdateUnit, once per game frame, updates every unfinished quest and succeeds it when its target
/// is complete.
/// </summary>
public class QuestManager
{
	List<Quest> quests = new List<Quest>();

	public void InitQuests(List<Quest> quests)
	{
		this.quests = quests;
		QuestItem[] items = Object.FindObjectsOfType<QuestItem>();

		foreach (Quest quest in quests)
		{
			foreach (QuestItem item in items)
			{
				if (item.Section == quest.TargetSection)
				{
					item.Quest = quest;
					quest.Receivers.Add(item);
				}
			}
			quest.InitQuest();
		}
	}

	public void UpdateUnit()
	{
		foreach (Quest quest in quests)
		{
			if (quest.IsFinished)
			{
				continue;
			}
			quest.UpdateQuest();
			if (quest.IsQuestTargetComplete())
			{
				quest.SucceedQuest();
			}
		}
	}
}
