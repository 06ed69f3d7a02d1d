/*
 * Result record filled by DamageCalculator for one hit, in which any field left unset stays zero
 * or false.
 */
using UnityEngine;

public class DamageReport {
	public float totalDamage;
	public float lifeSteal;
	public float damageReflected;
	public bool wasCrit;
	public bool wasDodged;
	public bool targetDied;
	public DamageReport() {
	}
}
