/*
 * Plays a slowed, one-shot salvation animation and spawns an effect at this object's position.
 * StopFx later switches off that effect's particle emitters, so Salvation must run before StopFx.
 */
using UnityEngine;

public class DarkMageDwarf : MonoBehaviour {

	public GameObject salvationFX;
	private Animation ani;
	private string salvationClipName;
	private GameObject fx;

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animation>();
		// The salvation clip is the animation state whose name ends in "_salvation". If several
		// match, the last one iterated is used.
		foreach (AnimationState newState in ani) {
			if (newState.name.EndsWith("_salvation")) {
				salvationClipName = newState.name;
			}
		}
		if (salvationClipName == null) {
			Debug.LogError("No salvation Clip found on " + gameObject.name);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Salvation () {
		fx = (GameObject)GameObject.Instantiate(salvationFX, transform.position, Quaternion.identity);
		ani[salvationClipName].speed = 0.2f;
		ani[salvationClipName].wrapMode = WrapMode.Once;
		ani.Play(salvationClipName);
	}

	public void StopFx () {
		ParticleEmitter[] emitters = fx.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter emitter in emitters) {
			emitter.emit = false;
		}
	}

}
