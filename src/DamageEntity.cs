/*
 * Bundle of one attack's base damage, life steal fraction, crit chance and crit multiplier, set at
 * construction and read by DamageCalculator.
 */
using UnityEngine;

public class DamageEntity {
	float damage = 0.0f;
	float lifeStealInPerc = 0.0f;
	float critChanceInPerc = 0.0f;
	float critDamageInPerc = 0.0f;

	/// <summary>
	/// Zero defaults mean no life steal or crits unless given. The "InPerc" values are used as 0 to
	/// 1 fractions and a multiplier, not as 0 to 100.
	/// </summary>
	public DamageEntity(float dmg, float lifeSteal = 0.0f, float critChance = 0.0f, float critDamage = 0.0f) {
		damage = dmg;
		lifeStealInPerc = lifeSteal;
		critChanceInPerc = critChance;
		critDamageInPerc = critDamage;
	}

	public float CritChanceInPerc { get{ return critChanceInPerc; } }
	public float CritDamageInPerc { get{ return critDamageInPerc; } }
	public float Damage { get{ return damage; } }
	public float LifeStealInPerc { get{ return lifeStealInPerc; } }

}
