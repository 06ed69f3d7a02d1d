/*
 * A quest completed once none of the unit manager's monster templates belongs to a section before
 * the target section.
 */
using UnityEngine;
using System.Collections.Generic;

public class KillQuest : Quest {
	
	private string helpText;
	private string succeedText;

	public KillQuest(LevelSection section, string testFlightCheckpointText = "") : base (section, testFlightCheckpointText) {
	}
	
	public override void InitQuest() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications");
		succeedText = Main.XPath.GetLang("monstersKilled");
		helpText =Main.XPath.GetLang("killQuestHelp");
	}

	/// <summary>
	/// Example: with target section id 3, templates in sections 3 and 5 allow completion, but any
	/// template in section 2 blocks it. An empty template list counts as complete.
	/// </summary>
	public override bool IsQuestTargetComplete() {
		List<MonsterTemplate> templates = Game.UnitManager.Templates;
		for (int i = 0; i < templates.Count; i++) {
			if (templates[i].sectionId < targetSection.id) {
				return false;
			}
		}
		return true;
	}

	public override void SucceedQuest() {
		base.SucceedQuest();
		Game.IngameGui.notificationManager.ShowMessage(succeedText, string.Empty);
	}
	
	protected override string GetHelpText() {
		return helpText;
	}
}
