/*
 * Runs a spike trap. When its child sensor detects an attackable, the trap waits a delay, raises
 * its spikes, damages every valid target in the sensor at that moment, and retracts after a set
 * time. A flag blocks retriggering until the cycle ends. The onlyPlayer setting limits both
 * triggering and damage to player attackables, and subclasses can switch off the sensor reaction
 * through doesReactOnTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using BraveDor.Model;
using UnityEngine;

public class SpikeTrap : MonoBehaviour
{
	public float damage=300;
	public float timeDelayedTrigger = 1f;
	public float shownDuration = 4f;
	public bool onlyPlayer;
	/// <summary>
	/// Set from the start of the coroutine until the spikes retract; Trigger ignores calls while it
	/// is set.
	/// </summary>
	bool isTriggered;
	Animation animationObject;
	AudioHandler	 audioHandler;
	SensorForAttackables sensor;

    protected virtual bool doesReactOnTrigger { get { return true; } }

	protected void Awake ()
	{
		animationObject = GetComponentInChildren<Animation> ();
		sensor = GetComponentInChildren<SensorForAttackables> ();
		if (sensor != null) {
			sensor.sensorEvent += Sensor_sensorEvent;
		}


		audioHandler = GetComponent<AudioHandler>();
	}

	void Sensor_sensorEvent (SensorEvent type, Attackable actor)
	{
		if (type == SensorEvent.ActorDetected) {
			if (IsValidTarget (actor)) {
				Trigger ();
			}
		}
	}

	protected void Trigger ()
	{

        if (doesReactOnTrigger && !isTriggered)
        {
            StartCoroutine(StartTrap());
        }
	}

	protected List<Attackable> GetAllTargets ()
	{
		List<Attackable> res = new List<Attackable> ();
		for (int i = 0; i < sensor.actors.Count; i++) {
			Attackable attackable = sensor.actors [i];
			if (IsValidTarget (attackable)) {
				res.Add (attackable);
			}
		}
		return res;
	}

	protected void ExecuteTrap ()
	{
		List<Attackable> attackables = GetAllTargets ();
		for (int i = 0; i < attackables.Count; i++) {
			Attackable attackable = attackables [i];
			MakeDamage (attackable);
		} 

	}

	protected void MakeDamage (Attackable target)
	{
		target.HitWithEnvironmentDamage (damage);
	}


	protected IEnumerator StartTrap ()
	{
		isTriggered=true;
        // The automatic subtype skips the warning sound and the delay, so its spikes rise in the
        // same frame.
        if (!(this is SpikeTrapAutomatic))
        {
            audioHandler.Play(SoundType.Enabled, true);
            yield return new WaitForSeconds(timeDelayedTrigger);
        }
		animationObject.Play ("Spikes_out");
		audioHandler.Play(SoundType.Attack, true);
		// Damage is applied once, when the spikes extend. Actors that enter while the spikes are
		// out are not hit, because a new trigger is ignored until isTriggered clears.
		ExecuteTrap ();		

		yield return new WaitForSeconds (shownDuration);
		animationObject.Play ("Spikes_in");
		audioHandler.Play(SoundType.Rewind, true);
		isTriggered=false;
	}

	protected bool SensorHasValidTargets ()
	{
		for (int i = 0; i < sensor.actors.Count; i++) {
			if (IsValidTarget (sensor.actors [i])) {
				return true;	
			}
		}
		return false;
	}

	protected bool IsValidTarget (Attackable attackable)
	{
		if (attackable == null) {
			return false ;		
		}
		if (onlyPlayer) {
			if (!(attackable is PlayerAttackable)) {
				return false ;
			}
		} 
		return true;
	}




}
