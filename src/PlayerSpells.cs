/*
 * Casts the skill currently equipped in the global SkillManager. Start, and later the
 * skillEquipped event, map the skill id to a SpellInfo that wraps one of the Trigger methods. Cast
 * checks CanCastSpell, runs that trigger, shows the category effect, charges mana and starts a
 * shared cooldown. Buff-type spells store the CollectableBuff they activate, and Update cancels it
 * once its lifetime runs out while also counting the cooldown down. The static methods
 * ApplyLifeTime and BurstingIce work without an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpells : MonoBehaviour
{
    /// <summary>
    /// Resource paths. The buff prefabs are fetched with a "Models/" prefix argument and the
    /// projectile prefabs with an empty one.
    /// </summary>
    private const string fireBuffPrefab = "Gameitems/PowerUps/EmblemOfFire";

    private const string fireWallPrefab = "Models/Gameitems/PowerUps/EmblemOfFireWall_Projectile";

    private const string fireInfernoPrefab = "Models/Gameitems/PowerUps/EmblemOfFireUltimate_Projectile";

    private const string iceBuffPrefab = "Gameitems/PowerUps/EmblemOfIce";

    private const string burstingIcePrefab = "Units/Enemys/BurstingUnit/BurstingUnit";

    private const string frostNovaPrefab = "Models/Gameitems/PowerUps/EmblemOfIceUltimate_Projectile";

    private const string vampireBuffPrefab = "Gameitems/PowerUps/EmblemOfVampire";

    private const string vampireDeathBuffPrefab = "Gameitems/PowerUps/EmblemOfVampireDeath";

    /// <summary>
    /// Mana is held as an Energy; skill ManaCost values are compared with its Proportion and
    /// subtracted from it as portions.
    /// </summary>
    private Energy mana = new Energy(1f);

    /// <summary>
    /// Multiplier on the up-front cost of over-time skills; at 1 they pay the same as other skills.
    /// </summary>
    private const float MIN_BUFF_CAST_COST = 1f;

    private MonoHolder monoHolder;

    private BuffableObject buffableObject;

    private SpellInfo spellInfo;

    /// <summary>
    /// The emblem buff started by CastBuff, or null; while it is set, no further cast is allowed.
    /// </summary>
    private CollectableBuff buff;

	/// <summary>
	/// Seconds left before another cast is allowed; Update counts it down to zero.
	/// </summary>
	private float cooldown;

	public Energy Mana
	{
		get
		{
			return mana;
		}
	}

	public Skill Skill
	{
		get
		{
			return Main.SkillManager.CurrentSkill;
		}
	}

    public SpellInfo SpellInfo
    {
        get { return this.spellInfo; }
    }

    public bool HasEnoughManaForSpell
    {
        get
        {
            // Over-time skills only need some mana left, while others need the full cost: with a
            // ManaCost of 0.3, a Proportion of 0.25 fails and 0.3 passes.
            if (this.Skill.DoesCostManaOverTime)
            {
                return !this.mana.IsEmpty;
            }
            else
            {
                return this.mana.Proportion >= this.Skill.ManaCost; 
            }
        }
    } 

	public bool CanCastSpell
	{
		get
		{
            // The checks run in order. A null spellInfo means the equipped skill id has no spell,
            // so nothing can be cast.
            if(Game.GameplayCam.IsInCutScene) return false;
            if(!Game.PlayerIsAlive) return false;
            if(spellInfo == null) return false;
			if (HasBuffSpellRunning) return false;
			if (HasCooldown) return false;
			return HasEnoughManaForSpell;
		}
	}

	public bool HasBuffSpellRunning
	{
		get
		{
			return buff != null;
		}
	}
	
	public float BuffSpellProgress
	{
		get
		{
			// Requires a running buff; when buff is null this throws NullReferenceException, so
			// check HasBuffSpellRunning first.
			return Mathf.Clamp(buff.CurLifeTime / buff.MaxLifeTime, 0f, 1f);
		}
	}

	private PlayerAttackingObject playerAttackingObject
	{
		get
		{
			return monoHolder.attackingObject as PlayerAttackingObject;
		}
	}

	private PlayerAttackable playerAttackable
	{
		get
		{
			return monoHolder.attackable as PlayerAttackable;
		}
	}

    public float CastTimeLength
	{
		get
		{
			return spellInfo.AnimationTime;
		}
	}

	public bool HasCooldown
	{
		get
		{
			return cooldown > 0f;
		}
	}

	public float CooldownProgress
	{
		get
		{
			// Rises from 0 right after a cast to 1 when a cast is ready again, e.g. a 2-second
			// cooldown with 0.5 left gives 0.75.
			return (Props.SPELL_GENERIC_COOLDOWN - cooldown) / Props.SPELL_GENERIC_COOLDOWN;
		}
	}

	private void Awake()
	{
		// Because Unity defers Start until a component is first enabled, Start and Update run only
		// once something enables this component.
		base.enabled = false;
	}

	private void Start()
	{
        this.monoHolder = base.GetComponent<MonoHolder>();
        this.buffableObject = base.GetComponent<BuffableObject>();
        // monoHolder must be set before GetSpellInfo runs, because every SpellInfo receives
        // monoHolder.animatedObject.
        this.mana.SetToFull();
        this.spellInfo = this.GetSpellInfo(this.Skill);
		Main.SkillManager.skillEquipped += SkillEquipped;
	}

	private void Update()
	{
		// The check is strictly greater, so a buff at exactly its max lifetime survives one more
		// frame.
		if (HasBuffSpellRunning && buff.CurLifeTime > buff.MaxLifeTime)
		{
			CancelCurrentBuffSpell();
		}
		if (cooldown > 0f)
		{
			cooldown -= Time.deltaTime;
			// Clamping makes HasCooldown false and leaves CooldownProgress at exactly 1.
			if (cooldown < 0f)
			{
				cooldown = 0f;
			}
		}
	}

    private void OnDestroy()
    {
        if (Main.SkillManager != null)
        {
            // Unsubscribing keeps the SkillManager event from calling into a destroyed component;
            // the null check covers a missing SkillManager.
            Main.SkillManager.skillEquipped -= SkillEquipped;
        }
    }

    private void SkillEquipped(Skill newSkill)
    {
        // Any buff from the previous skill is removed. The spell is then rebuilt from
        // Main.SkillManager.CurrentSkill rather than from the newSkill argument.
        if (HasBuffSpellRunning)
        {
            this.CancelCurrentBuffSpell();
        }
        this.spellInfo = this.GetSpellInfo(this.Skill);
    }

    public void Cast()
	{
        if (this.CanCastSpell)
        {
            // Mana and the cooldown are charged after the spell has run.
            this.spellInfo.spellExecution();
            ShowSpellFx(Skill);
            if (this.Skill.DoesCostManaOverTime)
            {
                // With MIN_BUFF_CAST_COST at 1 this equals the plain cost, e.g. a ManaCost of 0.4
                // removes 0.4 of the bar in either branch.
                this.mana.LosePortion(this.Skill.ManaCost * MIN_BUFF_CAST_COST);
            }
            else
            {
                this.mana.LosePortion(this.Skill.ManaCost);
            }
            this.cooldown = Props.SPELL_GENERIC_COOLDOWN;
        }
	}

	private void CancelCurrentBuffSpell()
	{
		// Removes every operating buff on the player, not only the one this spell started.
		buffableObject.RemoveAllOperatingBuffs();
		buff = null;
	}

	private SpellInfo GetSpellInfo(Skill skill)
	{
        string anim = "spell";
		// Branches that name a prefab fetch it through AssetLibrary and discard the result before
		// building the SpellInfo; ice_strike and vampire_strike fetch nothing. An unknown id
		// returns null.
		switch (skill.Id)
		{
		case "fire_effect":
			Game.AssetLibrary.Get(fireBuffPrefab, "Models/");
			return new SpellInfo(TriggerFireEffect, anim, monoHolder.animatedObject);
		case "fire_strike":
			Game.AssetLibrary.Get(fireWallPrefab, string.Empty);
			return new SpellInfo(TriggerFireWall, anim, monoHolder.animatedObject);
		case "fire_ultimate":
			Game.AssetLibrary.Get(fireInfernoPrefab, string.Empty);
			return new SpellInfo(TriggerFireInferno, anim, monoHolder.animatedObject);
		case "ice_effect":
			Game.AssetLibrary.Get(iceBuffPrefab, "Models/");
			return new SpellInfo(TriggerIceEffect, anim, monoHolder.animatedObject);
		case "ice_strike":
			return new SpellInfo(TriggerBurstingIce, anim, monoHolder.animatedObject);
		case "ice_ultimate":
			Game.AssetLibrary.Get(frostNovaPrefab, string.Empty);
			return new SpellInfo(TriggerFrostNova, anim, monoHolder.animatedObject);
		case "vampire_effect":
			Game.AssetLibrary.Get(vampireBuffPrefab, "Models/");
			return new SpellInfo(TriggerVampireEffect, anim, monoHolder.animatedObject);
		case "vampire_strike":
			return new SpellInfo(TriggerDeathStrike, anim, monoHolder.animatedObject);
		case "vampire_ultimate":
			Game.AssetLibrary.Get(vampireDeathBuffPrefab, "Models/");
			return new SpellInfo(TriggerExecution, anim, monoHolder.animatedObject);
		default:
			return null;
		}
	}

	private void ShowSpellFx(Skill skill)
	{
		// Categories other than fire, ice and vampire show no cast effect.
		switch (skill.Category)
		{
		case "fire":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellFire", base.transform.position, monoHolder.trans);
			break;
		case "ice":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellIce", base.transform.position, monoHolder.trans);
			break;
		case "vampire":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellVampire", base.transform.position, monoHolder.trans);
			break;
		}
	}

	private void TriggerFireEffect()
	{
		CastBuff(fireBuffPrefab);
	}

	private void CastBuff(string prefabPath)
	{
		GameObject item = Game.AssetLibrary.Get(prefabPath, "Models/");
		CollectableBuff[] componentsInChildren = item.GetComponentsInChildren<CollectableBuff>(true);
		// Takes the first CollectableBuff, inactive children included; the prefab must contain at
		// least one, or the indexing throws.
		CollectableBuff collectableBuff = componentsInChildren[0];
		collectableBuff.activateEffect(Game.UnitManager.Player.GetComponent<CollectingObject>());
		buff = collectableBuff;
		// The lifetime blends a fixed part with an upgrade-scaled part. With a duration of 10 and
		// an upgrade share of 0.5, level 1 of 2 gives 5 + 10 × 0.5 × 0.5 = 7.5. Level 0 gives 5
		// and the max level gives the full 10.
		buff.maxLifeTime = Props.SPELL_BUFF_DURATION * (1f - Props.SPELL_BUFF_DURATION_THROUGH_UPGRADES) + Props.SPELL_BUFF_DURATION * Props.SPELL_BUFF_DURATION_THROUGH_UPGRADES * (float)Skill.UpgradeLevel / (float)Skill.MaxUpgradeLevel;
	}

	private void TriggerFireWall()
    {
        float distFromPlayer = 20f;
        // Damage grows linearly with upgrades and doubles at the max level, e.g. a base of 10 at
        // level 2 of 4 gives 10 + 10/4 × 2 = 15.
        float dmg = Props.SKILL_FIRE_WALL_DAMAGE + Props.SKILL_FIRE_WALL_DAMAGE / (float)this.Skill.MaxUpgradeLevel * (float)this.Skill.UpgradeLevel;

        //fire 3+2x = {3,5,7}
        int wallCount = 3 + (this.Skill.RankInt * 2);

		Vector3 direction = monoHolder.movingObject.LookDirection;
		Vector3 targetPosition = base.transform.position + direction * distFromPlayer;
		// The pooled prefab must be a WallSpawnProjectile; otherwise the as-cast yields null and
		// the setup call throws.
		Projectile projectile = Game.AssetLibrary.GetPrefabFromPool(fireWallPrefab, monoHolder.trans.position, null) as Projectile;
		// The projectile itself carries zero damage; the walls get their damage through
		// setupObjects.
		DamageEntity damage = new DamageEntity(0f, 0f, 0f, 0f);
		(projectile as WallSpawnProjectile).setupObjects(wallCount, BuffType.FireWall, dmg);
		projectile.initTarget(monoHolder.attackingObject, null, targetPosition, damage, 0f, 10f);
		SoundManager.Instance.PlayClip(SoundEffectClip.EMBLEM_FIRE_FIREWALL, 0.8f);
	}

	private void TriggerFireInferno()
    {
        // Uses the same linear upgrade scaling as the fire wall: base damage at level 0 and twice
        // the base at the max level.
        float dmg = Props.SKILL_FIRE_INFERNO_DAMAGE + Props.SKILL_FIRE_INFERNO_DAMAGE / (float)this.Skill.MaxUpgradeLevel * (float)this.Skill.UpgradeLevel;

		Vector3 direction = monoHolder.movingObject.LookDirection;
		Vector3 targetPosition = base.transform.position + direction * 10f;
		// Spawned half a unit ahead of the player along the look direction and aimed 10 units out.
		Vector3 pos = monoHolder.trans.position + direction / 2f;
		Projectile projectile = Game.AssetLibrary.GetPrefabFromPool(fireInfernoPrefab, pos, null) as Projectile;
		DamageEntity damage = new DamageEntity(0f, 0f, 0f, 0f);
		(projectile as CircleSpawnProjectile).setupObjects(BuffType.FireWall, dmg, -1f);
		projectile.initTarget(monoHolder.attackingObject, null, targetPosition, damage, 0f, 6f);
		SoundManager.Instance.PlayClip(SoundEffectClip.EMBLEM_FIRE_INFERNO, 0.8f);
	}

	private void TriggerIceEffect()
	{
		CastBuff(iceBuffPrefab);
	}

	private void TriggerBurstingIce()
    {
        // Range scales with upgrades in the same way. Only enemies inside it that already carry a
        // Frost buff are killed, so the cast shatters frozen targets.
        float dist = Props.SKILL_ICE_STRIKE_RANGE + Props.SKILL_ICE_STRIKE_RANGE / (float)this.Skill.MaxUpgradeLevel * (float)this.Skill.UpgradeLevel;
        List<Enemy> enemies = Game.UnitManager.getAllEnemiesInArea(base.gameObject, dist);
		foreach (Enemy item in enemies)
		{
			BuffableObject component = item.GetComponent<BuffableObject>();
			if (component != null && component.HasBuffType(BuffType.Frost))
			{
				item.GetComponent<Attackable>().KillWithMagic();
				PlayAudioBreakingIce(item.transform.position);
			}
		}
	}

	public static void BurstingIce(StandingObject unit)
	{
		// The burst prefab appears where the unit stood, and die(true) runs before the unit's
		// object is destroyed.
		Vector3 position = unit.transform.position;
		UnityEngine.Object.Instantiate(Game.AssetLibrary.Get(burstingIcePrefab, "Models/"), position, Quaternion.identity);
		GameObject gameObject = unit.gameObject;
		unit.GetComponent<Attackable>().die(true);
		UnityEngine.Object.Destroy(gameObject);
	}

    private static void PlayAudioBreakingIce(Vector3 pos)
    {
        
        Game.AudioHandler.Play(SoundType.FrozenDeath, pos);
    }

	private void TriggerFrostNova()
    {
        // Freeze time uses the same scaling; ApplyLifeTime computes the matching Frost duration
        // for weapon hits.
        float dur = Props.SKILL_ICE_FREEZETIME + Props.SKILL_ICE_FREEZETIME / (float)this.Skill.MaxUpgradeLevel * (float)this.Skill.UpgradeLevel;

		Vector3 direction = monoHolder.movingObject.LookDirection;
		Vector3 targetPosition = base.transform.position + direction * 10f;
		Vector3 pos = monoHolder.trans.position + direction / 2f;
		Projectile projectile = Game.AssetLibrary.GetPrefabFromPool(frostNovaPrefab, pos, null) as Projectile;
		DamageEntity damage = new DamageEntity(0f, 0f, 0f, 0f);
		(projectile as CircleSpawnProjectile).setupObjects(BuffType.Frost, -1f, dur);
		projectile.initTarget(monoHolder.attackingObject, null, targetPosition, damage, 0f, 12f);
		SoundManager.Instance.PlayClip(SoundEffectClip.EMBLEM_ICE_FROSTNOVA, 0.8f);
	}

	private void TriggerVampireEffect()
	{
		CastBuff(vampireBuffPrefab);
	}

	private void TriggerDeathStrike()
    {
        float dist = 10f;
		// Kills every unit within 10 units that has a BuffableObject, except the player, whose own
		// BuffableObject is excluded.
		List<StandingObject> enemyUnitsInArea = Game.UnitManager.getAllUnitsInArea(base.gameObject, dist);
		foreach (StandingObject item in enemyUnitsInArea)
		{
			BuffableObject component = item.GetComponent<BuffableObject>();
			if (component != null && component != monoHolder.buffableObject)
			{
                component.GetComponent<Attackable>().KillWithMagic();
			}
		}
		SoundManager.Instance.PlayClip(SoundEffectClip.EMBLEM_VAMPIRE_EXECUTION, 0.8f);
		// The cast then costs half the player's maximum life as environment damage, e.g. 50 with a
		// MaxLife of 100.
		playerAttackable.HitWithEnvironmentDamage(playerAttackable.MaxLife * 0.5f);
	}

	private void TriggerExecution()
	{
		CastDeathBuff(vampireDeathBuffPrefab);
	}

	private void CastDeathBuff(string prefabPath)
	{
		GameObject item = Game.AssetLibrary.Get(prefabPath, "Models/");
		CollectableBuff[] componentsInChildren = item.GetComponentsInChildren<CollectableBuff>(true);
		CollectableBuff collectableBuff = componentsInChildren[0];
        collectableBuff.activateEffect(Game.UnitManager.Player.GetComponent<CollectingObject>());
        // This buff is not stored in buff, so it neither blocks casting nor gets cancelled in
        // Update, and float.MaxValue keeps it from running out by lifetime.
        collectableBuff.maxLifeTime = float.MaxValue;
	}

    /// <summary>
    /// Gives back the source buff lifetime and Aplly another skill-specific buff
    /// (based on the given lifetime)
    /// </summary>
	public static float ApplyLifeTime(BuffableObject buffableObject)
	{
        float fixedDuration = float.MaxValue;
		Skill skill;
		// Weapon source buffs are checked in the order fire, ice, vampire, and only the first
		// match is handled. The weapon buff itself gets float.MaxValue, which is also the return
		// value.
		if (buffableObject.HasSourceBuffType(BuffType.FireWeapon))
		{
            skill = Main.SkillManager.GetSkill("fire_effect");
            buffableObject.GetSourceBuff(BuffType.FireWeapon).maxLifeTime = fixedDuration;
		}
		else if (buffableObject.HasSourceBuffType(BuffType.IceWeapon1))
		{
			skill = Main.SkillManager.GetSkill("ice_effect");
            buffableObject.GetSourceBuff(BuffType.IceWeapon1).maxLifeTime = fixedDuration;

            // Set max frost time if ult is learned
            skill = Main.SkillManager.GetSkill("ice_ultimate");
			// Frost duration is the base freeze time, plus the ultimate's upgrade share when that
			// skill is learned, e.g. a base of 2 at level 3 of 3 gives 4. A Frost source buff must
			// exist alongside IceWeapon1.
			float duration = Props.SKILL_ICE_FREEZETIME;
			if (skill.Learned)
			{
                duration += Props.SKILL_ICE_FREEZETIME / (float)skill.MaxUpgradeLevel * (float)skill.UpgradeLevel;
                Debug.Log("CUR FREEZE TIME: " + duration);
			}
			buffableObject.GetSourceBuff(BuffType.Frost).maxLifeTime = duration;
		}
		else if (buffableObject.HasSourceBuffType(BuffType.VampireWeapon))
        {
            skill = Main.SkillManager.GetSkill("vampire_effect");
            buffableObject.GetSourceBuff(BuffType.VampireWeapon).maxLifeTime = fixedDuration;

            // Set max vampire infection time, if skill is learned
			skill = Main.SkillManager.GetSkill("vampire_ultimate");
            // Infection time grows by UpgradeProgress times the base once the vampire ultimate is
            // learned; a Vampire source buff must exist alongside VampireWeapon.
            float duration = Props.SKILL_VENOM_BITE_INFECT_TIME;
			if (skill.Learned)
            {
                duration += Props.SKILL_VENOM_BITE_INFECT_TIME * skill.UpgradeProgress;
			}
			buffableObject.GetSourceBuff(BuffType.Vampire).maxLifeTime = duration;
		}
        return fixedDuration;
	}

	/// <summary>
	/// Empty virtual hooks that subclasses can override.
	/// </summary>
	public virtual void ProcessStrike(MonoHolder target = null)
	{
	}

	public virtual void ProcessJumpAttack()
	{
	}

	public virtual void ProcessUltimate()
	{
	}
}
