/*
 * Drives the player unit through a state machine with idle, run, dash, attack, cast, hit and death
 * states, built once in StartUnit. AwakeUnit must run first, because it fetches the attacking
 * object and the animation handler that the bridge conditions and enter handlers read. Each bridge
 * condition checks flags on the attacking, moving and attackable components, and entering a state
 * plays an animation, stops walking or starts it. onStateChangeHandler parses the current state's
 * name back into ActionState and writes it to the interactive object, so every state name has to
 * match an enum member.
 */
using UnityEngine;

public class PlayerBehaviour : UnitBehaviour
{
    private PlayerAttackingObject	attackingObj;
    private PlayerAnimationHandler	animationHandler;

    #region init
    public override void AwakeUnit ()
    {
        base.AwakeUnit ();
        // attackingObj must be on this GameObject, while the animation handler may be on a child.
        // Both must exist before StartUnit builds the machine, because conditions and handlers
        // dereference them without checks.
        attackingObj = GetComponent<PlayerAttackingObject>();
        animationHandler = GetComponentInChildren<PlayerAnimationHandler>();
    }

    public override void StartUnit ()
    {
        base.StartUnit ();

        // Runs after base.StartUnit, and adds its bridges to the inherited stateMachine.
        initStateMachine ();
    }

    #endregion init

    #region implementation
    public override void UpdateUnit ()
    {
        base.UpdateUnit ();
    }

    private void initStateMachine ()
    {
        // Each name comes from the enum member formatted with "f", so it is exactly the text that
        // onStateChangeHandler later hands to Enum.Parse.
        State stateIdle   = new State (ActionState.Idle.ToString ("f"));
        State stateDeath  = new State (ActionState.Dead.ToString ("f"));
        State stateAttack = new State (ActionState.Attack.ToString ("f"));
        State stateHit    = new State (ActionState.Hit.ToString ("f"));
        State stateRun    = new State (ActionState.Run.ToString ("f"));
        State stateDash   = new State (ActionState.Dash.ToString ("f"));
        State stateCast	  = new State (ActionState.Cast.ToString ("f"));

        // init states
        stateIdle.OnEnter    += enterIdle;
        stateDeath.OnEnter   += enterDeath;
        stateAttack.OnEnter  += enterAttack;
        stateAttack.OnLeave  += leaveAttack;
        stateHit.OnEnter     += enterHit;
        stateRun.OnEnter     += enterRun;
        stateDash.OnEnter    += enterDash;

        //from idle
        StateBridge bridgeIdleDeath = new StateBridge (stateIdle, stateDeath);
        // Death has bridges only from idle, attack, hit and run. A unit that loses its health
        // while dashing or casting stays in that state until it moves into one of those four.
        bridgeIdleDeath.Conditions += ConditionForDeath;
        stateMachine.AddBridge (bridgeIdleDeath);
        
        //from attack
        StateBridge bridgeAttackDeath = new StateBridge (stateAttack, stateDeath);
        bridgeAttackDeath.Conditions += ConditionForDeath;
        stateMachine.AddBridge (bridgeAttackDeath);

        StateBridge bridgeHitDeath = new StateBridge (stateHit, stateDeath);
        bridgeHitDeath.Conditions += ConditionForDeath;
        stateMachine.AddBridge (bridgeHitDeath);
        
        StateBridge bridgeRunDeath = new StateBridge (stateRun, stateDeath);
        bridgeRunDeath.Conditions += ConditionForDeath;
        stateMachine.AddBridge (bridgeRunDeath);
        
        // Dash starts only from idle or run. It leaves for run, idle or attack.
        StateBridge bridgeIdleDash = new StateBridge (stateIdle, stateDash);
        bridgeIdleDash.Conditions += ConditionForDash;
        stateMachine.AddBridge (bridgeIdleDash);

        StateBridge bridgeRunDash = new StateBridge (stateRun, stateDash);
        bridgeRunDash.Conditions += ConditionForDash;
        stateMachine.AddBridge (bridgeRunDash);

        ///////////////////////////////////////////////////////////////////////
        //gehe von idle zu attack
        StateBridge bridgeIdleToAttack = new StateBridge(stateIdle, stateAttack);
        // Attack is entered from idle, run or dash. It leaves only for idle, hit or death.
        bridgeIdleToAttack.Conditions += ConditionForAttack;
        stateMachine.AddBridge(bridgeIdleToAttack);

        //gehe von idle zu hit
        StateBridge bridgeIdleToHit = new StateBridge (stateIdle, stateHit);
        bridgeIdleToHit.Conditions += ConditionForHit;
        stateMachine.AddBridge(bridgeIdleToHit);

        //gehe von idle zu run
        StateBridge bridgeIdleToRun = new StateBridge (stateIdle, stateRun);
        bridgeIdleToRun.Conditions += ConditionForRun;
        stateMachine.AddBridge(bridgeIdleToRun);

        // gehe von dash zu run
        StateBridge bridgeDashToRun = new StateBridge (stateDash, stateRun);
        bridgeDashToRun.Conditions += ConditionForRun;
        stateMachine.AddBridge(bridgeDashToRun);

        //gehe von attack zu idle
        StateBridge bridgeAttackToIdle = new StateBridge (stateAttack, stateIdle);
        bridgeAttackToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge(bridgeAttackToIdle);

        //gehe von attack zu hit
        StateBridge bridgeAttackToHit = new StateBridge (stateAttack, stateHit);
        bridgeAttackToHit.Conditions += ConditionForHit;
        stateMachine.AddBridge(bridgeAttackToHit);

        //gehe von run zu idle
        StateBridge bridgeRunToIdle = new StateBridge (stateRun, stateIdle);
        bridgeRunToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge(bridgeRunToIdle);

        //gehe von run zu hit
        StateBridge bridgeRunToHit = new StateBridge (stateRun, stateHit);
        bridgeRunToHit.Conditions += ConditionForHit;
        stateMachine.AddBridge(bridgeRunToHit);

        //gehe von run zu attack
        StateBridge bridgeRunToAttack = new StateBridge (stateRun, stateAttack);
        bridgeRunToAttack.Conditions += ConditionForAttack;
        stateMachine.AddBridge(bridgeRunToAttack);

        //gehe von hit zu idle
        StateBridge bridgeHitToIdle = new StateBridge (stateHit, stateIdle);
        // Hit leaves for idle under the looser ConditionForIdleFromHit, which waits only for IsHit
        // to clear and ignores the combo, dash and movement flags. A player who is still running
        // can then continue to run through the idle-to-run bridge.
        bridgeHitToIdle.Conditions += ConditionForIdleFromHit;
        stateMachine.AddBridge(bridgeHitToIdle);
        
        //gehe von dash zu idle
        StateBridge bridgeDashToIdle = new StateBridge (stateDash, stateIdle);
        bridgeDashToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge(bridgeDashToIdle);

        //gehe von dash zu attack
        StateBridge bridgeDashToAttack = new StateBridge (stateDash, stateAttack);
        bridgeDashToAttack.Conditions += ConditionForAttack;
        stateMachine.AddBridge(bridgeDashToAttack);

        // Cast is entered only from idle and leaves only to idle. No hit or death bridge starts
        // from cast.
        StateBridge bridgeIdleToCast = new StateBridge (stateIdle, stateCast);
        bridgeIdleToCast.Conditions += ConditionForCast;
        stateMachine.AddBridge (bridgeIdleToCast);

        StateBridge bridgeCastToIdle = new StateBridge (stateCast, stateIdle);
        bridgeCastToIdle.Conditions += ConditionForIdle;
        stateMachine.AddBridge (bridgeCastToIdle);

        stateMachine.SetStartState (stateIdle);
    }

    protected override void onStateChangeHandler (State oldState)
    {
        // Enum.Parse throws if the name is not an ActionState member. Any new State must therefore
        // be named from the enum in the same way as those in initStateMachine.
        monoHolder.interactiveObject.CurrentAction = (ActionState)System.Enum.Parse (typeof(ActionState), stateMachine.CurrentState.Name);
    }

    #endregion implementation

    #region stateMachine


    //Bedingung um in death zu gehen
    private bool ConditionForDeath (StateBridge bridge)
    {
        // The IsDead check lets the death bridges fire only while the attackable does not yet
        // count as dead, even though its health is gone.
        return !monoHolder.attackable.HasHealth && !monoHolder.attackable.IsDead;
    }

    //die
    private void enterDeath ()
    {
        // Entering death also reports a lost game and a player death to the achievement manager.
        // Any path that re-enters this state would repeat those calls.
        monoHolder.attackable.die (true);
        monoHolder.animatedObject.Play ("death");
        Game.LevelManager.LostGame ();
        Main.AchievementManager.Player_Died();
    }

    //Bedingung um von idle in hit zu gehen
    private bool ConditionForHit (StateBridge bridge)
    {
        return monoHolder.attackable.IsHit;
    }
    
    private void enterHit ()
    {
        monoHolder.animatedObject.Play("hit");
        monoHolder.movingObject.stopWalking ();

    }

    //Bedingung um von idle in attack zu gehen
    private bool ConditionForAttack (StateBridge bridge)
    {
            // The dash flag blocks attack, so a combo started during a dash moves to attack only
            // once IsInDashState clears.
            return attackingObj.IsInCombo && !attackingObj.IsInDashState;
    }
    
    //Bedingung um von idle in cast zu gehen
    private bool ConditionForCast(StateBridge bridge)
    {
        return attackingObj.IsCasting;
    }

    private void enterAttack ()
    {
        // leaveAttack is registered on the state rather than on a bridge. It therefore ends the
        // animation handler's trail whichever of the attack state's three bridges is taken.
        monoHolder.movingObject.stopWalking ();
        attackingObj.stopAttack();
    }

    private void leaveAttack ()
    {
        animationHandler.endTrailHandler ();
    }

    //Bedingung um von idle in run zu gehen
    private bool ConditionForRun (StateBridge bridge)
    {
        // Run requires that no combo is active. Attack has no bridge to run, so an attacking
        // player must pass through idle before running.
        return monoHolder.movingObject.IsRunning && !attackingObj.IsInDashState && !attackingObj.IsInCombo;
    }

    private void enterRun ()
    {
        // Run, dash and idle cross-fade with a length of 0.2, while hit and death play their clips
        // directly.
        monoHolder.animatedObject.CrossFade ("run",0.2f);
    }

    //Bedingung um von idle in dash zu gehen
    private bool ConditionForDash (StateBridge bridge)
    {
        return (attackingObj.IsInDashState);
    }

    
    private void enterDash ()
    {
        monoHolder.animatedObject.CrossFade ("dash", 0.2f);
        // Dash starts walking in the look direction. ConditionForRun, ConditionForIdle and
        // ConditionForAttack all require the dash flag to be clear, so the dash state lasts until
        // IsInDashState becomes false.
        monoHolder.movingObject.walkInLookDirection ();
    }

    //Bedingung, um in Idle zu gehen
    private bool ConditionForIdle(StateBridge bridge)
    {
        // Every activity flag must be clear. Example: after a dash, if IsRunning is still true,
        // this condition fails and ConditionForRun takes the unit to run instead.
        return !attackingObj.IsInCombo
            && !attackingObj.IsInDashState
            && !monoHolder.movingObject.Accelerate
            && !monoHolder.movingObject.IsRunning
            && !monoHolder.attackable.IsHit;
    }

    private bool ConditionForIdleFromHit (StateBridge bridge)
    {
        return !monoHolder.attackable.IsHit;
    }
    
    private void enterIdle ()
    {
        monoHolder.animatedObject.CrossFade ("stand", 0.2f);
    }



    #endregion stateMachine

}
