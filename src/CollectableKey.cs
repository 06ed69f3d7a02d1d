/*
 * Key pickup that, before the base pickup runs, stops its child particles, hides its renderer,
 * disables its collider and removes any Halo component, so it vanishes even when removeOnPickup is
 * off.
 */
using UnityEngine;

public class CollectableKey : Collectable {

	ParticleSystem effectsParticleSystem;
	ParticleEmitter emitter;
	
	protected override void Init() {
		base.Init();
		effectsParticleSystem = GetComponentInChildren<ParticleSystem>();
		emitter = GetComponentInChildren<ParticleEmitter>();
	}

	public override void Pickup(CollectingObject collectingObject) {
		if (effectsParticleSystem != null) {
			// A zero emission rate stops new particles while existing ones finish their lifetime.
			effectsParticleSystem.emissionRate = 0f;
		}
		if (emitter != null) {
			emitter.emit = false;
		}
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
		Component halo = GetComponent("Halo");
		if (halo != null) {
			Destroy(halo);
		}
		base.Pickup(collectingObject);
	}
}
