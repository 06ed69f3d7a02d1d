/*
 * Runs a house unit through a state machine whose states carry ActionState names. It sleeps while
 * the player is farther than activeDistance, wakes to idle when the player is closer, shows hits,
 * and dies once out of health. Entering sleep disables the other Behaviours, the collider and the
 * spawner, and leaving sleep restores them. Every state change writes the matching ActionState to
 * the InteractiveObject by parsing the state name, so any state added by a subclass needs a name
 * that parses or its own handling.
 */
using UnityEngine;

public class HouseBehaviour : UnitBehaviour
{
 
    public float activeDistance = 10f;

	/// <summary>
	/// Capsule radius applied on death, shrinking the collider of the destroyed house.
	/// </summary>
	public float destroyedColliderRadius = 0.3f;
    protected House house;
    protected InteractiveObject interactiveObj;
    protected StandingObject standingObj;
    protected Attackable attackable;
    protected AnimatedObject animatedObj;
    private Transform playerTransform;
    private MapBlock block;

    //STATES
    protected State sleep = new State(ActionState.Sleep.ToString("f"));
    protected State idle = new State(ActionState.Idle.ToString("f"));
    protected State dead = new State(ActionState.Dead.ToString("f"));
    protected State attack = new State(ActionState.Attack.ToString("f"));
    protected State hit = new State(ActionState.Hit.ToString("f"));

    public override void AwakeUnit()
    {
        base.AwakeUnit();
        house = GetComponent<House>();
        interactiveObj = GetComponent<InteractiveObject>();
        standingObj = GetComponent<StandingObject>();
        attackable = GetComponent<Attackable>();
        animatedObj = GetComponent<AnimatedObject>();

        initStateMachine();
    }    

    public override void StartUnit()
    {
        base.StartUnit();
        playerTransform = Game.UnitManager.Player.transform;

        // playerTransform, which the sleep and idle conditions read, is assigned just above,
        // before the start state is set.
        stateMachine.SetStartState(sleep);
    }

    public override void UpdateUnit()
    {
        base.UpdateUnit();
    }

    #region State Machine

    private void initStateMachine()
    {
        // ACTION BRDIGES

        sleep.OnEnter += enterSleep;
        sleep.OnLeave += leaveSleep;

        idle.OnEnter += enterIdle;

        dead.OnEnter += enterDeath;

        hit.OnEnter += enterHit;



        // BRANCH ONE (START TO ANIMATION STATES)

        //SLEEP TO IDLE
        StateBridge bridgeToSleep = new StateBridge(sleep, idle, false);
        bridgeToSleep.Conditions += ConditionForIdleFromSleep;
        stateMachine.AddBridge(bridgeToSleep);

        //IDLE TO SLEEP
        bridgeToSleep = new StateBridge(idle, sleep, false);
        bridgeToSleep.Conditions += ConditionForSleep;
        stateMachine.AddBridge(bridgeToSleep);
        

        // ATTACKABLE
        StateBridge bridgeToDead = new StateBridge(sleep, dead, false);
        // Death can be reached from sleep, idle, attack and hit. The !IsDead check stops it from
        // firing once the Attackable reports death.
        bridgeToDead.Conditions += ConditionForDeath;
        stateMachine.AddBridge(bridgeToDead);

        bridgeToDead = new StateBridge(idle, dead, false);
        bridgeToDead.Conditions += ConditionForDeath;
        stateMachine.AddBridge(bridgeToDead);


        bridgeToDead = new StateBridge(attack, dead, false);
        bridgeToDead.Conditions += ConditionForDeath;
        stateMachine.AddBridge(bridgeToDead);

        bridgeToDead = new StateBridge(hit, dead, false);
        bridgeToDead.Conditions += ConditionForDeath;
        stateMachine.AddBridge(bridgeToDead);

        // HIT
        StateBridge bridgeToHit = new StateBridge(idle, hit, false);
        bridgeToHit.Conditions += ConditionForHit;
        stateMachine.AddBridge(bridgeToHit);

        bridgeToHit = new StateBridge(attack, hit, false);
        bridgeToHit.Conditions += ConditionForHit;
        stateMachine.AddBridge(bridgeToHit);


        StateBridge bridgeToIdle = new StateBridge(hit, idle, false);
        bridgeToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge(bridgeToIdle);

        bridgeToIdle = new StateBridge(attack, idle, false);
        bridgeToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge(bridgeToIdle);
    }

    protected override void onStateChangeHandler(State oldState)
    {
        // Enum.Parse throws for a name that is not an ActionState member, so a state with any
        // other name must be handled before this line.
        interactiveObj.CurrentAction = (ActionState)System.Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name);
    }



    #region State Conditions
    // TOGGLE CONDITIONS
    protected bool ConditionForIdleFromSleep(StateBridge bridge)
    {
        // At exactly activeDistance neither toggle fires, so the house keeps its current state.
        // Example: with activeDistance 10 and the player 10 units away, it stays asleep or awake.
        return (Vector3.Distance(transform.position, playerTransform.position) < activeDistance);
    }

    protected bool ConditionForSleep(StateBridge bridge)
    {
        return (Vector3.Distance(transform.position, playerTransform.position) > activeDistance);
    }

    protected bool ConditionForDeath(StateBridge bridge)
    {
        return (!attackable.HasHealth && !attackable.IsDead);
    }

    protected bool ConditionForHit(StateBridge bridge)
    {
        return (attackable.IsHit);
    }

    protected bool ConditionForIdle(StateBridge bridge)
    {
        return !attackable.IsHit;
    }
    #endregion


    #region State Actions
    protected virtual void enterSleep()
    {
        Behaviour[] behaviours = GetComponents<Behaviour>();
        foreach (Behaviour behaviour in behaviours)
        {
            // Keeps the House component running while everything else sleeps; leaveSleep turns all
            // Behaviours back on.
            if (behaviour != gameObject.GetComponent<House>())
            {
                behaviour.enabled = false;
            }
        }

        GetComponent<Collider>().enabled = false;

        // Spawning stops while asleep and resumes in leaveSleep.
        house.Spawner.StopSpawning();
    }

    protected virtual void leaveSleep()
    {
        Behaviour[] behaviours = GetComponents<Behaviour>();
        foreach (Behaviour behaviour in behaviours)
        {
            // Re-enables every Behaviour, including any that were already disabled before sleep
            // began.
            behaviour.enabled = true;
        }

        GetComponent<Collider>().enabled = true;

        house.Spawner.ResumeSpawning();
    }


    protected virtual void enterIdle()
    {
        animatedObj.Play("stand");
    }


    protected virtual void enterDeath()
    {
        animatedObj.Play("death");

        standingObj.die();

        attackable.die(false);

        house.Spawner.StopSpawning();

        // Drops whatever monoHolder.itemContainer holds at the house.
        Game.DropManager.DropAt(monoHolder.itemContainer);

		CapsuleCollider collider = GetComponent<CapsuleCollider>();
		// Only a CapsuleCollider is resized; other collider types are left as they are.
		if(collider != null) {
			collider.radius = destroyedColliderRadius;
		}
    }

    protected virtual void enterHit()
    {
        animatedObj.Play("hit");
    }
    #endregion
    #endregion

}
