/*
 * Shows a lock overlay over one act of the level menu. Start hides the overlay once the act is
 * unlocked. Otherwise it sets the act's preview sprite and either starts the unlock sequence
 * straight away or, while the act is not enabled, hides the key and the unlock button. The
 * sequence disables the menu's input, records and saves the unlock, then plays key, lock, camera
 * shake and particle effects on timed waits before restoring input and hiding itself.
 */
using UnityEngine;
using System.Collections;

public class LevelMenuLocked : MonoBehaviour {

	public int actIndex;
	public ButtonHandler unlockButton;
	public Animation lockAnimation;
	public CopyTransform keyTrans;
	public UISprite previewLeft;
	public UISprite previewRight;
	public ParticleSystem lockParticles;
	public ParticleSystem[] unlockParticles;
	public Transform lockArmature;

	Animation unlockAnimation;

	void Awake () {
		foreach(ParticleSystem p in unlockParticles) {
			p.enableEmission = false;
		}
		lockParticles.gameObject.SetActive(false);

		if(Options.DisplayAspect == Options.Aspect.Narrow) {
			// On narrow displays the lock is scaled to 16/18, about 0.89.
			lockArmature.transform.localScale *= 16.0f/18.0f;
		}
	}

	// Use this for initialization
	void Start () {
		if(Main.PlayerStats.ActUnlocked(actIndex)) {
			NGUITools.SetActive(gameObject, false);
			gameObject.SetActive(false);
		} else {
			string previewSprite = "levelpreview_";
			switch(actIndex){
			case 0:
				previewSprite += "desert";
				break;
			case 1:
				previewSprite += "forest";
				break;
			case 2:
				previewSprite += "stronghold";
				break;
			case 3:
				previewSprite += "Ice";
				break;
			}
			previewLeft.spriteName = previewSprite;
			previewRight.spriteName = previewSprite;
			unlockAnimation = GetComponent<Animation>();
			// An enabled but still locked act starts its unlock sequence immediately.
			if(Main.PlayerStats.ActEnabled(actIndex)) {
				StartCoroutine(Unlock());
			} else {
				NGUITools.SetActive(keyTrans.gameObject, false);
				NGUITools.SetActive(unlockButton.gameObject, false);
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}

	void ClickedUnlock () {
		if(Main.PlayerStats.ActEnabled(actIndex) && !Main.PlayerStats.ActUnlocked(actIndex)) {
			StartCoroutine(Unlock());
		}
	}

	IEnumerator Unlock () {
		// The unlock is stored and saved before any animation plays.
		FindObjectOfType<LevelMenu>().UIEnabled = false;
		FindObjectOfType<ButtonManager>().enabled = false;
		
		Main.PlayerStats.UnlockAct(actIndex);
		Main.SaveGame.Save();

		Main.SoundManager.PlayClip(SoundEffectClip.GUI_ACTUNLOCK, 0.8f);

		NGUITools.SetActive(unlockButton.gameObject, false);

		unlockAnimation.Play("KeyAnimation");
		yield return StartCoroutine(CustomTime.WaitForRealSeconds(unlockAnimation.GetClip("KeyAnimation").length));
		unlockAnimation.Stop();
		// The key is reparented to its CopyTransform target, centred on it and turned 90 degrees
		// about z.
		keyTrans.transform.parent = keyTrans.target;
		keyTrans.transform.localPosition = Vector3.zero;
		keyTrans.transform.localEulerAngles = new Vector3(0, 0, 90);

		lockAnimation.Play("Lock_open");
		yield return StartCoroutine(CustomTime.WaitForRealSeconds(1.0f));
		unlockAnimation.Play("LevelUnlocks");
		yield return StartCoroutine(CustomTime.WaitForRealSeconds(0.1f));
		FindObjectOfType<CameraShaker>().Shake(3.0f, 0.07f);
		lockParticles.gameObject.SetActive(true);
		foreach(ParticleSystem ps in unlockParticles) {
			ps.enableEmission = true;
		}
		yield return StartCoroutine(CustomTime.WaitForRealSeconds(5.0f));
		// Input comes back 5 seconds after the particles start, and the overlay is hidden 9
		// seconds after that.
		GetComponent<Collider>().enabled = false;
		FindObjectOfType<LevelMenu>().UIEnabled = true;
		FindObjectOfType<ButtonManager>().enabled = true;
		
		yield return StartCoroutine(CustomTime.WaitForRealSeconds(9.0f));
		NGUITools.SetActive(gameObject, false);
	}


}
