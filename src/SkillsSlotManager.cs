/*
 * Creates one slot for each skill, then runs the base setup.
 */
using UnityEngine;

public class SkillsSlotManager : ItemSlotManager {

	public override void Init() {
		CreateSlots(Main.SkillManager.Skills.Count);
		base.Init();
	}
}
