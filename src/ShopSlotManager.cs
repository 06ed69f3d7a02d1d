/*
 * Runs the base setup, then creates one slot for each shop item.
 */
using UnityEngine;

public class ShopSlotManager : ItemSlotManager {

	public override void Init() {
		base.Init();
		CreateSlots(Main.ShopManager.ShopItems.Count);
	}

}
