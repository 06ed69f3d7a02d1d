/*
 * Turns the player's active emblem weapon buff (fire, ice or vampire) into spell effects. Start
 * caches the MonoHolder and BuffableObject from the same GameObject, and the public Process and
 * ShowSpellFX methods read them, so they must not run before Start. For each effect, the code
 * checks the matching weapon buff, and for strikes and ultimates the matching skill being learned.
 * It then spawns pooled projectiles or effects, plays sounds and may flash the global light
 * through a coroutine. The static ApplyLifeTime sets buff durations from skill upgrade levels.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using InControl;

public class PlayerEmblemEffects : MonoBehaviour
{
	private const string fireBuffPrefab = "Gameitems/PowerUps/EmblemOfFire";
	/// <summary>
	/// Resources paths of the projectile prefabs that the strike and ultimate methods take from the
	/// asset pool.
	/// </summary>
	private const string fireWallPrefab = "Models/Gameitems/PowerUps/EmblemOfFireWall_Projectile";
	private const string fireInfernoPrefab = "Models/Gameitems/PowerUps/EmblemOfFireUltimate_Projectile";
	
	private const string iceBuffPrefab = "Gameitems/PowerUps/EmblemOfIce";
	private const string burstingIcePrefab = "Units/Enemys/BurstingUnit/BurstingUnit";
	private const string frostNovaPrefab = "Models/Gameitems/PowerUps/EmblemOfIceUltimate_Projectile";
	
	private const string vampireBuffPrefab = "Gameitems/PowerUps/EmblemOfVampire";
	private const string vampireDeathBuffPrefab = "Gameitems/PowerUps/EmblemOfVampireDeath";
	private const string vampireBreathPrefab = "Models/Gameitems/PowerUps/EmblemOfVampireBreath_Projectile";
	private const string vampireWallPrefab = "Models/Gameitems/PowerUps/EmblemOfVampireWall_Projectile";

	/// <summary>
	/// Per-element sound sources: strikes play SpellEffect, and ultimates play SpellUltimate.
	/// </summary>
	public AudioHandler fireAudioHandler;
	public AudioHandler iceAudioHandler;
	public AudioHandler vampireAudioHandler;
	
	/// <summary>
	/// Only changeLight and lightColor are read here; they decide whether and in which colour an
	/// ultimate flashes the global light.
	/// </summary>
	public WeaponBuffVisualisation fireVisualisation;
	public WeaponBuffVisualisation iceVisualisation;
	public WeaponBuffVisualisation vampireVisualisation;
	
	/// <summary>
	/// Filled in Start; null until then.
	/// </summary>
	private MonoHolder monoHolder;
	private BuffableObject buffableObject;
	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{	
		monoHolder = GetComponent<MonoHolder>();
		buffableObject = GetComponent<BuffableObject>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		//TESTING
		bool test = false;
		if(test)
		{
			InputDevice inputDevice = InputManager.ActiveDevice;
			if(inputDevice.DPadLeft.WasPressed || Input.GetKeyDown(KeyCode.F))
			{
				GameObject fire = (GameObject)Resources.Load("Models/Gameitems/PowerUps/EmblemOfFire");
				Instantiate(fire, Game.UnitManager.Player.transform.position, Quaternion.identity);
			}
			else if(inputDevice.DPadUp.WasPressed || Input.GetKeyDown(KeyCode.G))
			{
				GameObject ice = (GameObject)Resources.Load("Models/Gameitems/PowerUps/EmblemOfIce");
				Instantiate(ice, Game.UnitManager.Player.transform.position, Quaternion.identity);
			}
			else if(inputDevice.DPadRight.WasPressed || Input.GetKeyDown(KeyCode.H))
			{
				GameObject vampire = (GameObject)Resources.Load("Models/Gameitems/PowerUps/EmblemOfVampire");
				Instantiate(vampire, Game.UnitManager.Player.transform.position, Quaternion.identity);
			}
		}
		//testing end
	}

	/// <summary>
	/// Duration grows linearly with upgrade level: base + base / MaxUpgradeLevel * UpgradeLevel, so
	/// full upgrade doubles it. For example, base 10, max 5 and level 2 give 10 + 2 * 2 = 14. Only
	/// the first weapon buff found (fire, then ice, then vampire) is handled. With none, the base
	/// duration is returned and no buff is changed.
	/// </summary>
	public static float ApplyLifeTime(BuffableObject buffableObject) {
		float time = Props.SKILL_BASE_DURATION;
		
		Skill skill;
		if(buffableObject.HasSourceBuffType(BuffType.FireWeapon)) {
			skill = Main.SkillManager.GetSkill("fire_effect");
			time += (time / skill.MaxUpgradeLevel * skill.UpgradeLevel);
			// Writes the duration back into the source buff, and also returns it to the caller.
			buffableObject.GetSourceBuff(BuffType.FireWeapon).maxLifeTime = time;
		}
		else if(buffableObject.HasSourceBuffType(BuffType.IceWeapon1)) {
			skill = Main.SkillManager.GetSkill("ice_effect");
			time += (time / skill.MaxUpgradeLevel * skill.UpgradeLevel);
			buffableObject.GetSourceBuff(BuffType.IceWeapon1).maxLifeTime = time;
			// The ice weapon also sets the Frost buff's duration, which is extended only once
			// ice_ultimate is learned and otherwise stays at the base freeze time.
			skill = Main.SkillManager.GetSkill("ice_ultimate");
			float ftime = Props.SKILL_ICE_FREEZETIME;
			if(skill.Learned) {
				ftime += (Props.SKILL_ICE_FREEZETIME / skill.MaxUpgradeLevel * skill.UpgradeLevel);	
				Debug.Log("CUR FREEZE TIME: " + ftime);
			}
			buffableObject.GetSourceBuff(BuffType.Frost).maxLifeTime = ftime;
		}
		else if(buffableObject.HasSourceBuffType(BuffType.VampireWeapon)) {
			skill = Main.SkillManager.GetSkill("vampire_effect");
			time += (time / skill.MaxUpgradeLevel * skill.UpgradeLevel);
			buffableObject.GetSourceBuff(BuffType.VampireWeapon).maxLifeTime = time;
			// Same pattern for the Vampire infection buff, driven by vampire_ultimate.
			skill = Main.SkillManager.GetSkill("vampire_ultimate");
			float ftime = Props.SKILL_VAMPIRE_INFECT_TIME;
			if(skill.Learned) {
				ftime += (Props.SKILL_VAMPIRE_INFECT_TIME / skill.MaxUpgradeLevel * skill.UpgradeLevel);	
			}
			buffableObject.GetSourceBuff(BuffType.Vampire).maxLifeTime = ftime;
		}
		return time;
	}

	/// <summary>
	/// Spawns the element's spell effect parented to monoHolder.trans. Fire wins over ice, and ice
	/// over vampire, if several buffs are present.
	/// </summary>
	public void ShowSpellFX() {
		if(buffableObject.HasBuffType(BuffType.FireWeapon)) {
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellFire", transform.position, monoHolder.trans);
		}
		else if(buffableObject.HasBuffType(BuffType.IceWeapon1)) {
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellIce", transform.position, monoHolder.trans);
		}
		else if(buffableObject.HasBuffType(BuffType.VampireWeapon)) {
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellVampire", transform.position, monoHolder.trans);
		}
	}

	/// <summary>
	/// Chooses the effect by skill category instead of by active buff; an unmatched category spawns
	/// nothing.
	/// </summary>
	private void ShowSpellFx(Skill skill) {
		switch(skill.Category) {
		case "fire":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellFire", transform.position, monoHolder.trans);
			break;
		case "ice":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellIce", transform.position, monoHolder.trans);
			break;
		case "vampire":
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/SpellVampire", transform.position, monoHolder.trans);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// All three triggers are evaluated into locals first, so none is skipped by short-circuiting.
	/// Each checks its own buff and skill, and the result is true if any of them cast.
	/// </summary>
	public virtual bool ProcessStrike(Vector3 pos, MonoHolder target = null)
	{
		bool fireWallCast = TriggerFireWall();
		bool iceBurstCast = TriggerBurstingIce(pos);
		bool deathStrikeCast = TriggerDeathStrike(pos, target);
		return (fireWallCast || iceBurstCast || deathStrikeCast);
	}

	/// <summary>
	/// Jump attacks can only cause the ice burst.
	/// </summary>
	public virtual bool ProcessJumpAttack(Vector3 pos)
	{
		return TriggerBurstingIce(pos);
	}

	/// <summary>
	/// Uses the same fire, ice, vampire priority as ShowSpellFX, so only one ultimate fires per
	/// call.
	/// </summary>
	public virtual void ProcessUltimate()
	{
		if(buffableObject.HasBuffType(BuffType.FireWeapon)) {
			TriggerInferno();
		}
		else if(buffableObject.HasBuffType(BuffType.IceWeapon1)) {
			TriggerFrostNova();
		}
		else if(buffableObject.HasBuffType(BuffType.VampireWeapon)) {
			TriggerExecution();
		}
	}

	private bool TriggerFireWall() {
		Skill skill = Main.SkillManager.GetSkill("fire_strike");
		if(buffableObject.HasBuffType(BuffType.FireWeapon) && skill.Learned) {
			float distance = 20f;
			int fireAmount = 3 + (skill.RankInt * 2);
			Vector3 lookDirection = monoHolder.movingObject.LookDirection;
			// The target lies 20 units ahead of the transform, and the wall starts 2 units ahead,
			// so it travels along the look direction.
			Vector3 finalPos = monoHolder.transform.position + (lookDirection * distance);
			Vector3 startPos = monoHolder.trans.position + (lookDirection * 2f);
			// The pooled prefab must hold a LineSpawnProjectile, because the next lines cast to
			// it.
			Projectile fireWall = Game.AssetLibrary.GetPrefabFromPool(fireWallPrefab, startPos, null) as Projectile;
			// Steps count from level 1, so level 1 gives base lifetimes and max level doubles
			// them. For example, max 4 and level 4 give 3/3 steps, so the lifetime is twice the
			// base.
			float upgradeSteps = skill.UpgradeLevel - 1;
			float maxUpgradeSteps = skill.MaxUpgradeLevel - 1;
			((LineSpawnProjectile)fireWall).maxLifeTime = Props.SKILL_FIRE_WALL_LIFETIME + (Props.SKILL_FIRE_WALL_LIFETIME / maxUpgradeSteps * upgradeSteps);
			((LineSpawnProjectile)fireWall).spawnedLifeTime = Props.SKILL_FIRE_WALL_FIRE_LIFETIME + (Props.SKILL_FIRE_WALL_FIRE_LIFETIME / maxUpgradeSteps * upgradeSteps);
			// The projectile itself carries zero damage.
			DamageEntity dmg = new DamageEntity(0f,0f,0f,0f);
			fireWall.initTarget(monoHolder.attackingObject, null, finalPos, dmg, 0f, 10f);
			fireAudioHandler.Play(SoundType.SpellEffect, true);
			return true;
		}
		return false;
	}

	private void TriggerInferno() {
		Skill skill = Main.SkillManager.GetSkill("fire_ultimate");
		if(skill.Learned) {
			// Damage uses the same base + base / max * level scaling as ApplyLifeTime.
			float dmgFirewall = Props.SKILL_FIRE_INFERNO_DAMAGE + (Props.SKILL_FIRE_INFERNO_DAMAGE / skill.MaxUpgradeLevel * skill.UpgradeLevel);
			Vector3 lookDirection = monoHolder.movingObject.LookDirection;
			Vector3 finalPos = monoHolder.transform.position + (lookDirection * 10);
			Vector3 startPos = monoHolder.trans.position + (lookDirection / 2);
			Projectile infernoAtk = Game.AssetLibrary.GetPrefabFromPool(fireInfernoPrefab, startPos, null) as Projectile;
			DamageEntity dmg = new DamageEntity(0f,0f,0f,0f);
			((CircleSpawnProjectile)infernoAtk).setupObjects(BuffType.FireWall, dmgFirewall, -1f);
			infernoAtk.initTarget(monoHolder.attackingObject, null, finalPos, dmg, 0f, 6f);
			// The light flash is optional per element and runs as a coroutine, so this method
			// returns at once.
			if(fireVisualisation.changeLight) {
				StartCoroutine(AnimateGlobalLight(fireVisualisation.lightColor));	
			}
			fireAudioHandler.Play(SoundType.SpellUltimate, true);
		}
	}

	private bool TriggerBurstingIce(Vector3 strikePos) {
		Skill skill = Main.SkillManager.GetSkill("ice_strike");
		if(buffableObject.HasBuffType(BuffType.IceWeapon1) && skill.Learned) {
			bool killedFrozen = false;
			// Range scales with upgrade level, like the durations above.
			float range = Props.SKILL_ICE_STRIKE_RANGE + Props.SKILL_ICE_STRIKE_RANGE / skill.MaxUpgradeLevel * skill.UpgradeLevel;
			List<Enemy> enemies = Game.UnitManager.getAllEnemiesInArea(this.gameObject, range);
			foreach(Enemy enemie in enemies)
			{
				BuffableObject behaviour = enemie.GetComponent<BuffableObject>();
				if(behaviour != null && behaviour.HasBuffType(BuffType.Frost)) {
					foreach(Buff buff in behaviour.ActiveBuffs) {
						// Only enemies whose Frost buff has already started are killed; a pending
						// Frost does not count.
						if(buff.Type == BuffType.Frost && buff.HasStarted) {
							killedFrozen = true;
							enemie.GetComponent<Attackable>().KillWithMagic();
						}
					}
				}
			}
			// The frozen-death sound plays once at the strike point, however many enemies died.
			if(killedFrozen) {
				Game.AudioHandler.Play(SoundType.FrozenDeath, strikePos);
			}
			// The cloud and spell sound play, and true is returned, even when nothing was in
			// range.
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/IceCloud", strikePos, null);
			iceAudioHandler.Play(SoundType.SpellEffect, true);
			return true;
		}
		return false;
	}

	private void TriggerFrostNova() {
		Skill skill = Main.SkillManager.GetSkill("ice_ultimate");
		if(skill.Learned) {
			// Freeze time uses the same formula as the Frost duration in ApplyLifeTime.
			float freezeTime = Props.SKILL_ICE_FREEZETIME + (Props.SKILL_ICE_FREEZETIME / skill.MaxUpgradeLevel * skill.UpgradeLevel);
			Vector3 lookDirection = monoHolder.movingObject.LookDirection;
			Vector3 finalPos = monoHolder.transform.position + (lookDirection * 10);
			Vector3 startPos = monoHolder.trans.position + (lookDirection / 2);
			Projectile frostNova = Game.AssetLibrary.GetPrefabFromPool(frostNovaPrefab, startPos, null) as Projectile;
			DamageEntity dmg = new DamageEntity(0f,0f,0f,0f);
			((CircleSpawnProjectile)frostNova).setupObjects(BuffType.Frost, -1, freezeTime);
			frostNova.initTarget(monoHolder.attackingObject, null, finalPos, dmg, 0f, 12f);
			if(iceVisualisation.changeLight) {
				StartCoroutine(AnimateGlobalLight(iceVisualisation.lightColor));	
			}
			iceAudioHandler.Play(SoundType.SpellUltimate, true);
		}
	}

	private bool TriggerDeathStrike(Vector3 strikePos, MonoHolder target) {
		Skill skill = Main.SkillManager.GetSkill("vampire_strike");
		if(buffableObject.HasBuffType(BuffType.VampireWeapon) && skill.Learned) {
			float distance = 20f;
			// Each rank above 1 adds two breaths to the base count; for example, rank 3 adds 4.
			int brethCount = (int)Props.SKILL_VAMPIRE_BREATH_COUNT + ((skill.RankInt - 1) * 2);
			Vector3 lookDirection = monoHolder.movingObject.LookDirection;
			Vector3 finalPos = monoHolder.transform.position + (lookDirection * distance);
			Vector3 startPos = monoHolder.trans.position + (lookDirection);
			// The pooled prefab must hold a MultiSpawnProjectile. Its second setup value starts at
			// 0.7 and grows by 0.5 per rank above 1, so rank 3 gives 1.7.
			Projectile deathBreath = Game.AssetLibrary.GetPrefabFromPool(vampireBreathPrefab, startPos, null) as Projectile;
			DamageEntity dmg = new DamageEntity(0f,0f,0f,0f);
			((MultiSpawnProjectile)deathBreath).setupObjects(brethCount, .7f + ((skill.RankInt - 1) * .5f));
			deathBreath.initTarget(monoHolder.attackingObject, null, finalPos, dmg, 0f, 10f);
			vampireAudioHandler.Play(SoundType.SpellEffect, true);
			return true;
		}
		return false;
	}

	private void TriggerExecution() {
		Skill skill = Main.SkillManager.GetSkill("vampire_ultimate");
		if(skill.Learned) {
			// There is no base term here: range goes from zero at level 0 to the full constant at
			// max level. For example, max 5 and level 2 give 40% of it.
			float range = Props.SKILL_VAMPIRE_EXECUTIONRANGE / skill.MaxUpgradeLevel * skill.UpgradeLevel;
			bool killedSome = false;
			// All units in range are checked, not only enemies; any unit with the Vampire buff is
			// killed.
			List<StandingObject> units = Game.UnitManager.getAllUnitsInArea(this.gameObject, range);
			foreach(StandingObject unit in units)
			{
				BuffableObject behaviour = unit.GetComponent<BuffableObject>();
				if(behaviour != null && behaviour.HasBuffType(BuffType.Vampire)) {
					Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/ExecutionDeathFX", behaviour.transform.position, null);
					behaviour.GetComponent<Attackable>().KillWithMagic();
					killedSome = true;
				}
			}
			// The execution effect and ultimate sound play even when nobody was killed; the Hit
			// sound is added only if someone was.
			Game.AssetLibrary.GetPrefabFromPool("Effects/Attacks/ExecutionFX", monoHolder.trans.position, monoHolder.trans);
			if(vampireVisualisation.changeLight) {
				StartCoroutine(AnimateGlobalLight(vampireVisualisation.lightColor));
			}
			vampireAudioHandler.Play(SoundType.SpellUltimate, true);
			if(killedSome) {
				vampireAudioHandler.Play(SoundType.Hit, true);
			}
		}
	}

	/// <summary>
	/// Tweens the global light to the given colour, waits the same 0.2 seconds and then restores
	/// the default. Overlapping ultimates run separate coroutines, and each one restores the
	/// default on its own.
	/// </summary>
	private IEnumerator AnimateGlobalLight(Color color) {
		Game.LightManager.GlobalLight.TweenLight(color, 2, .2f);
		yield return new WaitForSeconds(.2f);
		Game.LightManager.GlobalLight.SetDefault(2);
	}
}
