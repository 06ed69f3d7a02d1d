/*
 * Health orb that heals the collector, scaled by its max life, and spawns the pickup effect on the
 * collector, but only when its Attackable needs healing.
 */
using UnityEngine;

public class CollectableLife : Collectable {
	public float lifeRefresh = 1.0f;
	
	public override bool ShouldBePickedUp(CollectingObject collectingObject) {
		return true;
	}

	public override void activateEffect(CollectingObject trigger) {
		base.activateEffect(trigger);
		Attackable att = trigger.GetComponent<Attackable>();
		// The effect spawns at the collector here, in addition to the copy base Pickup spawns at
		// the orb.
		if (att.NeedsHealing && pickupFX != null) {
			Game.AssetLibrary.GetPrefabFromPool (pickupFX, trigger.transform.position);
		}
		if (att.NeedsHealing) {
			activateLifeOrb(att, lifeRefresh, trigger.orbHealthFactor);
		}
	}

	private void activateLifeOrb(Attackable attackable, float lifeRefresh, float improvement)
	{
		// The heal scales with max life: lifeRefresh 1.0 with an improvement of 0.2 on 100 max
		// life heals 120.
		float lifeToRefresh = attackable.MaxLife * lifeRefresh * (1.0f + improvement);

		attackable.Heal(lifeToRefresh);
	}
}
