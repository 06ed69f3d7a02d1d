using System;
using UnityEngine;

/// <summary>
/// A transition from one state to another. It opens when all its conditions hold (a bridge with no
/// condition of its own never opens by condition) or when its lifetime in the source state has run
/// out; it stays blocked for the blocking time after the source state was entered. Both times are
/// scaled by TimeMultiplier.
/// </summary>
public class StateBridge
{
	public delegate bool ConditionDelegate(StateBridge bridge);
	public delegate void TriggerDelegate(StateBridge bridge);

	/// <summary>
	/// Starts with one handler that is never consulted, because State treats a bridge with exactly
	/// one condition delegate as having none.
	/// </summary>
	public ConditionDelegate Conditions;
	public TriggerDelegate Triggers;

	private State from;
	private State target;
	private bool autoproof;
	private float blockingTime;
	private float lifeTime;
	private float activationTime;
	private float timeMultiplier = 1f;

	public StateBridge(State from, State to) : this(from, to, false, 0f, 0f)
	{
	}

	public StateBridge(State from, State to, bool autoproof) : this(from, to, autoproof, 0f, 0f)
	{
	}

	public StateBridge(State from, State to, bool autoproof, float blockingTime) : this(from, to, autoproof, blockingTime, 0f)
	{
	}

	public StateBridge(State from, State to, bool autoproof, float blockingTime, float lifeTime)
	{
		this.from = from;
		this.target = to;
		this.autoproof = autoproof;
		this.blockingTime = blockingTime;
		this.lifeTime = lifeTime;

		Conditions = new ConditionDelegate(DefaultCondition);
	}

	private bool DefaultCondition(StateBridge bridge)
	{
		return true;
	}

	public State From
	{
		get { return from; }
	}

	public State Target
	{
		get { return target; }
	}

	public bool Autoproof
	{
		get { return autoproof; }
	}

	public float TimeMultiplier
	{
		get { return timeMultiplier; }
		set { timeMultiplier = value; }
	}

	public Delegate[] ConditionDelegates
	{
		get { return Conditions.GetInvocationList(); }
	}

	/// <summary>
	/// Called when the source state is entered; the blocking time and lifetime count from here.
	/// </summary>
	public void Activate()
	{
		activationTime = Time.time;
	}

	private float ElapsedTime
	{
		get { return (Time.time - activationTime) * timeMultiplier; }
	}

	public bool IsBlocked()
	{
		return ElapsedTime < blockingTime;
	}

	public bool proofLifeTime()
	{
		return lifeTime > 0f && ElapsedTime >= lifeTime;
	}
}
