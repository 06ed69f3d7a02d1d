/*
 * On a successful melee hit, the boss works out and shows the damage, and applies the hit and
 * melee buffs only when the target is the player. It then knocks the target back with a fixed
 * power of 18.
 */
using UnityEngine;

public class BossAttackingObject : AttackingObjectMelee
{

    private const float knockBackPower = 18f;

    protected override void attackSuccess()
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
        // This sits outside the player check, so every target is knocked back, and
        // target.movingObject must not be null.
        target.movingObject.pushBack(transform, knockBackPower);

    }
}
