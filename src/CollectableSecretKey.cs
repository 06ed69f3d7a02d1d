/*
 * Secret key that on pickup stops its particles, hides itself and adds a key to the player's
 * stats.
 */
using UnityEngine;

public class CollectableSecretKey : Collectable {
	
	ParticleSystem effectsParticleSystem;

	protected override void Init() {
		effectsParticleSystem = GetComponentInChildren<ParticleSystem>();
	}

	/// <summary>
	/// base.Pickup is not called, so no effect, OnPickUp, sound, parent removal or item transfer
	/// occurs.
	/// </summary>
	public override void Pickup(CollectingObject collectingObject) {
		effectsParticleSystem.emissionRate = 0f;
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider>().enabled = false;
		Main.PlayerStats.AddKey();
	}
}
