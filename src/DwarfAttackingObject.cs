/*
 * Resolves the dwarf player's melee combo steps and throw attack. processMeleeAttack branches on
 * CurComboState. Single-target steps pick a new target and hit it, while area steps gather every
 * attackable around a point and hit each one. Every hit goes through attackTarget, which scales
 * the damage by the rage multiplier and updates the life bar, experience, statistics, buffs and
 * combo counter. processThrowAttack launches the throw weapon at an attackable in a forward cone,
 * or at a point straight ahead.
 */
using UnityEngine;
using System.Collections.Generic;


public class DwarfAttackingObject : PlayerAttackingObject
{
	private const float roundHitRange = 2.6f;

	private const float dashSplashRange = 1.8f;
	private const float hammerDistance = 1.5f;
	private const float combo1Knockback = 10f;
	private const float enemyKnockBack = 15f;

    private const float throwRange = 8f;
    private const float throwHitInDegrees = 60f;
    private const float throwDamage = 1f;
    private const float throwHeight = 2f;
    private const float throwSpeed = 6f;

    /// <summary>
    /// These values multiply TotalAttackDamage, so the three basic steps deal 1.0, 1.1 and 1.2
    /// times the base damage before the rage bonus.
    /// </summary>
    private const float combo1Step1Damage = 1f;
    private const float combo1Step2Damage = 1.1f;
    private const float combo1Step3Damage = 1.2f;

	private const float comboGroundSmashDamage = 1.7f;
	private const float comboUppercutDamage = 1.5f;
	private const float comboCircleAttackDamage = 1.5f;
	private const float comboJumpAttackDamage= 1.7f;

	public override void StartUnit () {
		base.StartUnit ();
	}

	protected override void processMeleeAttack()
	{


		if (CurComboState == comboBasic1)
		{
			searchNewTarget();

			if (HasTarget())
			{
				
				// In steps 1 and 2 the camera shakes only when a target was found; step 3 shakes
				// at NORMAL even when nothing was hit.
				Game.CameraShaker.Shake (CameraShaker.Intensity.LOW);
				
                attackTarget(target, combo1Step1Damage);
				pushBack(target.attackable, combo1Knockback);
				if (OnAttack != null)
				{
					OnAttack ();
				}

                GetComponent<PlayerBloodEffects>().BasicFX(target.attackable);
            }
		}
		else if (CurComboState == comboBasic2)
		{
			searchNewTarget();

			if (HasTarget())
			{
				Game.CameraShaker.Shake (CameraShaker.Intensity.LOW);
				attackTarget(target, combo1Step2Damage);
				pushBack(target.attackable, combo1Knockback);
				if (OnAttack != null)
				{
					OnAttack ();
				}

                GetComponent<PlayerBloodEffects>().BasicFX(target.attackable);
            }
		}
		else if (CurComboState == comboBasic3)
		{
			searchNewTarget();

			if (HasTarget())
			{
				attackTarget(target, combo1Step3Damage);
				pushBack(target.attackable, combo1Knockback);
				if (OnAttack != null)
				{
					OnAttack ();
				}

                GetComponent<PlayerBloodEffects>().SplashFX(target.attackable);
            }

			Game.CameraShaker.Shake (CameraShaker.Intensity.NORMAL);
		}
		else if (CurComboState == comboGroundSmash)
		{
			// The centre is 1.5 ahead with a radius of 1.8, so the smash covers from 0.3 behind
			// the dwarf to 3.3 in front; snapPos lifts the effect point by 0.5.
			Vector3 attackCenter = monoHolder.trans.position + monoHolder.interactiveObject.Model.transform.forward * hammerDistance;

			
			List<Attackable> hitTargets = Game.UnitManager.getAllAttackablesInArea(gameObject, dashSplashRange, attackCenter);

			Vector3 snapPos = new Vector3(attackCenter.x, attackCenter.y + 0.5f, attackCenter.z);
			
			// This sets the target field that ProcessStrike receives below; damage itself comes
			// only from the area list.
			searchNewTarget();
			if (hitTargets.Count> 0)
			{
				foreach (Attackable target in hitTargets)
				{
					attackTarget(target.GetComponent<MonoHolder>(), comboGroundSmashDamage);
                    GetComponent<PlayerBloodEffects>().SplashFX(target);
                }
				if (OnHeavyAttack != null)
				{
					OnHeavyAttack ();
				}

			}

            if (OnStrike != null)
            {
                OnStrike();
            }

            // The default ground-slam effect plays only when ProcessStrike returns false.
            if (!playerSkills.ProcessStrike(snapPos, target))
            {
                AssetLibrary.FXGroundSlam(snapPos);
            }


           	Game.CameraShaker.Shake (CameraShaker.Intensity.HEAVY);
		}
		else if (CurComboState == comboCircleAttack)
		{
			// No centre is passed, so this 2.6 radius circle is gathered around the dwarf itself.
			List<Attackable> hitTargets = Game.UnitManager.getAllAttackablesInArea(gameObject, roundHitRange);
			foreach (Attackable target in hitTargets)
			{
				attackTarget(target.GetComponent<MonoHolder>(), comboCircleAttackDamage);
                GetComponent<PlayerBloodEffects>().BasicFX(target);

                pushBack(target, enemyKnockBack);
			}

			if (hitTargets.Count > 0 && OnCircleAttack != null)
				OnCircleAttack ();

			// Two or more hits give a NORMAL shake, exactly one gives LOW, and none gives no
			// shake.
			if (hitTargets.Count > 1)
			{
				Game.CameraShaker.Shake (CameraShaker.Intensity.NORMAL);
			}
			else if (hitTargets.Count > 0)
			{
				Game.CameraShaker.Shake (CameraShaker.Intensity.LOW);
			}
		}
		else if (CurComboState == comboUppercut || CurComboState == comboUppercut2)
		{
			searchNewTarget();

			if (HasTarget())
			{

				Game.CameraShaker.Shake (CameraShaker.Intensity.NORMAL);
				attackTarget(target, comboUppercutDamage);
				
				// Any target is pushed up, but knockback, the uppercut event and blood effects
				// need an enemy component.
				target.attackable.PushUp ();

				if (target.enemy != null)
				{
					pushBack(target.attackable, enemyKnockBack);
					if (OnUppercut != null)
					{
						OnUppercut ();
					}

                    GetComponent<PlayerBloodEffects>().BasicFX(target.attackable);
                }
				
			}
		}
		else if (CurComboState == combo4Step2 || CurComboState == combo4Step3)
		{
		}
		else if (CurComboState == comboJumpAttack)
		{
			Game.CameraShaker.Shake (CameraShaker.Intensity.HEAVY);

			

			// The geometry matches the ground smash, but here the slam effect and impact sound
			// always play, even with no hits.
			Vector3 attackCenter = monoHolder.trans.position + monoHolder.interactiveObject.Model.transform.forward * hammerDistance;
			Vector3 snapPos = new Vector3(attackCenter.x, attackCenter.y + 0.5f, attackCenter.z);

			List<Attackable> hitTargets = Game.UnitManager.getAllAttackablesInArea(gameObject, dashSplashRange, attackCenter);
			foreach (Attackable target in hitTargets)
			{
				attackTarget(target.GetComponent<MonoHolder>(), comboJumpAttackDamage);


                GetComponent<PlayerBloodEffects>().SplashFX(target);

            }
			if (hitTargets.Count > 0 && OnJumpAttack != null)
				OnJumpAttack ();
			
			AssetLibrary.FXGroundSlam( snapPos);
			
			SoundManager.Instance.PlayClip (SoundEffectClip.PLAYER_IMPACT_GROUNDHIT, 0.8f);
			
		}
		else if (CurComboState == cast)
		{
		
		}
		else
		{
			// Unknown states are logged but still fall through to the attack and action events
			// below.
			Debug.LogError ("unknown Combostate: " + CurComboState.Name);
		}


		// Only cast is left out of OnMadeSomeAttack; OnMadeSomeAction follows for every state,
		// including the empty branches.
		if (CurComboState != cast) 
		{
			OnMadeSomeAttack (); 
		}

		OnMadeSomeAction(); 

	}


	/// <summary>
	/// Scales the step multiplier by the rage multiplier; for example, 1.2 with a rage of 1.5 deals
	/// 1.8 times TotalAttackDamage. The method then applies the hit, records statistics and feeds
	/// the combo counter.
	/// </summary>
	public void attackTarget(MonoHolder target, float multiplier)
	{
        // soul of fury skill bonus
        float bonus = comboCounter.GetRageMultiplier();
        multiplier *= bonus;

		DamageEntity damageEntity = new DamageEntity(TotalAttackDamage * multiplier, lifeSteal, critChance, critDamage);
		DamageReport damageReport = DamageCalculator.calculateDamage(this, target.attackable, damageEntity);
		Game.IngameGui.showDamageReportTexts(this, target.attackable, damageReport);

        target.attackable.hit(this, damageReport, false);
        

        // The life bar updates for units that have an enemy component or MaxLife above 1, unless
        // they are invincible.
        if (target.enemy != null || target.attackable.MaxLife > 1f) // only for enemies
        {
            if (!target.attackable.invincible) // do not show for boss only
            {
                Game.LifebarManager.HitTarget(target.attackable);
            }
        }
		
        if (target.attackable != null && damageReport.targetDied)
        {
            // increase exp
            if (target.enemy != null && target.GetComponent<SpawnedEnemyBehaviour>() == null)
            {
                Main.CharacterStatsManager.Level.Add(target.enemy.ExperiencePoints);
                Game.Statistic.killedEnemys++;
            }
            
        }

        Game.Statistic.damageOutput += damageReport.totalDamage;
        // Reflected damage from this hit is counted as damage taken.
        Game.Statistic.damageInput += damageReport.damageReflected;

        checkBuffsByMeleeAttack(target);
        // Only attackables flagged useInComboCounter extend the combo.
        if (target.attackable.useInComboCounter)
        {
            comboCounter.IncreaseCombo();
        }
	}

    protected override void processThrowAttack()
    {
       
        // Looks for an attackable within 8 units and inside a 60 degree section around the model's
        // local Y rotation.
        Attackable attackable = Game.UnitManager.GetAttackableInDirectionSection(gameObject, monoHolder.interactiveObject.Model.localEulerAngles.y, throwRange, throwHitInDegrees);
        DamageEntity damageEntity = new DamageEntity(TotalAttackDamage * throwDamage, lifeSteal, critChance, critDamage);
        
        Vector3 targetPos;

        targetPos = new Vector3();
        if (attackable != null)
        {
            targetPos = attackable.transform.position;
        }
        else
        {
            // With no attackable found, the throw aims 8 units along LookDirection, so it always
            // has a destination.
            targetPos = monoHolder.transform.position + monoHolder.movingObject.LookDirection * throwRange;
            
        }

        // The weapon is placed at the dwarf after ThrowToTarget and before initTarget gives it the
        // 1x damage entity and its arc.
        collectable.ThrowWeapon.ThrowToTarget();
        collectable.ThrowWeapon.transform.position = monoHolder.trans.position;
        collectable.ThrowWeapon.GetComponent<Projectile>().initTarget(this, attackable, targetPos, damageEntity, throwHeight, throwSpeed);
    }
}
