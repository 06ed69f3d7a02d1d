/*
 * Base class for unit attacks, driven from outside through StartUnit, EnterAttackState, UpdateUnit
 * and the animation event attackAnimationHandler. Timing uses two absolute timestamps compared
 * with Time.time: attackAnimationTime for the swing and curAttackCooldown for the cooldown.
 * attackTriggered is false from the start of an attack until its animation event fires. stopAttack
 * and cancelAttack only act in that window. Subclasses implement attackTrigger to deal damage or
 * spawn projectiles at the event. CanAttack combines the timers with a line-of-sight check.
 */
using UnityEngine;

public abstract class AttackingObject : MonoBehaviour
{
    public float criticalHitModifier = 1.25f;

    public float attackCooldown = 1.5f;

    public float attackDamage = 50;
    public float attackDamageMultiplier = 1.0f;

    public float critChance;
    public float critDamage = 2.0f;

    public float lifeSteal;

    /// <summary>
    /// maxRange is the edge-to-edge hit distance in the melee subclass. minRange is the divisor of
    /// the projectile arc height in the ranged subclasses.
    /// </summary>
    public float minRange = 0.6f;
    public float maxRange = 0.85f;

    public bool canCancelAttack = true;

    public float attackSpeedMultiplier = 1.0f;

    public SoundEffectClip[] attackSounds;

    protected MonoHolder monoHolder;
    protected MonoHolder target;

    protected int numOfSuccessfullAttacks;

    private bool attackTriggered = true;
    protected float curAttackCooldown;

    private float attackAnimationTime;

    private int raycastMask;

    /// <summary>
    /// Must run before the other methods, since it caches monoHolder and builds the linecast mask
    /// used by TargetInView. Non-player units off the "Enemys" layer only get a warning.
    /// </summary>
    public virtual void StartUnit
        ()
    {
        monoHolder = GetComponent<MonoHolder>();
        raycastMask = GeneralHelper.CreateRaycastMaskForUnit(this.gameObject);

        if ((base.gameObject != Game.UnitManager.Player.gameObject) && (base.gameObject.layer != LayerMask.NameToLayer("Enemys")))
        {
            Debug.LogWarning(this.gameObject.name + " is not on the Enemy layer. An AttackingObject should always be on the Enemy layer!");
        }
    }

    /// <summary>
    /// While attacking or cooling down, the unit keeps turning toward the target. The target is
    /// cleared once it drops to 0.1 life or less.
    /// </summary>
    public virtual void UpdateUnit()
    {
        if (monoHolder.movingObject != null && target != null)
        {
            if (monoHolder.interactiveObject.CurrentAction == ActionState.Attack || monoHolder.interactiveObject.CurrentAction == ActionState.AttackCooldown)
            {

                Vector3 dir = (target.trans.position - monoHolder.trans.position).normalized;
                monoHolder.movingObject.setRunningDirection(dir);

                if (!target.attackable.HasHealth)
                {//somw strange bug where enemy would cotinue attack even after target dies
                    ClearTarget();
                }

                // Runs attackFinished on every update in which the trigger has already fired and
                // the animation time has passed. The base attackFinished does nothing.
                if (this.attackTriggered && !IsAttacking)
                {//the animation finished without 'attackTrigger'
                    this.attackFinished();
                }
            }
        }
    }

    public virtual void EnterAttackState()
    {
        this.startAttackAni();
        // The swing ends one clip length from now. The full cooldown also starts now, so it runs
        // in parallel with the swing rather than after it.
        this.attackAnimationTime = Time.time + monoHolder.animatedObject.CurrentAttackingClipLength;
        this.SetCooldown(1);
        this.attackTriggered = false;

        if (monoHolder.movingObject != null && target != null)
        {
            Vector3 dir = (target.trans.position - monoHolder.trans.position).normalized;
            monoHolder.movingObject.setRunningDirection(dir);
        }
    }

    public virtual void LeaveAttackState()
    {

    }

    /// <summary>
    /// The cooldown is divided by the speed multiplier. Example: attackCooldown 1.5 with multiplier
    /// 2 gives now + 0.75 s at scale 1. A multiplier of 0 gives an infinite cooldown.
    /// </summary>
    public void SetCooldown(float scale)
    {
        this.curAttackCooldown = Time.time + scale * (this.attackCooldown * (1 / this.attackSpeedMultiplier));
    }

    protected abstract void attackTrigger();

    protected virtual void startAttackAni()
    {
        // A non-cancelable attack plays its sound when it starts. A cancelable one plays it at the
        // trigger in the subclasses, so a cancelled swing stays silent.
        if (!canCancelAttack) { PlayAttackAnimationSound(); }
        
        monoHolder.animatedObject.showRandomAttackAni();
    }

    public void stopAttack()
    {
        // Only before the trigger fires. Zeroing both timestamps ends the swing and the cooldown
        // at once, so CanAttack can pass on the next check.
        if (this.IsAttacking && !this.attackTriggered)
        {
            this.attackAnimationTime = 0;
            this.curAttackCooldown = 0;
        }
    }

    public void attackAnimationHandler()
    {
        // Ignored unless the unit is still in the Attack state. attackTriggered is set before
        // attackTrigger runs, which stops a later stopAttack from resetting the timers.
        if (monoHolder.interactiveObject.CurrentAction == ActionState.Attack)
        {
            this.attackTriggered = true;
            this.attackTrigger();
        }
    }

    public virtual bool TargetInView()
    {
        // A missing, dead or disabled target counts as not visible.
        if (this.target != null && this.target.attackable.IsDead || this.target == null || !this.enabled)
        {
            return false;
        }
		// The line runs between the mid-heights of both character controllers. The target is
		// visible only if the first collider hit belongs to the target's own game object. Both
		// units need a CharacterController.
		float charHeight = monoHolder.characterController.height / 2;
		float targetHeight = target.characterController.height / 2; 
        Vector3 heightAddedPos = new Vector3(monoHolder.trans.position.x, monoHolder.trans.position.y + charHeight, monoHolder.trans.position.z);
        Vector3 heightAddedTargetPos = new Vector3(target.trans.position.x, target.trans.position.y + targetHeight, target.trans.position.z);
        RaycastHit hit = new RaycastHit();
        bool success = Physics.Linecast(heightAddedPos, heightAddedTargetPos, out hit, raycastMask);

        return success && hit.collider.gameObject == target.gameObject;
    }

    public void InitNewTarget(Attackable newTarget)
    {
        this.target = newTarget.GetComponent<MonoHolder>();
    }

    public void ClearTarget()
    {
        this.target = null;
    }

    public void checkBuffsByMeleeAttack(MonoHolder targetObj)
    {
        if (monoHolder.buffableObject != null && targetObj.buffableObject)
        {
            monoHolder.buffableObject.CheckSourceBuffsByMeleeAttack(targetObj.buffableObject);
        }
    }

    public void checkBuffsByRangeAttack(MonoHolder targetObj)
    {
        if (monoHolder.buffableObject != null && targetObj.buffableObject)
        {
            monoHolder.buffableObject.CheckSourceBuffsByRangeAttack(targetObj.buffableObject);
        }
    }

    protected virtual void attackFinished()
    {
        //do something if we don't get an animation trigger
    }

    public bool HasTarget()
    {
        return target != null && !target.attackable.IsDead;
    }

    public virtual void cancelAttack()
    {
        // Unlike stopAttack, this does not require a running swing and sets the timers to now
        // instead of zero. It only acts before the trigger has fired.
        if (!this.attackTriggered)
        {
            curAttackCooldown = Time.time;
            attackAnimationTime = Time.time;
        }
    }

    public float AttackSpeedMultiplier {
        get
        {
            return this.attackSpeedMultiplier;
        }
        // Writing through this property also updates the attack animation speed. Writing the field
        // directly only changes the cooldown.
        set
        {
            this.attackSpeedMultiplier = value;
            this.monoHolder.animatedObject.AttackAnimationSpeed = value;
        }
    }

    protected void pushBack(Attackable target, float knockBack= 15.0f)
    {
        // Pushes away from this unit's transform. Targets without a MovingObject are not moved.
        MovingObject m  = target.GetComponent<MovingObject>();
        if (m != null)
        {
            m.pushBack(monoHolder.trans, knockBack);
        }
    }

    public MonoHolder Target
    {
        get { return this.target; }
    }
    public bool CanAttack
    {
        get
        {
            // The linecast in TargetInView is skipped by short-circuiting while the unit is
            // attacking or on cooldown.
            return !this.IsAttacking && !this.IsAttackOnCooldown && this.TargetInView() && enabled;
        }
    }

    public bool IsAttacking
    {
        get
        {
            return this.attackAnimationTime > Time.time;
        }
    }

    public bool IsAttackOnCooldown
    {
        get
        {
            return this.curAttackCooldown > Time.time;
        }
    }

    public float TotalAttackDamage
    {
        get
        {
            // For example, 50 damage with a 1.2 multiplier gives 60.
            return this.attackDamage * this.attackDamageMultiplier;
        }
    }

    public int NumOfSuccessfulAttacks
    {
        get
        {
            return this.numOfSuccessfullAttacks;
        }
    }

    protected virtual void PlayAttackAnimationSound()
    {
        this.PlayAttackSound();
    }

    protected void PlayAttackSound()
    {
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.Attack);
        }
        else
        {
            // Without an audio handler, both melee and range sounds fall back to a random clip
            // from attackSounds.
            SoundManager.Instance.PlayRandomClip(this.attackSounds, this.transform.position);
        }
    }

    protected void PlayRangeAttackSound()
    {
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.AttackRange);
        }
        else
        {
            SoundManager.Instance.PlayRandomClip(this.attackSounds, this.transform.position);
        }
    }
}
