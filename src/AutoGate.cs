/*
 * Opens the gate whenever it is closed and the player comes within playerDistance.
 */
using UnityEngine;

public class AutoGate : Gate {
	protected override void updateGate() {
		base.updateGate();
		if( ! gateIsOpen && Vector3.Distance(transform.position, playerTransform.position) < playerDistance) {
			openGate();
		}
	}
}
