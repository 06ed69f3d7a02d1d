/*
 * Deals melee damage at the animation trigger if the target is still within maxRange, measured
 * between the edges of the two units' grid radii. Damage texts are always shown. Only a player
 * target receives hit and a buff check here. Push-back applies to any target.
 */
using UnityEngine;

public class AttackingObjectMelee : AttackingObject
{
    public float pushBackStrength;

    protected override void attackTrigger()
    {
        if (!this.HasTarget())
        {
            return;
        }

        if(this.canCancelAttack) { PlayAttackSound(); }

        float targetGridRadius = target.standingObject.gridRadius;
        // Center distance minus both grid radii. Example: 2.0 apart with radii 0.5 and 0.6 gives
        // 0.9, which misses a maxRange of 0.85.
        float distance = Vector3.Distance(monoHolder.trans.localPosition, target.trans.localPosition);
        distance -= monoHolder.movingObject.gridRadius + targetGridRadius;
        if (distance < maxRange)
        {
            attackSuccess();
        }
    }

    protected virtual void attackSuccess()
    {
        numOfSuccessfullAttacks++;


        var damageEntity = new
           DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        // DamageCalculator produces the report from the attacker, the target and the damage
        // entity.
        var report = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, target.attackable, report);

		if (target.gameObject == Game.UnitManager.Player.gameObject){
			target.attackable.hit(this, report);
			checkBuffsByMeleeAttack(target); //player recieves the damage in attackable only so we do the buffchecking here
		}

        // A pushBackStrength of 0 or less disables push-back.
        if(pushBackStrength > 0)
        {
            this.pushBack(target.attackable, pushBackStrength);
        }
    }
}
