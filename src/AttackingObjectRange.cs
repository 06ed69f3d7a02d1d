/*
 * Ranged attack that spawns a pooled projectile from weaponBone at the animation trigger. The
 * projectile carries the full TotalAttackDamage with life steal and crit, and aims two units above
 * the current target.
 */
using UnityEngine;

public class AttackingObjectRange : AttackingObject
{
    public Projectile projectile;

    public float projectileSpeed = 11;
    public float maxProjectileHeight = 3;
    public Transform weaponBone;

    protected override void attackTrigger()
    {
        if (!this.HasTarget())
        {
            return;
        }

        if (projectile == null)
        {
            Debug.LogError(gameObject.name + " has no attached Projectile");
            return;
        }

        // The attack sound plays only after the target and projectile checks pass.
        if(this.canCancelAttack) { PlayAttackSound();}

		numOfSuccessfullAttacks++;

        Vector3 spawnpoint = weaponBone.position;

        Projectile projectileInstance = Game.AssetLibrary.GetPrefabFromPool(projectile.gameObject, spawnpoint, null) as Projectile; 
        // Same arc height rule as AttackingObjectMeleeRange: the x/y distance divided by minRange,
        // times maxProjectileHeight.
        float height = Vector2.Distance(monoHolder.trans.position, target.trans.position) / minRange * this.maxProjectileHeight;
        DamageEntity damage = new DamageEntity(TotalAttackDamage, this.lifeSteal, this.critChance, this.critDamage);
        var targetTrans = target.trans;
        var targetPos = targetTrans.position;
        targetPos.y += 2;
        projectileInstance.initTarget(this, Game.UnitManager.Player.GetComponent<Attackable>(), targetPos, damage, height, projectileSpeed);
    }

    public override void LeaveAttackState()
    {
        base.LeaveAttackState();
    }
}
