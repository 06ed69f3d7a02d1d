using System;
using UnityEngine;

/// <summary>
/// State machine for a spawned object: birth, then idle until it is killed or outlives maxLifeTime,
/// then death and removal.
/// </summary>
[RequireComponent(typeof(Spawnable))]
public class SpawnedObjectBehaviour : UnitBehaviour
{
    /// <summary>
    /// 0 disables the lifetime limit.
    /// </summary>
    public float maxLifeTime;
    /// <summary>
    /// When false, the object dies only from lifetime, never from its attackable being dead.
    /// </summary>
    public bool canDie;

    #region References

    /// <summary>
    /// Reference to Spawnable.
    /// </summary>
    private Spawnable spawnable;

    protected State birth;
    protected State idle;
    protected State dead;
    protected State hit;

    #endregion

    /// <summary>
    /// Has minion to play birth animaiton
    /// </summary>
    public bool hasBirthAnimation = true;

    /// <inheritdoc />
    public override void AwakeUnit()
    {
        base.AwakeUnit();
        this.spawnable = base.GetComponent<Spawnable>();

        // State names are ActionState member names so onStateChangeHandler can parse them back.
        this.birth = new State(ActionState.Birth.ToString());
        this.idle = new State(ActionState.Idle.ToString());
        this.dead = new State(ActionState.Dead.ToString());
        this.hit = new State(ActionState.Hit.ToString());

        this.birth.OnEnter += new State.OnEnterDelegate(enterBirth);
        this.birth.OnLeave += new State.OnLeaveDelegate(leaveBirth);
        this.idle.OnEnter += new State.OnEnterDelegate(enterIdle);
        this.dead.OnEnter += new State.OnEnterDelegate(enterDeath);
    }

    /// <inheritdoc />
    public override void StartUnit()
    {
        base.StartUnit();

        // Birth moves to idle after the length of the birth clip.
        var birthIdleBridge = new StateBridge(birth, idle, true, 0, this.monoHolder.animatedObject.GetLength("birth"));
        this.stateMachine.AddBridge(birthIdleBridge);

        var idleDeathBridge = new StateBridge(idle, dead, false);
        idleDeathBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForDeath);
        this.stateMachine.AddBridge(idleDeathBridge);

        // The collider is off during birth; leaveBirth turns it on and enterDeath turns it off
        // again.
        if (base.GetComponent<Collider>() != null)
        {
            base.GetComponent<Collider>().enabled = false;
        }

        // Buffs stay off during birth; enterIdle enables them.
        if (monoHolder.buffableObject != null)
        {
            monoHolder.buffableObject.enabled = false;
        }

        stateMachine.SetStartState(this.birth);
    }

    /// <inheritdoc />
    public override void UpdateUnit()
    {
        base.UpdateUnit();

        // Removed only after the death animation has finished.
        if (this.monoHolder.interactiveObject.CurrentAction == ActionState.Dead && !this.monoHolder.animatedObject.IsPlaying)
            spawnable.Remove ();
    }

    /// <summary>
    /// Set state on unit on state change in <see cref="StateMachine{TState}"/>.
    /// </summary>
    /// <param name="oldState">Reference to the previous state.</param>
    protected override void onStateChangeHandler(State oldState)
    {
        this.monoHolder.interactiveObject.CurrentAction =
            (ActionState)Enum.Parse(typeof(ActionState), this.stateMachine.CurrentState.Name);
    }

    /// <summary>
    /// Returns whether the death condition is met.
    /// </summary>
    /// <param name="bridge">Bridge that check for its state change.</param>
    /// <returns>Wheter the condition for death is met.</returns>
    protected bool ConditionForDeath(StateBridge bridge)
    {
        // Without an attackable, only the lifetime limit can end the object.
        if (canDie && monoHolder.attackable != null && monoHolder.attackable.IsDead)
        {
            return true;
        }

        // With maxLifeTime 5, death comes on the first check where LifeTime exceeds 5; at exactly
        // 5 the object still lives.
        if (maxLifeTime != 0 && maxLifeTime < this.spawnable.LifeTime)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the intermediate hit state to the general state.
    /// </summary>
    protected void AddHitState()
    {
        // Use only on units with an attackable, since the hit conditions read it directly. Idle
        // goes to hit while IsHit is set and returns when it clears; death stays reachable from
        // hit.
        var idleHitBridge = new StateBridge(idle, hit, false);
        idleHitBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForHit);
        this.stateMachine.AddBridge(idleHitBridge);

        var hitIdleBridge = new StateBridge(hit, idle, false);
        hitIdleBridge.Conditions +=
            new StateBridge.ConditionDelegate(ConditionForIdleFromHit);
        this.stateMachine.AddBridge(hitIdleBridge);

        var hitDeathBridge = new StateBridge(hit, dead, false);
        hitDeathBridge.Conditions += new StateBridge.ConditionDelegate(ConditionForDeath);
        this.stateMachine.AddBridge(hitDeathBridge);
    }

    /// <summary>
    /// Returns whether the hit condition is met.
    /// </summary>
    /// <param name="bridge">Bridge that check for its state change.</param>
    /// <returns>Wheter the condition for hit is met.</returns>
    protected bool ConditionForHit(StateBridge bridge)
    {
        return this.monoHolder.attackable.IsHit;
    }

    /// <summary>
    /// Returns whether the hit condition is met.
    /// </summary>
    /// <param name="bridge">Bridge that check for its state change.</param>
    /// <returns>Wheter the condition to finish hit is met.</returns>
    protected bool ConditionForIdleFromHit(StateBridge bridge)
    {
        return !this.monoHolder.attackable.IsHit;
    }

    /// <summary>
    /// Entering birth state.
    /// </summary>
    private void enterBirth()
    {
        this.monoHolder.animatedObject.Play("birth");
        monoHolder.spawnedObject.Birth();
    }

    /// <summary>
    /// Leaving birth state.
    /// </summary>
    private void leaveBirth()
    {
        if (base.GetComponent<Collider>() != null)
        {
            base.GetComponent<Collider>().enabled = true;
        }
    }


    /// <summary>
    /// Entering idle state.
    /// </summary>
    protected virtual void enterIdle()
    {
        // Crossfade over 0.15 into the looping stand clip.
        this.monoHolder.animatedObject.CrossFade("stand", 0.15f);

        if (monoHolder.buffableObject != null)
        {
            monoHolder.buffableObject.enabled = true;
        }
    }

    /// <summary>
    /// Entering death state.
    /// </summary>
    protected virtual void enterDeath()
    {
        if (base.GetComponent<Collider>() != null)
        {
            base.GetComponent<Collider>().enabled = false;
        }

        monoHolder.spawnedObject.Death();

        this.monoHolder.animatedObject.Play("death");

        // Buffs are cleared so none keep acting on a dead unit.
        if (this.monoHolder.buffableObject != null)
        {
            this.monoHolder.buffableObject.RemoveAllOperatingBuffs();
        }

        // SpawnedObject skips animation updates while the action is Dead, so the death clip is
        // advanced once here.
        this.monoHolder.animatedObject.UpdateUnit();
        this.monoHolder.standingObject.die();
    }
}
