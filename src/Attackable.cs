/*
 * Holds a unit's life and reacts when it is damaged, hit or killed. Life changes and hit reactions
 * are separate steps. applyDamage lowers life, plays a death sound and raises OnDeath at zero. hit
 * plays sounds, the hit animation and the hit effect, checks buffs and raises OnHit. The unit
 * registers with Game.UnitManager in Start, and die or DestroyUnit unregisters it. Subclasses
 * change behaviour through SetLife, shouldGoToHit, hit and playHitAni.
 */
using UnityEngine;

public class Attackable : MonoBehaviour
{
    [HideInInspector]
    public int Id
    {
        // Assigned lazily on first read. While UnitManager is null the id stays 0 and the next
        // read tries again.
        get
        {
            if (this.id == 0 && Game.UnitManager != null)
            {
                this.id = Game.UnitManager.GetId;
            }
            return this.id;
        }
    }

    private int id;
    public GameTag[] gameTags;

    /// <summary>
    /// Set to maxLife in Awake and again in StartUnit. It goes through SetLife so subclass
    /// overrides see the reset.
    /// </summary>
    private float curLife;
    public float maxLife = 100;
    [HideInInspector]
    public bool lowPriority;
    public bool invincible;
    public float damageReflect;
    public float chanceToDodge;
    public float damageReduction;

    /// <summary>
    /// Compared against a uniform random value in shouldGoToHit. For example, 0.3 plays the hit
    /// animation on about 30% of hits, and 0 never plays it.
    /// </summary>
    [Range(0f, 1f)]
    public float chanceForHitAni = 1.0f;

    public bool useInComboCounter = true;
    public bool useHitEffect = true;

    public bool canBePushedUp = true;

    public SpritePicker icon;

    public SoundEffectClip[] hitSounds;
    public SoundEffectClip[] deathSounds;

    protected MonoHolder monoHolder;

    /// <summary>
    /// Absolute Time.time at which the current hit animation ends. IsHit compares against it.
    /// </summary>
    private float hitTimeOut;

    private bool isDead;

    /// <summary>
    /// True only during the frame in which playHitAni ran. Update clears it once Time.time differs
    /// from hitImpulseTime.
    /// </summary>
    private bool hitImpulse;
    private float hitImpulseTime;

    private float totalHitTime;

    /// <summary>
    /// Set false by DestroyUnit, so OnDestroy removes the unit from the manager only if nothing
    /// else already did.
    /// </summary>
    private bool isTrackedByUnitManager;
    private PushUpEffect pushUpEffect;

    public delegate void AttackableEvent();
    public event AttackableEvent OnHit;
    public event AttackableEvent OnGotDamage;

    public event System.Action<Attackable> OnDeath;

    private void Awake()
    {
        // Cached here and dereferenced without checks by isFrozen, hit, die and the sound helpers.
        this.monoHolder = GetComponent<MonoHolder>();
        this.curLife = this.maxLife;

        // The PushUpEffect component exists only if canBePushedUp was true at Awake time.
        if (this.canBePushedUp)
        {
            this.pushUpEffect = this.gameObject.AddComponent<PushUpEffect>();
        }
    }

    private void Start()
    {
        StartUnit();
    }

    private void OnDestroy()
    {
        if ((Game.Instance != null) && this.isTrackedByUnitManager)
        {
            if (Game.UnitManager != null)
            {
                Game.UnitManager.removeFromAttackables(this);
            }
            this.isTrackedByUnitManager = false;
        }
    }

    private void Update()
    {

        if (this.hitImpulse && this.hitImpulseTime != Time.time)
        {
            this.hitImpulse = false;
        }
    }

    /// <summary>
    /// Overrides must call this base method so the unit is registered and life is reset through the
    /// CurLife setter.
    /// </summary>
    protected virtual void StartUnit()
    {
        Game.UnitManager.addToAttackables(this);
        this.isTrackedByUnitManager = true;
        this.CurLife = this.maxLife;
    }

    public virtual void DestroyUnit()
    {
        // Skipped once the unit is dead, because die has already cleared auto-follow and removed
        // the unit from the manager.
        if (!this.isDead && Game.Instance != null)
        {
            Game.UnitManager.clearAttackableFromAutoFollow(this);
            Game.UnitManager.removeFromAttackables(this);
            this.isTrackedByUnitManager = false;
        }
    }

    /// <summary>
    /// Negative damage is clamped to 0, so this never heals. OnGotDamage fires before life is
    /// clamped, so subscribers can see a negative CurLife. Example: 30 life with 50 damage reads
    /// -20 there and is then set to 0. Only the life check runs on each call, so damage to a unit
    /// already at zero raises OnDeath again.
    /// </summary>
    public void applyDamage(float damage)
    {
        if (this.invincible)
        {
            return;
        }

        this.CurLife -= Mathf.Max(damage, 0);

        if (this.OnGotDamage != null)
        {
            this.OnGotDamage();
        }

        if (this.CurLife <= 0)
        {
            this.CurLife = 0;

            if (isFrozen)
            {
                this.PlayFrozenDeathSound();
            }
            else
            {
                this.PlayDeathSound();
            }


            if (this.OnDeath != null)
            {
                this.OnDeath(this);
            }
        }
    }


    public void HitWithEnvironmentDamage(float damage) 
    {
        this.applyDamage(damage);
        var r = new DamageReport { totalDamage = damage};

        this.hit(null, r, true);
    }


    /// <summary>
    /// Does not change life; callers apply damage separately. Game.UnitManager.Player is
    /// dereferenced without a null check.
    /// </summary>
    public virtual void hit(AttackingObject source, DamageReport report, bool forceHit = false)
    {
        if (isFrozen)
        {
            this.PlayFrozenHitSound();
        }
        else
        {
            this.PlayHitSound();
        }

        if (this.shouldGoToHit())
        {
            this.playHitAni();
        }

        if (gameObject == Game.UnitManager.Player.gameObject)
        {
            Game.Statistic.damageInput += report.totalDamage;
        }

        // The first hit adds a HitEffect component, and later hits restart the existing one.
        if (this.useHitEffect)
        {
            HitEffect hitEffect = gameObject.GetComponent<HitEffect>();
            if (hitEffect == null)
            {
                gameObject.AddComponent<HitEffect>();
            }
            else
            {
                hitEffect.Reset();
            }
        }
        if (source != null)
        {
            var buffable = source.GetComponent<BuffableObject>();
            // Buffs are checked only when both this unit and the source have a buffable object.
            if (monoHolder.buffableObject != null && buffable != null)
            {
                monoHolder.buffableObject.CheckSourceBuffsByHit(buffable);
            }
        }

        if (this.OnHit != null)
        {
            this.OnHit();
        }
    }

    public virtual void playHitAni(bool playHitSound = true)
    {

        // The impulse is set even when no animation plays below.
        this.hitImpulse = true;
        this.hitImpulseTime = Time.time;

        // The animation is skipped when there is no animated object, no "hit" clip, the unit is
        // frozen, or it is an ogre slave still in its birth state.
        if (this.monoHolder.animatedObject && this.monoHolder.animatedObject.AniExists("hit") && !this.isFrozen)
        {

            OgreSlaveBehaviour slave = this.GetComponent<OgreSlaveBehaviour>();
            if (slave != null && slave.isBirthState)
            {
                return;
            }

            // Stopping the clip first makes a repeated hit restart it from the beginning.
            this.monoHolder.animatedObject.Stop("hit");
            this.monoHolder.animatedObject.Play("hit");
            // The clip length is kept so PushUp can size its effect from it.
            this.totalHitTime = this.monoHolder.animatedObject.GetLength("hit");
            this.hitTimeOut = Time.time + this.totalHitTime;
        }
    }

    public bool KillWithMagic()
    {
        // Bosses, invincible units and dead units are refused, and false is returned. Otherwise
        // the unit is killed with forceKill.
        if (this.IsImmuneToDeathMagic || this.invincible || this.IsDead)
        {
            return false;
        }

        this.killInstantly(true);
        return true;
    }

    /// <summary>
    /// Sets life to zero directly. It plays no death sound and does not raise OnGotDamage.
    /// Invincibility is ignored only when forceKill is true.
    /// </summary>
    public void killInstantly(bool forceKill = false)
    {
        if (!forceKill && this.invincible)
        {
            return;
        }

        this.CurLife = 0;
        if (this.OnDeath != null)
        {
            this.OnDeath(this);
        }
    }

    protected virtual bool shouldGoToHit()
    {
        return UnityEngine.Random.Range(0f, 1f) < this.chanceForHitAni;
    }

    /// <summary>
    /// Reads the interactive object's current action on every access.
    /// </summary>
    private bool isFrozen
    {
        get
        {
            return this.monoHolder.interactiveObject.CurrentAction == ActionState.Freeze;
        }
    }

    /// <summary>
    /// isDead is set first, so DestroyUnit and NeedsHealing treat the unit as dead from here on.
    /// </summary>
    public void die(bool killColliders = true)
    {
        this.isDead = true;

        if (killColliders)
        {
            if (monoHolder.characterController != null)
            {
                // An enemy that keeps its scripts on death keeps its controller and only stops
                // colliding with the player. Any other unit loses its CharacterController.
                if (this.monoHolder.enemy != null && this.monoHolder.enemy.removeScriptsOnDead)
                {
                    if (Game.UnitManager.Player != null)
                    {
                        CharacterController playerChar = Game.UnitManager.Player.GetComponent<CharacterController>();
                        if (playerChar != null)
                        {
                            Physics.IgnoreCollision(playerChar, monoHolder.characterController);
                        }
                    }
                }
                else
                {
                    Destroy(monoHolder.characterController);
                }
            }
            Destroy(GetComponent<CapsuleCollider>());
        }

		if(monoHolder.buffableObject != null) {
			monoHolder.buffableObject.RemoveAllOperatingBuffs();
		}

        // Clears auto-follow and removes the unit from the attackables and unit lists before the
        // level manager is told an enemy died.
        Game.UnitManager.clearAttackableFromAutoFollow(this);
        Game.UnitManager.removeFromAttackables(this);
        Game.UnitManager.RemoveFromUnits(monoHolder.standingObject);
        Game.LevelManager.EnemyDied(monoHolder.enemy);
    }

    /// <summary>
    /// Negative amounts are clamped to 0. The result is capped at maxLife. Example: 90 of 100
    /// healed by 25 becomes 115, then 100.
    /// </summary>
    public void Heal(float amount)
    {
        this.CurLife += Mathf.Max(amount, 0);
        if (this.CurLife > this.maxLife)
        {
            this.CurLife = this.maxLife;
        }
    }

    /// <summary>
    /// portion is a fraction of MaxLife. For example, 0.25 with MaxLife 200 heals 50.
    /// </summary>
    public void HealPortion(float portion)
    {
        float portionAmount = portion * this.MaxLife;
        this.Heal(portionAmount);
    }

    public void HealFully()
    {
        SetLife(MaxLife);
    }

    /// <summary>
    /// Only works during the hit animation. Lasts 80% of the hit clip length, so a 0.5 s clip gives
    /// 0.4 s.
    /// </summary>
    public void PushUp()
    {
        if (this.IsHit && this.canBePushedUp)
        {
            this.pushUpEffect.Show(totalHitTime * 0.8f);
        }
    }

    /// <summary>
    /// The CurLife setter writes life only through this method. The MaxLife setter writes curLife
    /// directly and does not come here.
    /// </summary>
    protected virtual void SetLife(float newValue)
    {
        this.curLife = newValue;
    }

    public float CurLife
    {
        get { return this.curLife; }
        private set { SetLife(value); }
    }

    /// <summary>
    /// With maxLife 0, the float division yields infinity or NaN instead of throwing.
    /// </summary>
    public float NormalizedLife
    {
        get { return this.curLife / this.maxLife; }
    }

    public bool HitImpulse { get { return this.hitImpulse; } }

    public float MaxLife
    {
        get { return this.maxLife; }
        // Raising the maximum adds the same amount to current life. Lowering it clamps current
        // life. Example: 80/100 set to 150 gives 130/150, and then set to 60 gives 60/60.
        set
        {
            if (value > this.maxLife)
            {
                float increase = value - maxLife;
                this.curLife += increase;
                this.maxLife = value;
            }else
            {
                this.maxLife = value;
                if(this.curLife > this.maxLife)
                {
                    this.curLife = this.maxLife;
                }
            }
        }
    }

    public bool HasHealth
    {
        // Life must exceed 0.1, not just 0, to count as health.
        get { return this.curLife > 0.100f; }
    }

    public bool NeedsHealing
    {
        get { return !this.isDead && this.curLife < this.maxLife; }
    }

    public bool IsHit
    {
        get { return Time.time < this.hitTimeOut; }
    }

    public bool IsDead
    {
        get { return this.isDead; }
    }

    public bool IsAlive
    {
        get { return !this.IsDead; }
    }

    public bool IsImmuneToDeathMagic
    {
        get
        {
            if (this.monoHolder.enemy != null && this.monoHolder.enemy.isBoss)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// The running sound is stopped only while life is above zero. HitWithEnvironmentDamage calls
    /// applyDamage before hit, so a death sound started there is not cut off. Without an audio
    /// handler, a random clip from hitSounds plays.
    /// </summary>
    private void PlayHitSound()
    {
        if (monoHolder.audioHandler != null)
        {
            if (curLife > 0)
            {
                monoHolder.audioHandler.Stop();
            }
            monoHolder.audioHandler.Play(SoundType.Hit);
        }
        else
        {
            SoundManager.Instance.PlayRandomClip(this.hitSounds, this.transform.position);
        }
    }

    /// <summary>
    /// Frozen sounds use the global Game.AudioHandler at the unit's position instead of the unit's
    /// own handler.
    /// </summary>
    private void PlayFrozenHitSound()
    {
        Game.AudioHandler.Play(SoundType.FrozenHit, this.monoHolder.trans.position);
    }

    private void PlayDeathSound()
    {
        if (monoHolder.audioHandler != null)
        {
            monoHolder.audioHandler.Play(SoundType.Death);
        }
        else
        {
            SoundManager.Instance.PlayRandomClip(this.deathSounds, this.transform.position);
        }
    }

    private void PlayFrozenDeathSound()
    {
        Game.AudioHandler.Play(SoundType.FrozenDeath, this.monoHolder.trans.position);
    }
}
