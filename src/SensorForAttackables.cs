using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a list of living Attackables inside this trigger and reports when one enters or leaves.
/// </summary>
public class SensorForAttackables : MonoBehaviour
{
	protected Transform trans;
	public List<Attackable> actors = new List<Attackable>();// look through to  see, which actors are in my sensor range

	public bool hasActorsDetected
	{
		get { return actors.Count > 0; }
	}

	public delegate void SensorEventDelegate (SensorEvent type, Attackable actor);

	public event SensorEventDelegate sensorEvent;

	private void Awake()
	{
		trans = transform;
	}


	/// <summary>
	/// Dead actors are ignored, and Contains keeps an actor that enters twice from being listed and
	/// subscribed twice.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Attackable actor = other.GetComponent<Attackable>();

		// actor hasn't been added to the list yet && the actor is alive!
		if (actor != null
			&& !actors.Contains(actor)
			&& actor.IsAlive)
		{
			Add(actor);

			if (sensorEvent != null)
			{
				sensorEvent(SensorEvent.ActorDetected, actor);
			}
		}
	}

	/// <summary>
	/// A dying actor leaves the list like one leaving the trigger, so the list never holds dead
	/// actors.
	/// </summary>
	private void Actor_OnDeath(Attackable actor)
	{
		if (actors.Contains(actor))
		{
			Remove(actor);
		}
		else // sollte nicht passieren!
		{
			// Unsubscribes anyway so an actor that is not listed does not keep calling back.
			actor.OnDeath -= Actor_OnDeath;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Attackable actor = other.GetComponent<Attackable>();

		Remove(actor);
	}

	/// <summary>
	/// Every listed actor is subscribed to OnDeath exactly once; Remove undoes both together.
	/// </summary>
	private void Add(Attackable actor)
	{
		actors.Add(actor);
		actor.OnDeath += Actor_OnDeath;
	}

	private void Remove(Attackable actor)
	{
		// an actor that has been destroyed already compares equal to null
		if (actor != null && actors.Contains(actor))
		{
			actors.Remove(actor);
			actor.OnDeath -= Actor_OnDeath;

			if (sensorEvent != null)
			{
				sensorEvent(SensorEvent.ActorLeft, actor);
			}
		}
	}
}
