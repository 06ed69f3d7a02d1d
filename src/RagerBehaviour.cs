/*
 * Enemy that enrages once: particle emitters in its children are stopped at wake, played when rage
 * starts and stopped again on death.
 */
using UnityEngine;

public class RagerBehaviour : EnemyBehaviour
{
	public int attacksUntilRageActive = 3;
	
	private bool rageStarted;
	
	private ParticleSystem[] emiters;
	
	public override void AwakeUnit ()
	{
		base.AwakeUnit ();
		emiters = GetComponentsInChildren<ParticleSystem>();
		
		foreach(ParticleSystem part in emiters)
		{
			part.Stop ();
		}
	}
	
	protected override void enterCooldown ()
	{
		base.enterCooldown ();
		
		// Checked on entering cooldown and with ==, so rage starts when the count equals
		// attacksUntilRageActive (3 by default); rageStarted keeps it from starting twice.
		if (!rageStarted && monoHolder.attackingObject.NumOfSuccessfulAttacks == attacksUntilRageActive)
		{
			rageStarted = true;
			monoHolder.attackingObject.attackDamageMultiplier = 1.3f;
			monoHolder.attackingObject.AttackSpeedMultiplier = 1.5f;
			
			foreach(ParticleSystem part in emiters)
			{
				part.Play();
			}
		}
	}

	protected override void enterDeath ()
	{
		base.enterDeath ();

		foreach(ParticleSystem part in emiters)
		{
			part.Stop();
		}
	}

}
