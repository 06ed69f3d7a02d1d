/*
 * Adds a revive state to an enemy. From cooldown or run it casts on the first revivable monster
 * within maxReviveDistance, provided the revive cooldown has reached zero. The cast lasts
 * maxReviveDuration, after which the unit returns to idle. Leaving revive moves the target from
 * the enemies and revivables into the templates and restarts the cooldown. Both timers count down
 * each frame in UpdateUnit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrollDruidBehaviour : EnemyBehaviour
{
    public float maxReviveDistance = 10;
    public float maxReviveCooldown = 5;
    public float maxReviveDuration = 2;

    private float curReviveCooldown;
    private float curReviveDuration;
    private MonsterTemplate revivingTarget;

    /// <summary>
    /// The name "Revive" is not an ActionState member, so onStateChangeHandler maps it to Idle
    /// itself.
    /// </summary>
    private State revive = new State("Revive");

    public override void AwakeUnit()
    {
        base.AwakeUnit();
        extendStateMachine();
    }

    public override void UpdateUnit()
    {
        base.UpdateUnit();

        // Clamping at 0 makes the timers land on exactly 0, which the == 0f checks in the
        // conditions rely on.
        this.curReviveCooldown = Mathf.Max(0, this.curReviveCooldown - Time.deltaTime);
        this.curReviveDuration = Mathf.Max(0, this.curReviveDuration - Time.deltaTime);
    }

    protected override void onStateChangeHandler(State oldState)
    {
        // The revive state is shown as Idle, while every other state goes through the base
        // mapping.
        if (this.stateMachine.CurrentState == this.revive)
        {
            monoHolder.interactiveObject.CurrentAction = ActionState.Idle;
        }
        else
        {
            base.onStateChangeHandler(oldState);
        }
    }

    private void extendStateMachine()
    {
        this.revive.OnEnter += new State.OnEnterDelegate(enterRevive);
        this.revive.OnLeave += new State.OnLeaveDelegate(leaveRevive);

        // Revive can start from cooldown or from run, but it always ends in idle.
        var cooldownReviveBridge = new StateBridge(cooldown, revive, false);
        cooldownReviveBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForRevive);
        stateMachine.AddBridge(cooldownReviveBridge);


        var runReviveBridge = new StateBridge(run, revive, false);
        runReviveBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForRevive);
        stateMachine.AddBridge(runReviveBridge);

        var reviveIdleBridge = new StateBridge(revive, idle, false);
        reviveIdleBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForIdleFromRevive);
        stateMachine.AddBridge(reviveIdleBridge);
    }

    private bool ConditionForRevive(StateBridge bridge)
    {
        MonsterTemplate possibleCandidate = this.getPossibleRevivableEnemy();
        // Example: curReviveCooldown 0.3 with a candidate in range returns false, and about 0.3 s
        // later the timer clamps to 0 and the bridge fires.
        return this.curReviveCooldown == 0f && possibleCandidate != null;
    }

    private bool ConditionForIdleFromRevive(StateBridge bridge)
    {
        return this.curReviveDuration == 0f;
    }

    protected virtual void enterRevive()
    {
        this.monoHolder.animatedObject.CrossFade("cast", 0.5f);
        this.curReviveDuration = this.maxReviveDuration;
        // The target is searched for again on entry, using the same first-in-range rule as
        // ConditionForRevive.
        this.revivingTarget = this.getPossibleRevivableEnemy();

        // Following and walking stop so the druid stays put, facing the target, while it casts.
        monoHolder.followBehaviour.FollowActive = false;
        monoHolder.movingObject.stopWalking();
        monoHolder.movingObject.LookDirection = (this.revivingTarget.spawnedObject.transform.position - this.monoHolder.trans.position).normalized;
    }

    protected virtual void leaveRevive()
    {
        // The template takes the spawned body's current position before it is moved into
        // Templates.
        this.revivingTarget.position = this.revivingTarget.spawnedObject.transform.position;
        Game.UnitManager.RemoveEnemy(this.revivingTarget);
        Game.UnitManager.Templates.Add(this.revivingTarget);
        Game.UnitManager.Revivables.Remove(this.revivingTarget);
        // The cooldown starts only when revive is left, so it runs after the cast time, not during
        // it.
        this.curReviveCooldown = this.maxReviveCooldown;
    }

    private MonsterTemplate getPossibleRevivableEnemy()
    {
        List<MonsterTemplate> revivables = Game.UnitManager.Revivables;

        // Returns the first revivable in list order that lies within range, not the nearest one.
        // With maxReviveDistance 10, one 9.9 away qualifies and one exactly 10 away does not.
        foreach (MonsterTemplate revivable in revivables)
        {
            if (Vector3.Distance(
                revivable.spawnedObject.transform.position,
                this.transform.position) < this.maxReviveDistance)
            {
                return revivable;
            }
        }

        return null;
    }
}
