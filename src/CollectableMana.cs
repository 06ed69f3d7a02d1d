/*
 * Mana orb that adds a fixed portion of mana to the collector's PlayerSpells when it has one.
 */
using UnityEngine;

public class CollectableMana : Collectable {
	public float manaRefresh = 0.15f;
	
	public override bool ShouldBePickedUp(CollectingObject collectingObject) {
		return true;
	}

	public override void activateEffect(CollectingObject trigger) {
		base.activateEffect(trigger);
		PlayerSpells spells = trigger.GetComponent<PlayerSpells>();
		if (spells) {
			// Improvement is zero here, so the added amount equals manaRefresh, 0.15 by default.
			activateManaOrb(spells.Mana, manaRefresh, 0f);
		}
	}

	public static void activateManaOrb(Energy mana, float manaRefresh, float improvement)
	{
		// For example, 0.15 with an improvement of 0.5 gives 0.225.
		float manaToRefresh = manaRefresh * (1.0f + improvement);
		
		mana.AddPortion(manaToRefresh);
	}
}
