/*
 * A ranged attacker that lets its unit turn when an attack begins and stops the turning shortly
 * afterwards with a coroutine. attackFinished turns rotation back on, and cancelAttack stops the
 * pending coroutine. When the attack triggers, it checks four things in order: that there is a
 * target, the edge-to-edge range, how closely the unit faces the target, and a random roll against
 * hitChance. Any failed check ends the shot silently. attackSuccess then works out and shows the
 * damage, but it applies the hit and ranged buffs only when the target is the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackingObjectRifle : AttackingObject {
	[Range(0, 1)]
	public float hitChance = 0.8f;

	public float maxRotationDifference = 15f;
	
	// Time BEFORE attack-start after which we stop rotating
	public float stopRotationInSeconds = 0.2f;
	public override void EnterAttackState(){
		base.EnterAttackState();
		monoHolder.movingObject.canRotateWhileAttacking = true;
		// cancelAttack stops this coroutine, so a cancelled attack cannot lock rotation later.
		StartCoroutine(StopRotation(stopRotationInSeconds));
	}

	public override void LeaveAttackState()
	{
		base.LeaveAttackState();

		monoHolder.audioHandler.Stop();
	}

	private IEnumerator StopRotation(float time) {
		yield return new WaitForSeconds(time);
		monoHolder.movingObject.canRotateWhileAttacking = false;
	}

    protected override void attackFinished()
    {
        monoHolder.movingObject.canRotateWhileAttacking = true;
    }

    public override void cancelAttack()
    {
        base.cancelAttack();

        StopAllCoroutines();
    }

    protected override void attackTrigger()
    {
        if (!HasTarget())
        {
            return;
        }

        // has not been canceled
        if (canCancelAttack)
        {
            PlayAttackSound();
        }

        //check range
        float distance = Vector3.Distance(monoHolder.trans.localPosition, target.trans.localPosition);
        // Subtracting both grid radii measures the gap between the edges of the two units; for
        // example, centres 5 apart with radii 0.5 and 1 leave 3.5 to compare with maxRange.
        distance -= monoHolder.movingObject.gridRadius + target.standingObject.gridRadius;
        
        if (distance > maxRange)
        {
            return;
        }

        // check rotation difference
        float rotationRequired = GeneralHelper.GetYRotationFromPosToPos(transform.position, target.trans.position);
        float curRotation = monoHolder.movingObject.CurrentWorldRotation;
        // DeltaAngle wraps around, so a required angle of 350 against a current angle of 10 gives
        // 20, not 340; that is beyond the default 15, so the shot is dropped.
        float difference = Mathf.Abs(Mathf.DeltaAngle(rotationRequired, curRotation));
        if (difference > maxRotationDifference)
        {
            return;
        }
        
        // if too unlucky
        if (Random.Range(0f, 1f) > hitChance)
        {
            //didn't hit the target
            return;
        }

        // hit target!
        attackSuccess();

    }

    protected virtual void attackSuccess()
    {

        numOfSuccessfullAttacks++;

        DamageEntity damageEntity = new DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        DamageReport damageReport = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, target.attackable, damageReport);
                
        // Damage is calculated and its text is shown for any target, but the hit and the ranged
        // buff check only happen for the player object.
        if (target.gameObject == Game.UnitManager.Player.gameObject) 
        {
            target.attackable.hit(this, damageReport, false);
            checkBuffsByRangeAttack(target);
        }
    }
}
