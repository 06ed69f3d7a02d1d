/*
 * Holds a unit's stat values as plain float properties with no range checks, plus one value
 * derived from armor.
 */
using UnityEngine;

public class StatSummary
{

	float armor;
	public float CritChance {
		get {
			return critchance;
		}
		set {
			critchance = value;
		}
	}

	public float Armor {
		get {
			return armor;
		}
		set {
			armor = value;
		}
	}

	/// <summary>
	/// Gives armor diminishing returns. Armor 0 yields 0, armor 100 yields 100/200 = 0.5, and armor
	/// 300 yields 300/400 = 0.75. For positive armor the value approaches 1 but never reaches it,
	/// so callers can scale damage by one minus this value.
	/// </summary>
	public float DamageReduction {
		get {
			return armor / (100 + armor);
		}
	}

	float damage;

	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}
	float dmgReflectFactor;

	public float DamageReflectFactor {
		get {
			return dmgReflectFactor;
		}
		set {
			dmgReflectFactor = value;
		}
	}

	float dodgechance;

	public float DodgeChance {
		get {
			return dodgechance;
		}
		set {
			dodgechance = value;
		}
	}

	float goldDropFactor;

	public float GoldDropFactor {
		get {
			return goldDropFactor;
		}
		set {
			goldDropFactor = value;
		}
	}

	float itemchance;

	public float ItemChance {
		get {
			return itemchance;
		}
		set {
			itemchance = value;
		}
	}

	float critchance;

	float health;

	public float Health {
		get {
			return health;
		}
		set {
			health = value;
		}
	}

	float orbHealthFactor;

	public float OrbHealthFactor {
		get {
			return orbHealthFactor;
		}
		set {
			orbHealthFactor = value;
		}
	}

	float shrineDurationFactor;

	public float ShrineDurationFactor {
		get {
			return shrineDurationFactor;
		}
		set {
			shrineDurationFactor = value;
		}
	}

	float speedFactor;

	public float SpeedFactor {
		get {
			return speedFactor;
		}
		set {
			speedFactor = value;
		}
	}
}
