/*
 * Turns an enemy into a mini boss when Init is called. It renames it, scales and tints its model,
 * and multiplies its life, damage, cooldown, crit and speed by the configured factors. It also
 * keeps the enemy from reviving or losing its scripts on death, and removes any PanicalObject. The
 * stats are multiplied in place, so calling Init twice compounds every factor.
 */
using UnityEngine;

public class MiniBossConfig : MonoBehaviour
{


    public float scaleFactor = 1.2f;
    public float speedFactor = 0.8f;
    public float maxLifeFactor = 2f;

    public float attackCooldownFactor = 1.5f;
    public float chanceForHitAni = 0.2f;
    public float attackDamageFactor = 1.2f;

    public float critChanceFactor = 0.5f;
    public float minCritChance = 0f;

    public enum SpecialTypes 
    {
        DamageReflect,
        LifeSteal,
        Dodge,
        DamageReduction,
        Fire,
        Ice
    }

    public SpecialTypes[] bossSpecials;




    AttackingObject attackingObject;
    Attackable attackable;
    MovingObject movingObj;



    public void Init()
    {
        gameObject.name = "Boss";
        SetAppearance();
        SetStats();



        // prepare for not spawning other monsters on death
        Enemy enemy = GetComponent<Enemy>();
        enemy.isRevivable = false;
        enemy.removeScriptsOnDead = false;
        
        // remove panic script
        if (GetComponent<PanicalObject>() != null)
            DestroyImmediate(GetComponent<PanicalObject>());

        

    }

    void SetStats()
    {
        attackable = GetComponent<Attackable>();
        attackable.MaxLife *= maxLifeFactor;
        attackable.chanceForHitAni = chanceForHitAni;

        attackingObject = GetComponent<AttackingObject>();
        attackingObject.attackDamage *= attackDamageFactor;
        // A factor of 1.5 lengthens the cooldown, so the mini boss attacks less often.
        attackingObject.attackCooldown *= attackCooldownFactor;

        // The crit chance is raised to the minimum first and then scaled, so the effective floor
        // is minCritChance times critChanceFactor; for example, 0.1 becomes 0.05 with the
        // defaults.
        attackingObject.critChance = attackingObject.critChance < minCritChance ? minCritChance : attackingObject.critChance;
        attackingObject.critChance *= critChanceFactor;

        movingObj = GetComponent<MovingObject>();
        movingObj.baseSpeedMultiplier *= speedFactor;

        
    }

    void SetAppearance()
    {
        // set scale
        gameObject.transform.localScale *= scaleFactor;

        // Each colour channel shifts by a random amount up to 0.3 either way; the three-argument
        // Color sets alpha to 1.
        Material mat = GetComponentInChildren<SkinnedMeshRenderer>().material;
        Color col = mat.color;
        mat.color = new Color(
            col.r + UnityEngine.Random.Range(-0.3f, 0.3f),
            col.g + UnityEngine.Random.Range(-0.3f, 0.3f),
            col.b + UnityEngine.Random.Range(-0.3f, 0.3f));
        GetComponentInChildren<SkinnedMeshRenderer>().material = mat;

    }
}
