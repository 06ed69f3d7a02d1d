/*
 * Creates one slot per weapon, then runs the base initialisation.
 */
using UnityEngine;

public class WeaponSlotManager : ItemSlotManager {
	public override void Init () {
		CreateSlots(Main.WeaponManager.Weapons.Count);

		base.Init();
	}
}
