/*
 * Tints a buffed unit's skinned mesh toward a colour and attaches particles to its model, then
 * fades back and destroys itself after emission stops. StartVisualisation locks the unit's colour
 * data against other changes and starts the tint tween. EndVisualisation stops emission and tweens
 * back to the stored main colour. Update drives both tweens and the final cleanup.
 */
using UnityEngine;


public class EffectDotVisualisation : BuffVisualisation {
	public Color materialColoration;
	public float colorTweenDuration = 0.5f;
	private Color targetColor;
	private Color sourceColor;
	private Color curColor;
	private float timeSoFar = 0f;
	private bool ended = false;
	private ParticleEmitter emitter;
	private SkinnedMeshRenderer skinnedRenderer;
	private bool usesParticleSystem;
	private ParticleSystem system;
	private MaterialColorData data;


	public override void StartVisualisation(GameObject targetRef){
		base.StartVisualisation (targetRef);
		data = target.GetComponent<MaterialColorData> ();
		if (data == null) {
			data = target.gameObject.AddComponent<MaterialColorData>();
		}
		data.BlockColorChange = true;
		//remember transform
		Vector3 localEulers = this.gameObject.transform.localEulerAngles;
		Vector3 pos = this.gameObject.transform.localPosition;
		//parent
		this.gameObject.transform.parent = target.GetComponent<InteractiveObject>().Model.transform;
		//reset transform
		this.gameObject.transform.localEulerAngles = localEulers;
		this.gameObject.transform.localPosition = pos;

		system = GetComponentInChildren<ParticleSystem> ();
		usesParticleSystem = system != null;

		if (GetComponent<Animation>() != null){
			GetComponent<Animation>().Play("rise");
		}

		skinnedRenderer = target.GetComponentInChildren<SkinnedMeshRenderer> ();
		if (skinnedRenderer == null){
			Debug.LogError ("no SkinnedMeshRenderer found in " + target);
		}
		else {
			curColor = data.MainColor;
			sourceColor = data.MainColor;
			targetColor = materialColoration;
			timeSoFar = 0f;
		}
	}

	public override void EndVisualisation(){
		base.EndVisualisation ();
		ParticleEmitter[] particleChilds = this.gameObject.GetComponentsInChildren<ParticleEmitter> ();
		for (int i=0; i< particleChilds.Length; i++) {
			particleChilds[i].emit = false;
		}
		// Only the first legacy emitter is watched for cleanup; with a ParticleSystem, that
		// system's particle count is watched instead.
		if(!usesParticleSystem && particleChilds.Length > 0){
			emitter = particleChilds[0];
		} else if (system != null) {
			system.enableEmission = false;
		}
		ended = true;
		if (GetComponent<Animation>() != null){
			GetComponent<Animation>().Play ("expire");
		}

		if (skinnedRenderer == null){
			Debug.LogError ("no SkinnedMeshRenderer found in " + target);
		}
		else {
			sourceColor = curColor;
			targetColor = data.MainColor;
			timeSoFar = 0f;
		}
	}

	//Update visualisation;
	private void Update(){
		if (timeSoFar < colorTweenDuration){
			// t runs from 0 to 1 over colorTweenDuration; with 0.5 s and 0.1 s frames it rises 0.2
			// per frame.
			timeSoFar = Mathf.Clamp(timeSoFar + Time.deltaTime, 0f, colorTweenDuration);
			float t = timeSoFar/ colorTweenDuration;
			curColor = Color.Lerp (sourceColor, targetColor, t);
			skinnedRenderer.material.SetColor("_Color", curColor);
		}
	
		// Once ended and the watched particles are gone, restores the main colour and unlocks
		// colour changes before destroying itself.
		if (!usesParticleSystem && ended && (emitter == null || emitter.particleCount == 0) || 
		    usesParticleSystem && ended && (system == null || system.particleCount == 0)){
			skinnedRenderer.material.SetColor("_Color", data.MainColor);
			data.BlockColorChange = false;
			GameObject.Destroy(this.gameObject);
		}
	}    
}
