/*
 * Sets up a falling-rock effect that plays its enabled sound on Start and waits for its child
 * animation to signal ground contact. On contact, every attackable within splashRange of the
 * rock's position takes damage and is pushed away, then the attack sound plays and the camera
 * shakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastedRocks : MonoBehaviour {

        
    public float  attackDamage;
    public float attackDamageMultiplier = 1f;
    public float splashRange;
    public float enemyKnockBack;


    MonoHolder monoHolder;
    CastedRocksAnimationHandler animationHandler;
    AudioHandler audioHandler;
    
    private void Start() {
        monoHolder = GetComponent<MonoHolder>();
        animationHandler = GetComponentInChildren<CastedRocksAnimationHandler>();
        // HitGround runs only through this event, so a child CastedRocksAnimationHandler must
        // exist when Start runs.
        animationHandler.OnHitGround += HitGround;
        audioHandler = GetComponent<AudioHandler>();
        audioHandler.Play(SoundType.Enabled, true);
        

    }
    
    void HitGround (){
        
        Vector3 position = monoHolder.trans.position;
        List<Attackable> targets = Game.UnitManager.getAllAttackablesInArea(gameObject, splashRange, position);
        foreach (Attackable target in targets) {
            attackTarget(target);
            pushBack(target);
        }
        
        audioHandler.Play(SoundType.Attack, true);
        Game.CameraShaker.Shake(CameraShaker.NORMAL_INTENSITY,.007f);

    }
    
    void attackTarget(Attackable attackable) {
        // Damage is computed once per target from the current multiplier, so changing it
        // mid-flight affects the impact.
        DamageEntity damage = new DamageEntity(TotalAttackDamage, 0,0,1);
        // No attacker is passed, and the same null source goes to the damage texts and the hit.
        DamageReport report = DamageCalculator.calculateDamage(null, 
            attackable, 
            damage);
        
        Game.IngameGui.showDamageReportTexts(null, attackable, report);
        attackable.hit(null, report, true);
    }
    
    private void pushBack(Attackable target) {
        // Targets without a MovingObject are damaged but not moved.
        MovingObject unit = target.GetComponent<MovingObject>();
        if (unit != null) {
            unit.pushBack (transform, enemyKnockBack);
        }
    }

    /// <summary>
    /// For example, attackDamage 20 with multiplier 1.5 gives 30.
    /// </summary>
    float TotalAttackDamage {
        get {
            return attackDamage * attackDamageMultiplier;
        }
    }
}
