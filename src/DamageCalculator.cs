/*
 * Resolves one hit in a fixed order: dodge roll, crit roll, capped damage reduction, damage to the
 * target, then life steal and reflection onto the source's Attackable. The DamageReport records
 * each outcome. A dodge returns at once with every other field at its default.
 */
using UnityEngine;

public class DamageCalculator {
	public DamageCalculator() {
	}

	public static DamageReport calculateDamage(AttackingObject source, Attackable target, DamageEntity damage) {
		DamageReport report = new DamageReport ();

		// do we hit?
		float random = UnityEngine.Random.Range (0.0f, 1.0f);
		// chanceToDodge is a 0 to 1 probability, so 0.25 dodges about a quarter of hits.
		if (random < target.chanceToDodge) {
			report.wasDodged = true;
			return report;
		}

		// do we crit?
		float totalDamage = damage.Damage;
		random = UnityEngine.Random.Range (0.0f, 1.0f);
		if (random < damage.CritChanceInPerc) {
			// The crit value is a multiplier: 1.5 turns 20 damage into 30.
			totalDamage *= damage.CritDamageInPerc;
			report.wasCrit = true;
		}

		// apply damage reduction
		totalDamage *= (1.0f-Mathf.Min(target.damageReduction,1.0f));
		
		target.applyDamage (totalDamage);
		report.totalDamage = totalDamage;

		// Death is checked after this hit's damage has been applied.
		if (!target.HasHealth) {
			report.targetDied = true;
		}
		
		// life steal and reflection
		if (source != null) {
			Attackable sourceAttackable = source.GetComponent<Attackable> ();
			// Both are fractions of the reduced damage: 30 damage with 0.1 life steal heals 3.
			float lifeSteal = totalDamage * damage.LifeStealInPerc;
			float reflect = totalDamage * target.damageReflect;
			report.lifeSteal = lifeSteal;
			report.damageReflected = reflect;
			
			if (lifeSteal > 0.0f) {
				sourceAttackable.Heal(lifeSteal);
			}
			
			if (target.damageReflect > 0.0f) {
				sourceAttackable.applyDamage (reflect);
			}
		}
		return report;
	}
}
