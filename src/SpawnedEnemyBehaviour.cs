/*
 * Runs a spawned enemy through a birth state before its normal states. AwakeUnit turns following
 * off, and StartUnit makes birth the start state, bridges it to idle using the birth clip's length
 * and removes the unit from the attackables. LeaveBirth restores both, so during birth the unit
 * neither follows nor can be targeted. Once the unit is dead and no animation is playing, its
 * Spawnable is removed.
 */
using System;
using UnityEngine;

public class SpawnedEnemyBehaviour : EnemyBehaviour
{
    /// <summary>
    /// Reference to birth state.
    /// </summary>
    private State birth;

    /// <inheritdoc />
    public override void AwakeUnit()
    {
        base.AwakeUnit();
        this.monoHolder.followBehaviour.FollowActive = false;
    }

    /// <inheritdoc />
    public override void StartUnit()
    {
        base.GetComponent<MovingObject>().FaceToAutoFollowTarget();

        birth = new State("birth");

        // The bridge to idle is built with the length of the "birth" clip, the same clip
        // EnterBirth plays.
        StateBridge birthIdleBridge = new StateBridge(birth, idle, true, 0, this.monoHolder.animatedObject.GetLength("birth"));
        stateMachine.AddBridge(birthIdleBridge);

        birth.OnEnter += new State.OnEnterDelegate(EnterBirth);
        birth.OnLeave += new State.OnLeaveDelegate(LeaveBirth);

        this.stateMachine.SetStartState(birth);

        Game.UnitManager.removeFromAttackables(this.monoHolder.attackable);
    }

    /// <inheritdoc />
    public override void UpdateUnit()
    {
        base.UpdateUnit();

        // Removal waits until the death animation has stopped playing, so the clip is seen in full
        // before the object goes.
        if (this.monoHolder.interactiveObject.CurrentAction == ActionState.Dead && !this.monoHolder.animatedObject.IsPlaying)
        {
            base.GetComponent<Spawnable>().Remove();
        }
    }

    /// <summary>
    /// Set state on unit on state change in <see cref="StateMachine{TState}"/>.
    /// </summary>
    /// <param name="oldState">Reference to the previous state.</param>
    protected override void onStateChangeHandler(State oldState)
    {
        if (this.stateMachine.CurrentState == this.birth)
        {
            // The birth state's name "birth" is not parsed but mapped to Sleep here. Every other
            // state's name must match an ActionState member exactly, because Enum.Parse is
            // case-sensitive by default and throws on no match.
            this.monoHolder.interactiveObject.CurrentAction = ActionState.Sleep;
        }
        else
        {
            this.monoHolder.interactiveObject.CurrentAction =
                (ActionState)Enum.Parse(typeof(ActionState), this.stateMachine.CurrentState.Name);
        }
    }

    /// <summary>
    /// Entering birth state.
    /// </summary>
    private void EnterBirth()
    {
        this.monoHolder.animatedObject.Play("birth");
    }

    /// <summary>
    /// Leaving birth state.
    /// </summary>
    private void LeaveBirth()
    {
        this.monoHolder.followBehaviour.FollowActive = true;
        Game.UnitManager.addToAttackables(this.monoHolder.attackable);
    }
}
