/*
 * Emblem pickup that maps its popup name to three skills (effect, strike, ultimate) from the skill
 * manager and tracks how long it has been active. ShouldBePickedUp is false when storeInInventory
 * is set, so stored emblems wait in a slot until activateEffect runs. activateEffect sets the
 * lifetime through PlayerEmblemEffects, marks the buff active and records the real-time start that
 * CurLifeTime measures from. Discover unlocks all three skills the first time the effect skill is
 * found undiscovered.
 */
using UnityEngine;

public class CollectableBuff : Collectable {
	public SoundEffectClip soundEffect;
	public SoundEffectClip soundEffectUltimate;
	public float maxLifeTime;

	private bool activated = false;
	private float activatedTime;
	private Skill skill;
	private Skill skillStrike;
	private Skill skillUltimate;

	protected override void Init() {
		base.Init();
		// An unknown name leaves all three skills null, so Discover returns false and LearnedUlti
		// is false.
		switch(xmlPopupName) {
		case "emblemFire":
			skill = Main.SkillManager.GetSkill("fire_effect");
			skillStrike = Main.SkillManager.GetSkill("fire_strike");
			skillUltimate = Main.SkillManager.GetSkill("fire_ultimate");
			break;
		case "emblemIce":
			skill = Main.SkillManager.GetSkill("ice_effect");
			skillStrike = Main.SkillManager.GetSkill("ice_strike");
			skillUltimate = Main.SkillManager.GetSkill("ice_ultimate");
			break;
		case "emblemVampire":
			skill = Main.SkillManager.GetSkill("vampire_effect");
			skillStrike = Main.SkillManager.GetSkill("vampire_strike");
			skillUltimate = Main.SkillManager.GetSkill("vampire_ultimate");
			break;
		default:
			Debug.Log ("No Skill found for " + xmlPopupName);
			break;
		}
	}

	public override bool ShouldBePickedUp(CollectingObject collectingObject) {
		return !storeInInventory;
	}

	public override void activateEffect(CollectingObject trigger) {
		base.activateEffect(trigger);
		BuffableObject bo = trigger.GetComponent<BuffableObject>();
		if (bo) {
			// Only when the trigger has a BuffableObject is maxLifeTime overwritten, from this
			// object's own BuffableObject, replacing the inspector value.
			maxLifeTime = PlayerEmblemEffects.ApplyLifeTime(GetComponent<BuffableObject>());
			GetComponent<BuffableObject>().CheckSourceBuffByUse(bo);
		}
		
		activated = true;
		// The real-time clock is used, so CurLifeTime counts real seconds rather than scaled game
		// time.
		activatedTime = CustomTime.RealtimeSinceStartup;
		AudioHandler audio = GetComponent<AudioHandler>();
		if (audio != null) {
			audio.Play(SoundType.Spell);
		}
		else {
			// With no AudioHandler, the inspector clip plays at volume 0.8 instead.
			SoundManager.Instance.PlayClip(soundEffect, 0.8f);
		}
	}

	public void activateUltimate()
	{
		SoundManager.Instance.PlayClip(soundEffectUltimate, 0.8f);
	}

	public override bool Discover() {
		bool wasUndiscovered = false;
		// Only the effect skill's flag decides the result. Strike and ultimate are discovered with
		// false, and the method returns true just once, which CollectingObject uses to show the
		// notification.
		if (skill != null && !skill.Discovered ) {
			skill.Discover();
			if (skillStrike!=null) {
				skillStrike.Discover(false);
			}
			if (skillUltimate!=null) {
				skillUltimate.Discover(false);
			}
			wasUndiscovered = true;
		}
		return wasUndiscovered;
	}
	
	public override void ShowDiscoverNotification() 
	{
		Main.XPath.Reset();
		// This reads skill.Name, so it depends on Discover having found a skill; CollectingObject
		// calls it only after Discover returned true.
		Game.IngameGui.notificationManager.ShowMessage(skill.Name, Main.XPath.GetLang( "ingameGui/notifications/emblemDiscovered") );
	}

	public bool LearnedUlti { get { return (skillUltimate == null) ? false : skillUltimate.Learned; } }
	public Skill Effect { get { return skill; } }
	public Skill Strike { get { return skillStrike; } }
	public Skill Ultimate { get { return skillUltimate; } }
	public bool IsActive { get { return activated; } }
	public float MaxLifeTime { get { return maxLifeTime; } }
	/// <summary>
	/// Zero before activation, then the seconds elapsed since activateEffect.
	/// </summary>
	public float CurLifeTime { get { return activated ? CustomTime.RealtimeSinceStartup-activatedTime : 0;} }

}
