/*
 * Makes each footstep of a large walker play a sound and optionally shake the camera. The sound
 * goes through the unit's audio handler if it has one, otherwise a random clip plays at its
 * position.
 */
using UnityEngine;

public class BossMovingObject : MovingObject {
	public SoundEffectClip[] footstepSounds;
	public bool camshakeOnFootstep = true;
	public float cameraShakeAtNearest = 0.05f;
	public float camshakeMaxDistance = 50f;
	public float camshakeMinDistance = 5f;

	public override void HandleFootstep () {
		base.HandleFootstep ();
		PlayFootstepSound ();
		if (camshakeOnFootstep) {Rumble();}
	}
	
	private void Rumble(){
		Player playerRef = Game.UnitManager.Player;
		float dist = (playerRef.transform.position - monoHolder.trans.position).magnitude;
		float falloff = 0f;
		if (dist < camshakeMinDistance){ falloff = 1f;}
		else if (dist < camshakeMaxDistance){
			// Linear falloff: with min 5 and max 50, a player 27.5 away gets 0.5, and beyond max
			// it stays 0.
			falloff = 1f - (dist - camshakeMinDistance) / (camshakeMaxDistance - camshakeMinDistance);}
		Game.CameraShaker.Shake (falloff * cameraShakeAtNearest, 0.007f);
	}
	
	private void PlayFootstepSound(){
		if (monoHolder.audioHandler != null){
			monoHolder.audioHandler.Play(SoundType.FootStep, true);
		}
		else {
			SoundManager.Instance.PlayRandomClip(footstepSounds, monoHolder.trans.position);
		}
	}
}
