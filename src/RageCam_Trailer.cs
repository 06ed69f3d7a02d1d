/*
 * Runs a scripted rage shot for trailer footage. While idle, the rig follows the player, and
 * Escape starts the sequence: the animated camera turns on, the rage animation plays, the player's
 * Attackable is disabled and the gameplay camera zooms in. A coroutine then plays the sound, zooms
 * back out, shakes the camera and re-enables Attackable after 2 seconds. Update turns the camera
 * off once its animation stops.
 */
using UnityEngine;
using System.Collections;

public class RageCam_Trailer : MonoBehaviour 
{
	private Camera battleCam;
	private bool recIsRunning = false;

	[Range(0.03f, 1f)]
	public float shakeIntensity = 0.04f;

	[Range(0.001f, 1f)]
	public float shakeDecay = 0.007f;

	void Start()
	{
		battleCam = GetComponentInChildren<Camera>();
		battleCam.enabled = false;
	}

	void Update()
	{
		if(!recIsRunning && Game.IsRunning && Game.UnitManager.Player != null)
		{
			transform.position = Game.UnitManager.Player.transform.position;

			// Input to start recording
			if(Input.GetKeyUp(KeyCode.Escape))
				RecordBattleCry();
		}
		else if(recIsRunning)
		{
			// The sequence counts as finished when the camera animation stops, not when the
			// coroutine ends.
			if(!battleCam.GetComponent<Animation>().isPlaying)
			{
				battleCam.enabled = false;
				recIsRunning = false;
			}
		}
	}

	public void RecordBattleCry()
	{
		if(recIsRunning) return;

		Debug.Log("RECORD BATTLECRY");

		recIsRunning = true;
		battleCam.enabled = true;
		battleCam.GetComponent<Animation>().Play();

		// Setup player animation
		Game.UnitManager.Player.GetComponentInChildren<Animation>().Play("Dwarf_rageMode");

		// Freeze player
		Game.UnitManager.Player.GetComponent<Attackable>().enabled = false;
        Game.GameplayCam.ZoomDamp = 12;
		// ZoomOut(-7) in the coroutine uses the same value, so the zoom is undone.
		Game.GameplayCam.ZoomIn(-7 );

		StartCoroutine(ShakeItBaby());
	}

	private IEnumerator ShakeItBaby()
	{
		yield return new WaitForSeconds(0.2f);

		SoundManager.Instance.PlayClip(SoundEffectClip.PLAYER_RAGE, 1f);
		yield return new WaitForSeconds(0.3f);

        Game.GameplayCam.ZoomDamp = 7;
        Game.GameplayCam.ZoomOut(-7);
		Game.CameraShaker.Shake(shakeIntensity, shakeDecay);

		yield return new WaitForSeconds(2);

		Game.UnitManager.Player.GetComponent<Attackable>().enabled = true;
	}
}
