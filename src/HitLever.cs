/*
 * A lever pressed once when the player enters its trigger. It disables its collider, plays hit1
 * and plays the switch sound.
 */
using UnityEngine;


public class HitLever : Button {

	private void OnTriggerEnter(Collider other) {
		if (!buttonPressed && other.gameObject == Game.UnitManager.Player.gameObject) {
			GetComponent<Collider>().enabled = false;
			buttonPressed = true;
			monoHolder.animatedObject.Play("hit1");
			SoundManager.Instance.PlayClip(SoundEffectClip.BUTTON_SWITCH, 0.8f);
		}
	}
}
