/*
 * Builds one forge slot per upgradable item of the current set and rebuilds the list when the
 * current set changes between shows.
 */
using UnityEngine;

public class GearSlotManager : ItemSlotManager {
	private int currentSetIndex;
	
	override public void Init() {
		base.Init();
		ReCreate();
	}

	private void ReCreate() {
		CreateSlots(Main.SetCollectionManager.CurrentSet.UpgradableItems.Count);
		currentSetIndex = Main.SetCollectionManager.CurrentSet.Index;
	}

	override public void Show(bool visible) {
		base.Show(visible);
		// base.Show has already refreshed the old slots, so the rebuilt ones need their buttons
		// registered again.
		if (Main.SetCollectionManager.CurrentSet.Index != currentSetIndex) {
			ReCreate();
			RegisterButtons();
		}
	}

	private void EnableSlots(bool enable) {
		foreach (GameObject slot in slots) {
			slot.GetComponent<GearItemSlot>().SetEnabled(enable);
		}
	}
}
