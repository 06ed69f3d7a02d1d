/*
 * Collector on an object with a trigger collider. Each collectable it touches is first discovered,
 * then either picked up and activated at once or, when marked for storage, put in a spell display
 * slot and deactivated. It also keeps the last weapon picked up and receives lootable items from
 * collectables' inventories.
 */
using UnityEngine;

public class CollectingObject : MonoBehaviour, IInventoryOwner{
	public float orbHealthFactor;

	CollectableWeapon throwWeapon;
	public float goldDropMultiplier = 1.0f;
	private Inventory inventory = new Inventory();

	void OnTriggerEnter( Collider other ) {
		Collectable c = other.gameObject.GetComponent<Collectable>();
		if (c != null) {
			// Discover runs before either path, so first-time notices also appear for stored
			// items.
			if (c.Discover()) {
				c.ShowDiscoverNotification();
			}
			if ( !c.storeInInventory  ) {
				// Pickup runs before activateEffect. Any destruction scheduled by removeOnPickup
				// takes effect only at the end of the frame, so the effect still runs.
				c.Pickup(this);
				c.activateEffect(this);
				if (c is CollectableWeapon) {
					FindThrowWeapon((CollectableWeapon) c);
				}
			}
			else {
				Game.IngameGui.spellDisplay.AddToSlot( c );
				c.Store();
				// Stored collectables are deactivated rather than destroyed, so the slot keeps a
				// live object.
				other.gameObject.SetActive( false );
			}
	  	}
	}

	public void FindThrowWeapon(CollectableWeapon weapon) {
		Debug.Log ("Found a weapon");
		throwWeapon = weapon;
	}

	public void Collect(Inventory otherInventory) {
		// Only ILootable items are copied, but the source inventory is cleared of all items,
		// including the skipped ones.
		foreach (InventoryItem item in otherInventory) {
			if (item is ILootable) {
				Inventory.Add(item);
			}
		}
		otherInventory.Clear();
	}

	public bool HasThrowWeapon { get{ return throwWeapon != null; } }
	public CollectableWeapon ThrowWeapon { get{ return throwWeapon; } }
	public Vector3 WorldPosition { get{return transform.position;} }
	public Inventory Inventory {
		get {
			if (inventory.Owner == null)
				inventory.Owner = this;
			return inventory;
		}
	}
}
