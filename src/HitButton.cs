/*
 * A button that takes three hits to press. Each hit plays the next hit animation, and the third
 * marks it pressed, disables its collider and removes it from the attackable lists. Reset waits,
 * rewinds the three animations in reverse order and then makes the button hittable again.
 * IsResetting stays true from the Reset call until the rewind has finished.
 */
using UnityEngine;
using System.Collections;

public class HitButton : Button {

	private const int maxHits = 3;
	private int hitState = 0;

	private bool isResetting;

	public bool IsResetting {
		get {
			return isResetting;
		}
	}

	public override void Start () {
		base.Start();
		monoHolder.attackable.OnHit += Attackable_OnHit;
	}

	/// <summary>
	/// Hits after the press are ignored. Example: hits one to three play hit1, hit2 and hit3, and
	/// the third reaches maxHits and completes the button.
	/// </summary>
	void Attackable_OnHit () {
		if (!buttonPressed) {
			hitState++;
			monoHolder.animatedObject.Play("hit" + hitState);
			if (hitState == maxHits) {
				// Group komplett
				if (monoHolder.audioHandler != null) {
					GetComponent<AudioHandler>().Play(SoundType.Enabled, true);
				}
				buttonPressed = true;
				GetComponent<Collider>().enabled = false;
				
				RemoveFromAttackables();
			}
		}
	}

	#region implemented abstract members of Button

	/// <summary>
	/// Returns at once; the actual reset runs two seconds later in ResetAfter.
	/// </summary>
	public override void Reset ()
	{
		isResetting = true;
		StartCoroutine(ResetAfter(2));
	}

	IEnumerator ResetAfter (float time) {
		yield return new WaitForSeconds(time);
		GetComponent<Collider>().enabled = true;
		if (monoHolder.audioHandler != null) {
			monoHolder.audioHandler.Play(SoundType.Rewind, true);
		}

		// Each rewind waits its clip's length before the next one starts. The clip's speed is then
		// set back to 1 so a later forward play runs normally.
		AnimationState ani = monoHolder.animatedObject.GetAni("hit" + maxHits);
		monoHolder.animatedObject.PlayBackwards("hit" + maxHits);
		yield return new WaitForSeconds(ani.length);
		ani.speed = 1;
		ani = monoHolder.animatedObject.GetAni("hit" + 2);
		monoHolder.animatedObject.PlayBackwards("hit" + 2);
		yield return new WaitForSeconds(ani.length);
		ani.speed = 1;
		ani = monoHolder.animatedObject.GetAni("hit" + 1);
		monoHolder.animatedObject.PlayBackwards("hit" + 1);
		yield return new WaitForSeconds(ani.length);
		ani.speed = 1;

		// The hit counter is cleared and the button re-added to attackables only after all three
		// rewinds have finished.
		base.Reset();

		hitState = 0;
		AddToAttackables();
		isResetting = false;
	}

	#endregion

	void RemoveFromAttackables () {
		Game.UnitManager.clearAttackableFromAutoFollow(monoHolder.attackable);
		Game.UnitManager.removeFromAttackables(monoHolder.attackable);
	}

	void AddToAttackables () {
		Game.UnitManager.addToAttackables(monoHolder.attackable);
	}
}
