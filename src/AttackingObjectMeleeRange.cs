/*
 * Picks melee or ranged when the attack animation starts, by comparing the edge-to-edge distance
 * with maxRangeMelee. The choice is kept in attackWithRange until the animation trigger. At the
 * trigger, melee checks the distance again before dealing damage. Ranged spawns a pooled
 * projectile with the fixed projectileDamage and no life steal or crit.
 */
using UnityEngine;

public class AttackingObjectMeleeRange : AttackingObject
{
    public Projectile projectile;
    public int projectileDamage;

    public float projectileSpeed = 11;
    public float maxProjectileHeight = 3;
    public Transform weaponBone;

    public float minRangeMelee = .9f;
    public float maxRangeMelee = 1.1f;
    public float cooldownMelee;

    protected bool attackWithRange;

    protected override void startAttackAni()
    {
        // The choice is fixed here. If the target moves away before the trigger, the melee swing
        // just misses, because startMeleeAttack checks the distance again.
        float targetGridRadius = target.standingObject.gridRadius;
        float distance = Vector3.Distance(monoHolder.trans.localPosition, target.trans.localPosition);
        distance -= monoHolder.movingObject.gridRadius + targetGridRadius;
        if (distance < maxRangeMelee)
        {
            monoHolder.animatedObject.showAttackAni("attackMelee");
            attackWithRange = false;
            if(!canCancelAttack) { PlayAttackSound(); }
		}
        else 
        {
            monoHolder.animatedObject.showAttackAni("attackRange");
            attackWithRange = true;
            if (!canCancelAttack) { PlayRangeAttackSound(); }
        }
    }

    protected override void attackTrigger()
    {

        if(!attackWithRange)
        {
            startMeleeAttack();
        }
        else
        {
            startRangeAttack();
        }
    }

    private void startMeleeAttack()
    {
        // With canCancelAttack, the sound plays before the target check, so it is heard even when
        // the swing misses.
        if (canCancelAttack) { PlayAttackSound(); }

        if (!this.HasTarget())
        {
            return;
        }
        float targetGridRadius = target.standingObject.gridRadius;
        float distance = Vector3.Distance(transform.localPosition, target.trans.localPosition);
        distance -= monoHolder.movingObject.gridRadius + targetGridRadius;
        if (distance < maxRangeMelee)
        {
            onAttackSuccess();
        }
    }

    protected virtual void onAttackSuccess()
    {
        numOfSuccessfullAttacks++;

        var damageEntity = new
           DamageEntity(TotalAttackDamage, lifeSteal, critChance, critDamage);
        var report = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
        Game.IngameGui.showDamageReportTexts(this, target.attackable, report);

        // As in AttackingObjectMelee, only a player target gets hit and the buff check. Damage
        // texts are shown for every target.
        if (target.gameObject == Game.UnitManager.Player.gameObject)
        {
            target.attackable.hit(this, report);
            checkBuffsByMeleeAttack(target); //player recieves the damage in attackable only so we do the buffchecking here
        }
    }

    protected void startRangeAttack()
    {
        if (canCancelAttack) { PlayRangeAttackSound(); }

        if (this.HasTarget())
        {
            if (projectile == null)
            {
                Debug.LogError(gameObject.name + " has no attached Projectile");
                return;
            }

            numOfSuccessfullAttacks++;

            Vector3 spawnpoint = weaponBone.position;

            Projectile projectileInstance = Game.AssetLibrary.GetPrefabFromPool(projectile.gameObject, spawnpoint, null) as Projectile;
            // Vector2.Distance uses only the x and y of the positions. Example: 3 units apart with
            // minRange 0.6 and maxProjectileHeight 3 gives an arc height of 15.
            float height = Vector2.Distance(monoHolder.trans.position, target.trans.position) / minRange * this.maxProjectileHeight;
            DamageEntity damage = new DamageEntity(projectileDamage, 0, 0, 0);
            
            var targetPos = target.trans.position;
            // The projectile aims one unit above the target's feet. The player's Attackable is
            // passed as the projectile's target.
            targetPos.y += 1;

            projectileInstance.initTarget(this, Game.UnitManager.Player.GetComponent<Attackable>(), targetPos, damage, height, projectileSpeed);
        }
    }
}
