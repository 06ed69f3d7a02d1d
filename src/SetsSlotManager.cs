/*
 * Creates one slot for each set the set collection manager reports.
 */
using UnityEngine;

public class SetsSlotManager : ItemSlotManager {

	public override void Init() {
		
		CreateSlots(Main.SetCollectionManager.SetCount);
		
	}

}
