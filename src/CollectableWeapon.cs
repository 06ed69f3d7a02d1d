/*
 * Weapon pickup that hides itself after the base pickup. ThrowToTarget makes it visible and solid
 * again, then strips its DroppingObject and this component.
 */
using UnityEngine;

public class CollectableWeapon : Collectable {
	public override void Pickup(CollectingObject collectingObject) {
		base.Pickup(collectingObject);
		GetComponentInChildren<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
	}

	public void ThrowToTarget() {
		GetComponentInChildren<Renderer>().enabled = true;
		GetComponent<Collider>().enabled = true;
		// Both removals take effect at the end of the frame.
		Destroy (GetComponent<DroppingObject>());
		Destroy (this);
	}
}
