/*
 * Overrides onAttackSuccess of the melee-range base so that damage is calculated and shown for the
 * target. The hit and melee buffs are applied only to the player, and every target is then pushed
 * back with power 18.
 */
using UnityEngine;

public class BossDarkMageAttackingObject : AttackingObjectMeleeRange
{

    private const float knockBackPower = 18f;


    protected override void onAttackSuccess()
    {

        DamageEntity damageEntity = new DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        DamageReport damageReport = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, target.attackable, damageReport);

        if (target.gameObject == Game.UnitManager.Player.gameObject)
        {
            // push back the player                    
            target.attackable.hit(this, damageReport, true);

            checkBuffsByMeleeAttack(target);
        }
        // Knockback runs for every target, not only the player, and it uses target.movingObject
        // directly.
        target.movingObject.pushBack(transform, knockBackPower);

    }
}
