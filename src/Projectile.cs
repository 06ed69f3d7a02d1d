/*
 * Pooled base class for projectiles. initTarget stores the origin, target, damage and flight
 * values, calls the subclass init, runs one update at once, then calls WasFired. After that,
 * Unity's Update calls updatePosition each frame while a target is set and the projectile is
 * active. A trigger hit on a valid Attackable works out the damage, shows it, applies it and lets
 * range-attack buffs react, then calls HandleHitUnit, which by default deactivates the projectile.
 * ToggleOn clears targetInitialized, so a reused projectile stays still until it gets a new
 * initTarget.
 */
using UnityEngine;

public abstract class Projectile : PooledObject
{
    private bool isActivated = true;
    protected Transform trans;
    private AttackingObject origin;
    private Attackable target;
    protected Vector3 start;
    protected Vector3 targetPos;
    protected Vector3 direction;
    private DamageEntity damage;

    protected float height;
    protected float speed;
    private string source;
    public bool targetInitialized;
    public bool hitOnlyPlayer;
    protected AudioHandler audioHandler;

    protected abstract void updatePosition();
    protected abstract void Activate(bool nowActive);

    protected virtual void init()
    {
        audioHandler = GetComponent<AudioHandler>();
    }

    protected virtual void WasFired()
    {
    }

    protected virtual void HandleHitUnit()
    {
        IsActivated = false;
    }

    public void initTarget(AttackingObject origin, Attackable target, Vector3 targetPos, DamageEntity damage, float height, float speed)
    {
        this.trans = transform;
        this.origin = origin;
        start = trans.position;
        this.target = target;
        this.targetPos = targetPos;
        // The direction is normalized before y is zeroed, so it is flat but can be shorter than 1.
        // For example, a target at (3,4,0) from the origin gives (0.6,0,0).
        this.direction = (targetPos - start).normalized;
        this.direction.y = 0;
        this.height = height;
        this.damage = damage;
        this.speed = speed;
        targetInitialized = true;
        init(); //first init, then move!
        Update(); //update manually (at least once per frame - this may lead to 2 calls of update!)
        WasFired();
    }

    private void Update()
    {
        if (targetInitialized && isActivated)
        {
            updatePosition();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isActivated) return;
        Attackable attackable = other.gameObject.GetComponent("Attackable") as Attackable;
        // target only has to be non-null; the Attackable that is struck can be any valid one, not
        // just the aimed-at unit.
        if (target != null && attackable != null && isValidTarget(attackable))
        {
            hitTarget(attackable);
            HandleHitUnit();
        }
    }

    private void hitTarget(Attackable target)
    {
        DamageReport report = DamageCalculator.calculateDamage(origin, target, damage);

        Game.IngameGui.showDamageReportTexts(origin, target, report);

        // The player is not sent the hit while in the Attack state, but the damage text above
        // still shows. Every other target is always hit.
        if ((target.gameObject == Game.UnitManager.Player.gameObject && Game.UnitManager.Player.CurrentState != ActionState.Attack) || target.gameObject != Game.UnitManager.Player.gameObject)
            target.hit(origin, report, false);

        BuffableObject originBuffable = origin.GetComponent<BuffableObject>();
        BuffableObject targetBuffable = target.GetComponent<BuffableObject>();
        if (originBuffable && targetBuffable)
        {
            originBuffable.CheckSourceBuffsByRangeAttack(targetBuffable);
        }
    }

    private bool isValidTarget(Attackable attackable)
    {
        // With hitOnlyPlayer set, everything except the player is ignored. The shooter never hits
        // itself, and a projectile without an origin hits nothing.
        if (attackable.gameObject != Game.UnitManager.Player.gameObject && hitOnlyPlayer)
        {
            return false;
        }
        if (origin == null || attackable.gameObject == origin.gameObject)
        {
            return false;
        }
        return true;
    }

    public bool IsActivated
    {
        get { return isActivated; }
        set 
        { 
            // Activate runs before the field changes, so during it the IsActivated property still
            // returns the previous value. Every set to false notifies the pool again.
            Activate(value);
            isActivated = value;
            if (!isActivated) NotifyDisabled();
        }
    }

    public string Source
    {
        get
        {
            return source;
        }
        set
        {
            source = value;
        }
    }

    public override void ToggleOn()
    {
        base.ToggleOn();
        // The field is set directly, which skips Activate and NotifyDisabled.
        isActivated = true;
        targetInitialized = false;
    }

    protected void PlayHitSound()
    {
        if (audioHandler != null)
        {
            audioHandler.Play(SoundType.ProjectileHit, true);
        }
    }
}
