/*
 * Runs a state machine for a unit with idle, hit and dead states and no attack. Idle or hit moves
 * to dead once health is gone and the unit is not yet marked dead. Idle moves to hit while IsHit
 * holds, and hit returns to idle when it clears. Every state change writes the new state's name
 * back into CurrentAction by parsing it as an ActionState, so state names must match enum members.
 */
using UnityEngine;

public class ThornsBehaviour : UnitBehaviour {


	protected State idle;
	protected State dead;
	protected State hit;

	public override void AwakeUnit ()
	{
		base.AwakeUnit ();

		idle = new State (ActionState.Idle.ToString ());
		dead = new State (ActionState.Dead.ToString ());
		hit = new State (ActionState.Hit.ToString ());
		
		idle.OnEnter += enterIdle;
		dead.OnEnter += enterDeath;

		StateBridge bridge = new StateBridge (idle, dead, false);
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge (bridge);

		bridge = new StateBridge (hit, dead, false);
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge (bridge);

		bridge = new StateBridge (idle, hit, false);
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge (bridge);

		bridge = new StateBridge (hit, idle, false);
		bridge.Conditions += ConditionForIdleFromHit;
		stateMachine.AddBridge (bridge);
	}

	public override void StartUnit ()
	{
		base.StartUnit ();
		stateMachine.SetStartState (idle);
	}

	public override void UpdateUnit ()
	{
		base.UpdateUnit ();

	}

	protected override void onStateChangeHandler (State oldState)
	{
		monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name);
	}


	protected bool ConditionForIdle (StateBridge bridge)
	{
		return true;
	}

	#region checkers
	#region Checkers
	protected bool ConditionForDeath (StateBridge bridge)	
	{
		// Requires IsDead to be false, so only a unit not yet marked dead can enter the dead
		// state.
		return !monoHolder.attackable.HasHealth && !monoHolder.attackable.IsDead;
	}

	protected bool ConditionForHit (StateBridge bridge)
	{
		return (monoHolder.attackable.IsHit);
	}

	protected bool ConditionForIdleFromHit (StateBridge bridge)
	{
		return !monoHolder.attackable.IsHit;
	}
	#endregion
	#endregion


	#region Enter
	protected virtual void enterIdle ()
	{
		monoHolder.animatedObject.CrossFade ("stand", 0.15f);
	}

	protected virtual void enterDeath ()
	{
		monoHolder.animatedObject.Play ("death");
		monoHolder.attackable.die (true);
		// Ticks the animation right after Play, so the death clip is applied before the Thorns
		// component handles the death.
		monoHolder.animatedObject.UpdateUnit ();
		GetComponent<Thorns> ().HandleDeath ();
	}
	#endregion


}
