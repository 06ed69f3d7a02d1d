/*
 * Spawns random blood effects and sounds on attacked enemies, with a chance taken from the
 * ComboCounter on the same object. Start must run first, because both methods read that counter.
 */
using UnityEngine;

public class PlayerBloodEffects : MonoBehaviour {

	public GameObject[] basicFX;
	public GameObject[] splashFX;
	public GameObject[] fatalFX;
	public GameObject decalFX;
	public GameObject bloodDropFX;
	public AudioHandler audioHandler;
	ComboCounter comboCounter;

	// Use this for initialization
	void Start ()
	{
		comboCounter = GetComponent<ComboCounter>();
	}

	// Update is called once per frame
	void Update () {
	}

	public void BasicFX(Attackable target)
	{
		Enemy enemy = target.GetComponent<Enemy>();

		// A chance of 0 never spawns, since Random.value is never below 0. Random.Range with ints
		// excludes its upper bound, so any array element can be picked.
		if (enemy != null && comboCounter.GetRageBloodChance() > Random.value)
        {
			Quaternion rot = Quaternion.Euler(0, Random.value * 360, 0);
			GameObject fxInstance = (GameObject)Instantiate(basicFX[Random.Range(0, basicFX.Length)], target.transform.position, rot);
			// Parented so the effect follows the target; the blood drop stays where it spawned,
			// with the same yaw.
			fxInstance.transform.parent = target.transform;
			Instantiate(bloodDropFX, target.transform.position, rot);

			if (audioHandler != null) {
				audioHandler.Play(SoundType.Blood_light, target.transform.position);
			}
		}
	}

	public void SplashFX(Attackable target)
	{
		Enemy enemy = target.GetComponent<Enemy>();

		if (enemy != null && comboCounter.GetRageBloodChance() > Random.value) {
			Quaternion rot = Quaternion.Euler (0, Random.value * 360, 0);
			GameObject fxInstance;
		
			// The fatal variant needs a dead target and a blood chance of exactly 1; otherwise a
			// splash plays. The decal spawns either way.
			if (target.CurLife == 0 && comboCounter.GetRageBloodChance() == 1) {
				fxInstance = (GameObject)Instantiate (fatalFX [Random.Range (0, fatalFX.Length)], target.transform.position, rot);

				if (audioHandler != null) {
					audioHandler.Play(SoundType.Blood_fatal, target.transform.position);
				}
			} else {
				fxInstance = (GameObject)Instantiate (splashFX [Random.Range (0, splashFX.Length)], target.transform.position, rot);

				if (audioHandler != null) {
					audioHandler.Play(SoundType.Blood_heavy, target.transform.position);
				}
			}
			Instantiate(decalFX, target.transform.position, rot);
		}
	}
}
