/*
 * Chooses melee or ranged for each attack when the animation starts, by reading
 * BossOgerLordBehaviour, and stores that choice in attackWithRange. At the trigger, ranged mode
 * hands off to startRangeAttack. Melee mode damages every attackable in a circle in front of the
 * model, knocks each one back and shakes the camera. Rotation is blocked at the trigger and
 * released in attackFinished, so both calls are needed as a pair.
 */
using UnityEngine;
using System.Collections.Generic;


public class BossOgerLordAttackingObject : AttackingObjectMeleeRange
{

    private const float splashRange = 2.5f;

    private const float clubDistance = 2.5f;
    private const float enemyKnockBack = 18f;

    public float rocksCastChance = 0.4f;

    protected override void startAttackAni()
    {
        // The mode is copied into attackWithRange here, so attackTrigger uses the mode chosen when
        // the animation started.
        if (GetComponent<BossOgerLordBehaviour>().attackWithRange == false)
        {
            monoHolder.animatedObject.showAttackAni("attackMelee");
            attackWithRange = false;

            PlayAttackSound();
        }
        else
        {
            monoHolder.animatedObject.showAttackAni("attackRange");
            attackWithRange = true;
            PlayRangeAttackSound();

        }
    }

    protected override void attackTrigger()
    {
        if (attackWithRange == true)
        {
            startRangeAttack();
        }
        else
        {
            // The centre is 2.5 ahead and the radius is 2.5, so the splash reaches from the boss's
            // own position to 5 units in front.
            Vector3 attackCenter = monoHolder.trans.position + monoHolder.interactiveObject.Model.transform.forward * splashRange;

            List<Attackable> hitTargets = Game.UnitManager.getAllAttackablesInArea(gameObject, splashRange, attackCenter);

            foreach (Attackable target in hitTargets)
            {
                // The loop variable shadows the target field; every attackable in the area is hit,
                // not only the current target.
                attackTarget(target);
                pushBack(target);
            }
            Game.CameraShaker.Shake(CameraShaker.HIGH_INTENSITY, 0.007f);
        }

        // Set in both branches; only attackFinished clears it.
        monoHolder.movingObject.BlockRotation = true;
    }


    private void attackTarget(Attackable attackable)
    {
        DamageEntity damageEntity = new DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        DamageReport damageReport = DamageCalculator.calculateDamage(this, attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, attackable, damageReport);
        attackable.hit(this, damageReport, true);
        checkBuffsByMeleeAttack(attackable.GetComponent<MonoHolder>());
    }

    private void pushBack(Attackable target)
    {
        MovingObject targetMovingObj = target.GetComponent<MovingObject>();
        // Targets without a MovingObject still take damage but are not moved.
        if (targetMovingObj != null)
        {
            targetMovingObj.pushBack(transform, enemyKnockBack);
        }
    }

    protected override void attackFinished()
    {
        monoHolder.movingObject.BlockRotation = false;
    }
}
