/*
 * On a successful melee-range hit, damage is calculated and shown. The hit and melee buffs reach
 * the player only, and every target is then pushed back with power 18.
 */
using UnityEngine;

public class BossShamanAttackingObject : AttackingObjectMeleeRange
{

    
    private const float knockBackPower = 18f;




    /// <summary>
    /// Unlike BossOgerLordAttackingObject, this hits only the single current target and never
    /// checks for other units in an area.
    /// </summary>
    protected override void onAttackSuccess()
    {

        // deal damage 
        DamageEntity damageEntity = new DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        DamageReport damageReport = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, target.attackable, damageReport);

        if (target.gameObject == Game.UnitManager.Player.gameObject)
        {
            // push back the player                    
            target.attackable.hit(this, damageReport, true);

            checkBuffsByMeleeAttack(target);
        }

        // push back the player                    
        target.movingObject.pushBack(transform, knockBackPower);

    }




}
