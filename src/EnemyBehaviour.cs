/*
 * Builds each enemy's state machine from states named after ActionState members. It wires enter
 * and leave handlers to those states and adds bridges whose condition methods decide when a
 * transition may happen. UpdateUnit refreshes distanceToTarget before the base update, so the
 * conditions read the current gap to the target. Every state change is mirrored into
 * interactiveObject.CurrentAction by parsing the new state's name. Subclasses change the behaviour
 * by overriding the handlers and by adding or removing bridges after base.AwakeUnit. The start
 * state is sleep unless startWithIdleInsteadOfSleep is set.
 */
using System;
using UnityEngine;


public class EnemyBehaviour : UnitBehaviour
{
	/// <summary>
	/// Cooldown in seconds applied when a running non-boss unit closes to within minRange of its
	/// target.
	/// </summary>
	private const float COOLDOWN_WHEN_REACHING_TARGET = 0.1f;

	protected State sleep;
	protected State idle;
	protected State dead;
	protected State cooldown;
	protected State attack;
	protected State hit;
	protected State run; // should handle both Run & Wander
	protected State panic;
	protected State freeze;
	
	protected PanicalObject panicalObj;
	protected FleeingObject fleeingObj;
	/// <summary>
	/// Set only by the freeze-to-dead bridge trigger and read by enterDeath to pick the ice burst.
	/// </summary>
	protected bool hasDiedFrozen = false;
	
	/// <summary>
	/// Hidden from the inspector and read once in StartUnit to choose the start state.
	/// </summary>
	[HideInInspector]
	public bool startWithIdleInsteadOfSleep;

	
	public float maxDetectRange = 20f;

	/// <summary>
	/// Gap between the two units' edges rather than their centres. It keeps its last value while
	/// there is no target.
	/// </summary>
	private float distanceToTarget;
	
	public override void AwakeUnit ()
	{
		base.AwakeUnit ();
		
		// perhaps an overkill to check for both, but
		// realistically if one of these two are present,
		// we don't want higher chance of running away then
		// it might just confuse the designers...
		panicalObj = GetComponent<PanicalObject>();
		fleeingObj = GetComponent<FleeingObject>();


		// States are named with ActionState.ToString, so onStateChangeHandler can parse each name
		// back into the enum.
		sleep	= new State( ActionState.Sleep.ToString() );
		idle	= new State( ActionState.Idle.ToString() );
		dead	= new State( ActionState.Dead.ToString() );
		cooldown= new State( ActionState.AttackCooldown.ToString() );
		attack	= new State( ActionState.Attack.ToString() );
		hit		= new State( ActionState.Hit.ToString() );
		run		= new State( ActionState.Run.ToString() );
		panic	= new State( ActionState.Panic.ToString() );
		freeze  = new State( ActionState.Freeze.ToString() );

		sleep.OnEnter += enterSleep;
		sleep.OnLeave += leaveSleep;

		idle.OnEnter += enterIdle;

		dead.OnEnter += enterDeath;

		attack.OnEnter += enterAttack;
		attack.OnLeave += leaveAttack;

		hit.OnEnter += enterHit;
		hit.OnLeave += leaveHit;

		run.OnEnter += enterRun;
		run.OnLeave += leaveRun;

		// Panic reuses the run handlers, so a panicking unit accelerates and plays the run
		// animation.
		panic.OnEnter += enterRun;
		panic.OnLeave += leaveRun;

		cooldown.OnEnter += enterCooldown;

		freeze.OnEnter += enterFreeze;
		freeze.OnLeave += leaveFreeze;
		
		
		// from sleep
		StateBridge bridge = new StateBridge( sleep, idle );
		bridge.Conditions += ConditionForIdleFromSleep;
		stateMachine.AddBridge( bridge );

		// to sleep
		bridge = new StateBridge( idle, sleep );
		bridge.Conditions += ConditionForSleep;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( run, sleep );
		bridge.Conditions += ConditionForSleep;
		stateMachine.AddBridge( bridge );
		

		// to Dead
		bridge = new StateBridge( sleep, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( idle, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( cooldown, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( attack, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( hit, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( run, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );
		

		// to Hit
		bridge = new StateBridge( idle, hit );
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( cooldown, hit );
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( run, hit );
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( attack, hit );
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge( bridge );
		

		// to Attack
		bridge = new StateBridge( idle, attack );
		bridge.Conditions += ConditionForAttack;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( cooldown, attack );
		bridge.Conditions += ConditionForAttack;
		stateMachine.AddBridge( bridge );
		

		// to cooldown
		bridge = new StateBridge( idle, cooldown );
		bridge.Conditions += ConditionForCooldown;
		stateMachine.AddBridge( bridge );
		
		// Units that have an enemy component and are not bosses go from run to cooldown once
		// inside minRange, and the trigger gives them a 0.1 s cooldown. Bosses, units without an
		// enemy component, and subclasses overriding the property go straight from run to attack.
		if (HasCooldownWhenReachingTarget)
		{
			bridge = new StateBridge(run, cooldown);
			bridge.Conditions += ConditionForCooldownFromRun;
			bridge.Triggers += enterCooldownFromRun;
			stateMachine.AddBridge(bridge);
		}
		else
		{
			bridge = new StateBridge(run, attack);
			bridge.Conditions += ConditionForAttack;
			stateMachine.AddBridge(bridge);
		}
		
		bridge = new StateBridge( attack, cooldown );
		bridge.Conditions += ConditionForCooldown;
		stateMachine.AddBridge( bridge );
		

		// to run
		bridge = new StateBridge( idle, run );
		bridge.Conditions += ConditionForRun;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( cooldown, run, false, 0.35f );
		bridge.Conditions += ConditionForRun;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( attack, run );
		bridge.Conditions += ConditionForRunFromAttack;
		bridge.Triggers += enterRunFromAttack;
		stateMachine.AddBridge( bridge );
		
		
		// to idle
		bridge = new StateBridge( hit, idle );
		bridge.Conditions += ConditionForIdleFromHit;
		stateMachine.AddBridge( bridge );
		
		// Lets a unit recovering from a hit go directly into cooldown while its attack is still
		// cooling down, rather than back through idle.
		bridge = new StateBridge( hit, cooldown );
		bridge.Conditions += ConditionForCooldown;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( attack, idle );
		bridge.Conditions += ConditionForIdle;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( run, idle );
		bridge.Conditions += ConditionForIdle;
		stateMachine.AddBridge( bridge );


		// to panic
		bridge = new StateBridge( idle, panic );
		bridge.Conditions += ConditionForPanic;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( run, panic );
		bridge.Conditions += ConditionForPanic;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( cooldown, panic );
		bridge.Conditions += ConditionForPanic;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( attack, panic );
		bridge.Conditions += ConditionForPanic;
		stateMachine.AddBridge( bridge );


		// from panic
		bridge = new StateBridge( panic, idle );
		bridge.Conditions += ConditionForIdleFromPanic;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( panic, hit );
		bridge.Conditions += ConditionForHit;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge( panic, dead );
		bridge.Conditions += ConditionForDeath;
		stateMachine.AddBridge( bridge );


		// to freeze
		bridge = new StateBridge( idle, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( run, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( attack, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( hit, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( cooldown, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );
		
		bridge = new StateBridge( panic, freeze );
		bridge.Conditions += ConditionForFreeze;
		stateMachine.AddBridge( bridge );


		// from freeze
		bridge = new StateBridge( freeze, idle );
		bridge.Conditions += ConditionForIdleFromFreeze;
		stateMachine.AddBridge( bridge );

		bridge = new StateBridge(freeze, dead);
		bridge.Conditions += ConditionForDeath;
		// Marks the death as a frozen one, which enterDeath reads to choose the ice burst over the
		// normal death.
		bridge.Triggers += StateChangeFromFreezeToDeath;
		stateMachine.AddBridge(bridge);
	}

	public override void StartUnit ()
	{
		base.StartUnit();

		if (startWithIdleInsteadOfSleep) {
			stateMachine.SetStartState( idle );
		}
		else {
			stateMachine.SetStartState( sleep );
		}
	}
	

	public override void UpdateUnit ()
	{
		// Distance is refreshed first so the conditions checked during the base update use this
		// frame's positions.
		calculateDistanceToTarget ();

		base.UpdateUnit ();
	}

	
	private void calculateDistanceToTarget ()
	{
		if (monoHolder.attackingObject.Target != null) {
			float targetRadius = monoHolder.attackingObject.Target.standingObject.gridRadius;
			
			float distance = Vector3.Distance (monoHolder.trans.localPosition, monoHolder.attackingObject.Target.trans.localPosition);
			// Example: centres 5 apart, own gridRadius 0.5 and target radius 1 give a gap of 3.5.
			// Overlapping units give a negative value.
			distance -= monoHolder.movingObject.gridRadius + targetRadius;
			
			distanceToTarget = distance;
		}
	}

	protected override void onStateChangeHandler (State oldState)
	{
		// the state-names in statemachine is the same as the state-names in enum ActionState
		monoHolder.interactiveObject.CurrentAction = (ActionState)Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name); 
	}
	

	protected bool ConditionForIdleFromSleep (StateBridge bridge)
	{
		// With no target the unit stays asleep.
		if (monoHolder.attackingObject.Target == null) {
			return false;
		}
		
		// Measured centre to centre, unlike distanceToTarget.
		float distance = Vector3.Distance (monoHolder.trans.localPosition, monoHolder.attackingObject.Target.trans.localPosition);
	
		return distance < maxDetectRange;
	}


	protected bool ConditionForSleep (StateBridge bridge)
	{
		if (monoHolder.attackingObject.Target == null) {
			return false;
		}
		
		float distance = Vector3.Distance (monoHolder.trans.localPosition, monoHolder.attackingObject.Target.trans.localPosition);

		// Also puts the unit to sleep during any camera cutscene. With no target it never sleeps.
		return distance > maxDetectRange || Game.GameplayCam.IsInCutScene;
	}


	protected bool ConditionForDeath (StateBridge bridge)
	{
		// The IsDead check keeps the bridge from firing for a unit already marked dead.
		return !monoHolder.attackable.HasHealth && !monoHolder.attackable.IsDead;
	}


	protected bool ConditionForHit (StateBridge bridge)
	{
		return monoHolder.attackable.IsHit;
	}


	protected bool ConditionForAttack (StateBridge bridge)
	{
		// Needs a target, a gap below maxRange and an attack that is ready.
		return  monoHolder.attackingObject.HasTarget() && 
			    distanceToTarget < monoHolder.attackingObject.maxRange && 
				monoHolder.attackingObject.CanAttack;
	}


	protected bool ConditionForCooldown (StateBridge bridge)
	{
		return !monoHolder.attackingObject.IsAttacking && 
				!monoHolder.attackable.IsHit && 
				monoHolder.attackingObject.IsAttackOnCooldown;
	}


	protected bool ConditionForCooldownFromRun (StateBridge bridge)
	{
		// Compared against minRange, not maxRange, so the unit keeps running until it is close.
		return distanceToTarget < monoHolder.attackingObject.minRange;
	}

	
	protected bool ConditionForRun (StateBridge bridge)
	{
		// Chase only while the target is out of range and in view, the follow behaviour is
		// running, and the unit is not reeling from a hit.
		return distanceToTarget > monoHolder.attackingObject.maxRange && 
				monoHolder.attackingObject.TargetInView() && 
				monoHolder.followBehaviour.IsRunning && 
				!monoHolder.attackable.IsHit;
	}


	protected bool ConditionForRunFromAttack (StateBridge bridge)
	{
		// Leaves an attack only when the target has moved out of range and the attack may be
		// cancelled; the bridge trigger then cancels it.
		return distanceToTarget > monoHolder.attackingObject.maxRange && monoHolder.attackingObject.canCancelAttack;
	}


	protected bool ConditionForIdleFromHit (StateBridge bridge)
	{
		return !monoHolder.attackable.IsHit;
	}


	protected bool ConditionForPanic (StateBridge bridge)
	{
		// && binds tighter than ||, so this is true when either component is present and running
		// away.
		return panicalObj != null && panicalObj.IsRunningAway ||
				fleeingObj != null && fleeingObj.IsRunningAway;

	}


	protected bool ConditionForIdleFromPanic (StateBridge bridge)
	{
		// True when either component is present and reports that it is not running away.
		return panicalObj != null && !panicalObj.IsRunningAway ||
				fleeingObj != null && !fleeingObj.IsRunningAway;
	}
	


	protected bool ConditionForIdle (StateBridge bridge)
	{
		// Idle only once the unit has stopped moving, is not hit, has no attack on cooldown and
		// its follow behaviour is not running.
		return  !monoHolder.movingObject.Accelerate && 
				!monoHolder.movingObject.IsRunning && 
				!monoHolder.attackable.IsHit && 
				!monoHolder.attackingObject.IsAttackOnCooldown &&
				!monoHolder.followBehaviour.IsRunning;
	}

	#region Freeze stuff...
	
	protected bool ConditionForFreeze (StateBridge bridge)
	{
		// return true if unit has frost debuff
		if(monoHolder.buffableObject == null) {
			return false;
		}
		
		return monoHolder.buffableObject.HasBuffType( BuffType.Frost );
	}
	

	
	protected bool ConditionForIdleFromFreeze (StateBridge bridge)
	{
		// return true if unit no longer has frost debuff
		if(monoHolder.buffableObject == null) {
			return true;
		}
		
		return !monoHolder.buffableObject.HasBuffType( BuffType.Frost );
	}
	
	#endregion


	protected virtual void enterSleep () {
		// Every Behaviour on the object except monoHolder.enemy is disabled, and the collider is
		// turned off as well.
		Behaviour[] mons = GetComponents<Behaviour>();
		foreach (Behaviour mon in mons) {
			if (mon != monoHolder.enemy) {
				mon.enabled = false;
			}
		}
		
		GetComponent<Collider>().enabled = false;
	}

	protected virtual void leaveSleep () {
		// Every Behaviour disabled in sleep is re-enabled.
		Behaviour[] mons = GetComponents<Behaviour>();
		foreach (Behaviour mon in mons) {
			mon.enabled = true;
		}
		
		GetComponent<Collider>().enabled = true;
		
		monoHolder.followBehaviour.actStartPoint();
	}


	protected virtual void enterIdle ()
	{
		// Also stops acceleration that run may have left on.
		monoHolder.animatedObject.CrossFade( "stand", 0.15f );
		monoHolder.movingObject.Accelerate = false;
	}
	

	protected virtual void enterDeath ()
	{
		// Items drop before the branch below, so frozen deaths drop items too.
		if(monoHolder.enemy.isDroppingObjects) {
			Game.DropManager.DropAt(monoHolder.GetComponent<ItemContainer>());
		}

		// special case - death of the frozen units
		if(hasDiedFrozen && monoHolder.enemy != null && !monoHolder.enemy.isBoss) {
			// ice the enemy unit...
			PlayerSpells.BurstingIce(monoHolder.movingObject);
		}
		else {

			// Reached by bosses and by units that did not die frozen. A frozen non-boss takes the
			// ice branch above and skips all of this, including revive registration and
			// enemy.EnterDeath.
			monoHolder.animatedObject.Play( "death" );
			monoHolder.movingObject.die();
			monoHolder.attackable.die( monoHolder.enemy.removeColliderOnDeath );
			
			if (monoHolder.buffableObject != null) {
				monoHolder.buffableObject.RemoveAllOperatingBuffs();
			}
			
			// since this is called from onStateChangeHandler, we want to run the update once
			// (just to avoid playing both Death & CurrentAction animations in one frame)
			monoHolder.animatedObject.UpdateUnit();
			
			MonsterTemplate monTemp = Game.UnitManager.removeFromSpawningObjects(gameObject);
			
			// Panic has priority over Running away
			if (panicalObj != null) {
				panicalObj.die();
			}
			
			// A null template from the removal above means the unit is not added to the
			// revivables.
			if (monoHolder.enemy.isRevivable && monTemp != null) {
				Game.UnitManager.Revivables.Add( monTemp );
			}

			monoHolder.enemy.EnterDeath();
		}
	}


	protected virtual void enterAttack ()
	{
		monoHolder.movingObject.stopWalking();
		// Any running attack is stopped before the attack state begins. Follow is switched off so
		// it cannot move the unit during the attack, and leaveAttack switches it back on.
		monoHolder.attackingObject.stopAttack();
		monoHolder.attackingObject.EnterAttackState();
		
		monoHolder.followBehaviour.stopAllMovement();
		monoHolder.followBehaviour.FollowActive = false;
	}


	protected virtual void leaveAttack ()
	{
		monoHolder.followBehaviour.FollowActive = true;
		
		monoHolder.attackingObject.LeaveAttackState();
	}


	protected virtual void enterHit ()
	{
		// Hit stops all follow movement until leaveHit switches it back on.
		monoHolder.followBehaviour.stopAllMovement();
		monoHolder.followBehaviour.FollowActive = false;
	}


	protected virtual void leaveHit ()
	{
		monoHolder.followBehaviour.FollowActive = true;
	}


	protected virtual void enterFreeze ()
	{
		monoHolder.movingObject.stopWalking();
		monoHolder.attackingObject.stopAttack();
		monoHolder.followBehaviour.stopAllMovement();
		
		monoHolder.followBehaviour.FollowActive = false;

		// The animation is paused so the frozen unit holds its current pose.
		monoHolder.animatedObject.Pause();
	}
	

	protected virtual void leaveFreeze ()
	{
		monoHolder.followBehaviour.FollowActive = true;
	}


	protected virtual void enterRun ()
	{
		monoHolder.movingObject.Accelerate = true;
		monoHolder.animatedObject.CrossFade( "run", 0.15f );
		monoHolder.followBehaviour.FollowActive = true;
	}
	

	protected virtual void leaveRun ()
	{
		monoHolder.movingObject.Accelerate = false;
	}
	
	
	protected virtual void enterRunFromAttack (StateBridge bridge)
	{
		monoHolder.attackingObject.cancelAttack();
	}
	
	protected void enterCooldownFromRun(StateBridge bridge)
	{
		// Fires when the run-to-cooldown bridge is taken, so the unit pauses briefly before
		// attacking.
		monoHolder.attackingObject.SetCooldown(COOLDOWN_WHEN_REACHING_TARGET);
	}

	
	protected virtual void enterCooldown ()
	{
		monoHolder.animatedObject.CrossFade( "stand", 0.15f );
	}


	private void StateChangeFromFreezeToDeath (StateBridge bridge)
	{
		hasDiedFrozen = true;
	}

	protected virtual bool HasCooldownWhenReachingTarget
	{
		// False for bosses and for objects with no enemy component.
		get { return monoHolder.enemy != null && !monoHolder.enemy.isBoss; }
	}

	protected void PlayCastingSound()
	{
		// The audio handler is optional, so the sound is skipped when it is missing.
		if (monoHolder.audioHandler != null) {
			monoHolder.audioHandler.Play(SoundType.Spell, true);
		}
	}
}
