/*
 * Runs a tower's state machine of sleep, idle, attack and cooldown. AwakeUnit looks up the ranged
 * attacker and the Tower component and builds every bridge; StartUnit then starts the machine in
 * sleep. Each UpdateUnit refreshes the edge-to-edge distance to the target before the base update,
 * and the attack and cooldown conditions read it and the attacker's flags. Sleep disables the
 * object's other behaviours and its collider, and leaving sleep turns them all back on.
 */
using System;
using UnityEngine;
using BraveDor.Model;

/// <summary>
/// Controls the state machine of a tower.
/// </summary>
public class TowerBehaviour : UnitBehaviour
{
    /// <summary>
    /// Center-to-center distance that wakes the tower; beyond it the tower goes back to sleep.
    /// </summary>
    public float maxDetectRange = 20;
    protected Tower tower;

    protected AttackingObjectRange attackingObj;

    /// <summary>
    /// Gap between the two units' edges, kept from the last frame that had a target; it can go
    /// negative when the units overlap.
    /// </summary>
    private float distanceToTarget;

    /// <summary>
    /// Formatting with "f" gives the enum member's name, so each State name parses back to its
    /// ActionState in onStateChangeHandler.
    /// </summary>
    protected State sleep = new State(ActionState.Sleep.ToString("f"));
    protected State idle = new State(ActionState.Idle.ToString("f"));
    protected State dead = new State(ActionState.Dead.ToString("f"));
    protected State cooldown = new State(ActionState.AttackCooldown.ToString("f"));
    protected State attack = new State(ActionState.Attack.ToString("f"));

    /// <summary>
    /// Attack needs the target inside maxRange measured edge to edge, the attacker ready, and a
    /// target present.
    /// </summary>
    protected bool ConditionForAttack(StateBridge bridge)
    {
        return distanceToTarget < attackingObj.maxRange && attackingObj.CanAttack
            && attackingObj.HasTarget();
    }

    /// <summary>
    /// Cooldown begins only once the attack itself has ended and its cooldown is running.
    /// </summary>
    protected bool ConditionForCooldown(StateBridge bridge)
    {
        return !attackingObj.IsAttacking && attackingObj.IsAttackOnCooldown;
    }

    protected bool ConditionForIdle(StateBridge bridge)
    {
        return !attackingObj.IsAttackOnCooldown;
    }

    protected virtual void enterSleep()
    {
        Behaviour[] behaviours = GetComponents<Behaviour>();
        foreach (Behaviour behaviour in behaviours)
        {
            if (behaviour != this.tower)
                behaviour.enabled = false;
        }

        GetComponent<Collider>().enabled = false;
    }

    protected virtual void leaveSleep()
    {
        // Leaving sleep enables every Behaviour on the object, whether or not it was enabled
        // before sleep.
        Behaviour[] behaviours = GetComponents<Behaviour>();
        foreach (Behaviour behaviour in behaviours)
        {
            behaviour.enabled = true;
        }

        GetComponent<Collider>().enabled = true;
    }

    public override void AwakeUnit()
    {
        base.AwakeUnit();

        this.attackingObj = GetComponent<AttackingObjectRange>();
        this.tower = GetComponent<Tower>();

        // The bridges are built in Awake, so they are in place when StartUnit sets the start
        // state.
        initStateMachine();
    }

    public override void StartUnit()
    {
        base.StartUnit();
        // Towers start asleep with behaviours and collider off until the target comes within
        // maxDetectRange.
        stateMachine.SetStartState(sleep);
    }

    /// <summary>
    /// Set by enterAttack and consumed at the start of the next UpdateUnit, so the weapon bone is
    /// hidden one frame after the attack begins.
    /// </summary>
    private bool removeWeaponBoneInNextUpdate;

    /// <inheritdoc />
    public override void UpdateUnit()
    {
        // Runs before base.UpdateUnit so the attack condition reads this frame's distance.
        calculateDistanceToTarget();
        if (this.removeWeaponBoneInNextUpdate)
        {
            this.removeWeaponBoneInNextUpdate = false;
            this.attackingObj.weaponBone.gameObject.SetActive(false);
        }
        base.UpdateUnit();
    }

    private void calculateDistanceToTarget()
    {
        if (this.attackingObj.Target != null)
        {
            float targetRadius = this.attackingObj.Target.standingObject.gridRadius;
            float distance = Vector3.Distance(
                transform.localPosition, this.attackingObj.Target.trans.localPosition);
            // Example: centers 10 apart, own gridRadius 1, target gridRadius 0.5 gives a gap of
            // 8.5, which ConditionForAttack compares with maxRange.
            distance = distance - (this.monoHolder.standingObject.gridRadius + targetRadius);
            this.distanceToTarget = distance;
        }
    }

    protected override void onStateChangeHandler(State oldState)
    {
        this.monoHolder.interactiveObject.CurrentAction =
            (ActionState)Enum.Parse(typeof(ActionState), stateMachine.CurrentState.Name);
    }

    /// <summary>
    /// Idle and cooldown enter attack when ConditionForAttack holds. Idle and attack enter cooldown
    /// once the attack is over and cooling. Attack and cooldown return to idle when no cooldown is
    /// running.
    /// </summary>
    private void initStateMachine()
    {
        sleep.OnEnter += new State.OnEnterDelegate(enterSleep);
        sleep.OnLeave += new State.OnLeaveDelegate(leaveSleep);
        idle.OnEnter += new State.OnEnterDelegate(enterIdle);
        attack.OnEnter += new State.OnEnterDelegate(enterAttack);

        // Sleep and idle use center-to-center distance, unlike the edge-to-edge value used for
        // attacking. At exactly maxDetectRange neither bridge fires, so the tower keeps its
        // current state.
        var sleepIdleBridge = new StateBridge(sleep, idle, false);
        sleepIdleBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForIdleFromSleep);
        this.stateMachine.AddBridge(sleepIdleBridge);

        var idleSleepBridge = new StateBridge(idle, sleep, false);
        idleSleepBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForSleep);
        this.stateMachine.AddBridge(idleSleepBridge);

        var idleAttackBridge = new StateBridge(idle, attack, false);
        idleAttackBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForAttack);
        this.stateMachine.AddBridge(idleAttackBridge);

        // Attack can start again straight from cooldown, not only from idle.
        var cooldownAttackBridge = new StateBridge(cooldown, attack, false);
        cooldownAttackBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForAttack);
        this.stateMachine.AddBridge(cooldownAttackBridge);

        var cooldownIdleBridge = new StateBridge(cooldown, idle, false);
        cooldownIdleBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForIdle);
        this.stateMachine.AddBridge(cooldownIdleBridge);

        var idleCooldownBridge = new StateBridge(idle, cooldown, false);
        idleCooldownBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForCooldown);
        this.stateMachine.AddBridge(idleCooldownBridge);

        var attackCoolBridge = new StateBridge(attack, cooldown, false);
        attackCoolBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForCooldown);
        this.stateMachine.AddBridge(attackCoolBridge);

        // Attack drops back to idle when no cooldown is running.
        var attackIdleBridge = new StateBridge(attack, idle, false);
        attackIdleBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForIdle);

        this.stateMachine.AddBridge(attackIdleBridge);
    }

    protected bool ConditionForIdleFromSleep(StateBridge bridge)
    {
        float distance = Vector3.Distance(
            transform.localPosition, this.attackingObj.Target.trans.localPosition);
        // Example: with maxDetectRange 20, a target 19.9 away wakes the tower, while one at 20
        // does not.
        return distance < this.maxDetectRange;
    }

    protected bool ConditionForSleep(StateBridge bridge)
    {
        float distance = Vector3.Distance(
            transform.localPosition, this.attackingObj.Target.trans.localPosition);
        // A cutscene puts an idle tower to sleep whatever the distance.
        return distance > this.maxDetectRange || Game.GameplayCam.IsInCutScene;
    }

    protected virtual void enterIdle() { }

    protected virtual void enterAttack()
    {
        // Any running attack is stopped before a new one is entered, so the attack restarts
        // cleanly.
        this.attackingObj.stopAttack();
        this.attackingObj.EnterAttackState();
        this.removeWeaponBoneInNextUpdate = true;
    }

    protected virtual void enterRunFromAttack(StateBridge bridge)
    {
        this.attackingObj.cancelAttack();
    }

    protected virtual void enterCooldown() { }
}
