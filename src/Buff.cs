/*
 * Applies one timed or permanent stat effect to a buffable unit, copied from a source description.
 * Start applies untimed effects at once, spawns the visual, refreshes the health bars when an icon
 * is set and adds any transported source buff. Update counts the lifetime down and applies ticked
 * or continuous portions. processEffect routes each type to the matching component and adds to
 * valueUsed, so End can subtract that total when stats reset, tear down the visual and remove the
 * transported buff. checkTransport resolves the transported buff, so it needs to run before Start
 * adds it.
 */
using System;
using UnityEngine;

[Serializable]
public class Buff {
	private BuffableObject target;
	private MonoHolder targetMono;
	private string iconName = string.Empty;
	private BuffType type;
	private float maxLifeTime;
	private float curLifeTime;
	private float tickInterval;
	private int curTicks;
	private float value;
	private float valueUsed;
	private bool isPermanent;
	private BuffVisualisation buffProjection;
	private BuffVisualisation buffProjectionInstance;
	private UIAtlas iconAtlas;
	private bool resetStatsAfterEnd = true;
	private bool isTransporting;
	private SourceBuff transportBuff;
	private int transportIndex;
	private bool isContinuous;
	private bool useHitEffect;


	public Buff(BuffableObject target, SourceBuff source){
		this.target = target;
		
		this.type = source.type;
		this.value = source.value;
		this.resetStatsAfterEnd = source.resetStatsOnEnd;
		this.tickInterval = source.tickInterval;
		this.isTransporting = source.isTransportBuff;
		this.isContinuous = source.isContinuous;
		this.useHitEffect = source.useHitEffect;
		
		targetMono = target.GetComponent<MonoHolder> ();
		// An infinite lifetime marks the buff permanent: both counters are zeroed and Update never
		// lowers them, so IsEnded never becomes true on its own.
		if (source.maxLifeTime == float.PositiveInfinity){
			isPermanent = true;
			maxLifeTime = 0;
			curLifeTime = 0;
		}
		else {
			isPermanent = false;
			maxLifeTime = source.maxLifeTime;
			curLifeTime = source.maxLifeTime;
		}
		if (source.isTransportBuff){
			transportIndex = source.transportBuffIndex;
		}
	}
	/// <summary>
	/// Checks that the target has the component the type would change. A listed type whose
	/// component is missing, or any unlisted type such as FireDot, logs an error and returns false.
	/// </summary>
	public static bool CanGetBuff(BuffableObject target, BuffType type){
		MonoHolder mono = target.GetComponent<MonoHolder> ();
		if (type == BuffType.Damage && mono.attackingObject != null){
			return true;
		}
		if (type == BuffType.CurHealth && mono.attackable != null){
			return true;
		}
		if (type == BuffType.DamageReduction && mono.attackable != null){
			return true;
		}
		if (type == BuffType.Speed && mono.movingObject != null){
			return true;
		}
		if (type == BuffType.AttackSpeed && mono.attackingObject != null){
			return true;
		}
		Debug.LogError ("unknown Bufftype: " + type);
		return false;
	}

	public bool HasStarted {
		// True once any time has passed, since curLifeTime starts at maxLifeTime and only
		// decreases; permanent buffs stay false.
		get { return curLifeTime < maxLifeTime;}
	}

	public BuffType Type {
		get { return type;	}
	}
	
	public bool IsEnded {
		// A buff whose life reaches exactly zero is not ended yet and lasts one more update.
		get { return curLifeTime < 0f;	}
	}

	public float Value {
		get { return value;	}
	}
	public void SetValue(float value){
		this.value = value;
	}
	public void AddBuffProjection(BuffVisualisation buffProjection){
		this.buffProjection = buffProjection;
	}
	public UIAtlas IconAtlas {
		get { return iconAtlas; 	}
	}
	
	public string IconName {
		get { return iconName; 	}
	}
	
	public void AddStatusIcon(SpritePicker picker){
		if (picker != null){
			iconAtlas = picker.atlas;
			iconName = picker.spriteName;
		}
	}

	/// <summary>
	/// reset is true only from resetBuff, which skips spawning a second visual and re-adding the
	/// transported buff.
	/// </summary>
	public void Start(bool reset){
		//more immediate Buffs
		if (tickInterval == 0 && !isContinuous){
			// Buffs without ticks apply their whole value here, while ticked and continuous buffs
			// are applied in portions by Update.
			processEffect(value);
		}

		if (buffProjection != null && !reset){
			buffProjectionInstance = GameObject.Instantiate(buffProjection.gameObject).GetComponent<BuffVisualisation>();
			buffProjectionInstance.StartVisualisation(target.gameObject);
		}
		if (iconName != string.Empty){
			Game.IngameGui.playerHealthBar.buffChanged(target);
			Game.IngameGui.enemyHealthBar.buffChanged(target);
		}
		if (!reset && isTransporting){
			target.AddSourceBuff(transportBuff);
		}
	}

	public void End(bool reset){
		if (resetStatsAfterEnd) {
			// Subtracting the accumulated valueUsed undoes exactly what was applied, including the
			// partial ticks of a buff cut short.
			processEffect (-valueUsed);
		}

		Game.IngameGui.playerHealthBar.buffChanged(target);
		Game.IngameGui.enemyHealthBar.buffChanged(target);
		if (!reset && buffProjectionInstance != null){
			buffProjectionInstance.EndVisualisation();
		}
		if (!reset && isTransporting){
			target.RemoveSourceBuff(transportBuff);	
		}
	}

	public void Update(float elapsedTime){
		if (!isPermanent){
			curLifeTime -= elapsedTime;
			// Ticked buffs apply at most one tick per call: with tickInterval 1 and 2.5 s elapsed
			// the target count is 2, so a long frame catches up over later calls. Continuous buffs
			// tick on every call.
			if (tickInterval > 0 || isContinuous){
				float timeEllapsed = maxLifeTime - curLifeTime;
				int curTicksAtCurTimeElapsed = (int)(timeEllapsed/tickInterval);
				if (curTicks < curTicksAtCurTimeElapsed || isContinuous){
					curTicks += 1;
					tickBuff();
				}
			}
		}
	}

	//called every tick interval
	private void tickBuff(){
		float usingValue = 0;
		if (isContinuous) {
			// Continuous portion is value × deltaTime / maxLifeTime, e.g. 10 over 5 s at 0.02 s
			// frames gives 0.04 per frame; ticked gives 10 over 5 s with 1 s ticks as 2 per tick.
			usingValue = value/(maxLifeTime/Time.deltaTime);
		} else {
			usingValue = value/(maxLifeTime/tickInterval);
		}
		processEffect(usingValue);
	}

	private void processEffect(float usingValue){
		if (type == BuffType.Damage){
			targetMono.attackingObject.attackDamageMultiplier += usingValue;
			valueUsed += usingValue;
		}
		else if (type == BuffType.DamageReduction) {
			targetMono.attackable.damageReduction += usingValue;
			valueUsed += usingValue;
		}
		else if (type == BuffType.Speed){
			targetMono.movingObject.BaseSpeedMultiplier += usingValue;
			valueUsed += usingValue;
		}
		else if (type == BuffType.Frost){
		}
		else if (type == BuffType.AttackSpeed){
			targetMono.attackingObject.AttackSpeedMultiplier += usingValue;
			if (targetMono.movingObject){
				targetMono.movingObject.DashTimeMultiplier += usingValue;
			}
			valueUsed += usingValue;
		}
		else if (type == BuffType.CurHealth){
			// The value goes to applyDamage; a HitEffect is added on first use and reset on later
			// ones.
			targetMono.attackable.applyDamage(usingValue);
			valueUsed += usingValue;
			if (useHitEffect){
				HitEffect hitEffect = targetMono.GetComponent<HitEffect>();
				if (hitEffect == null){
					targetMono.gameObject.AddComponent<HitEffect>();
				}
				else {
					hitEffect.Reset();
				}
			}
		}
		else if (type == BuffType.FireDot || type == BuffType.FireWall){
			targetMono.attackable.applyDamage(usingValue);
			valueUsed += usingValue;
		}
		else if (type == BuffType.VampireWeapon2){
		}
		else if (type == BuffType.Vampire){
			targetMono.attackable.applyDamage(usingValue);
			// The slow is applied once, on the first positive portion, and undone by the inverse
			// multiplier when End passes the negative total.
			if (usingValue > 0 && valueUsed == 0){
				targetMono.movingObject.BaseSpeedMultiplier *= Props.SKILL_VENOM_BITE_SLOWNESS;
			} else if (usingValue < 0) {
				targetMono.movingObject.BaseSpeedMultiplier *= 1/Props.SKILL_VENOM_BITE_SLOWNESS;
			}
			valueUsed += usingValue;
		}
		else if (type == BuffType.FireWeapon){
		}
		else if (type == BuffType.IceWeapon1){
		}
		else if (type == BuffType.IceWeapon2){
		}
		else if (type == BuffType.VampireWeapon){
		}
		else if (type == BuffType.VampireDeath){
			// Plays the sound and clears the player's operating buffs only when the kill succeeds.
			if(targetMono.attackable.KillWithMagic()) {
				SoundManager.Instance.PlayClip(SoundEffectClip.EMBLEM_VAMPIRE_DEATHSTRIKE, 0.8f);
				Game.UnitManager.Player.GetComponent<BuffableObject>().RemoveAllOperatingBuffs();
			}
		}
		else {
			Debug.LogError ("unknown Buff effect " + type);
		}
	}

	/// <summary>
	/// Reverts the effect, clears the counters and restores full lifetime, then restarts without
	/// rebuilding the visual or transport link.
	/// </summary>
	public void resetBuff(){
		End (true);
		curTicks = 0;
		valueUsed = 0;
		curLifeTime = maxLifeTime;
		Start (true);
	}
	
	public void checkTransport(BuffableObject source){
		if (isTransporting){
			// transportBuff stays null until this runs for a transporting buff.
			transportBuff = source.sourceBuffs[transportIndex];
		}
	}
}
