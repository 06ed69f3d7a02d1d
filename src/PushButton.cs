/*
 * A pressure plate pressed once by the player. Start turns its collider into a trigger so
 * OnTriggerEnter fires; a press disables the collider and turns the plate to 45 degrees.
 */
using UnityEngine;

public class PushButton : Button {

	#region implemented abstract members of Button
	public override void Start() {
		base.Start();
		GetComponent<Collider>().isTrigger = true;
	}

	#endregion

	void OnTriggerEnter(Collider other) {
		if (!buttonPressed && other.gameObject == Game.UnitManager.Player.gameObject) {
			GetComponent<Collider>().enabled = false;
			buttonPressed = true;
			transform.eulerAngles = new Vector3(0, 45, 0);
		}
	}
}
