/*
 * Base for unit scripts whose setup and per-frame work run through AwakeUnit and UpdateUnit.
 * AwakeUnit fetches the MonoHolder and builds a state machine that reports changes to the subclass
 * handler. UpdateUnit then has the current state check for changes each frame.
 */
using UnityEngine;

public abstract class UnitBehaviour : MonoBehaviour
{
    protected StateMachine stateMachine;
    protected MonoHolder monoHolder;

    #region getter & setter

    public State CurrentState
    {
        get
        {
            if (stateMachine == null || stateMachine.CurrentState == null)
                return null;
            else
                return stateMachine.CurrentState;
        }
    }

    #endregion





    #region virtual methods

    public virtual void AwakeUnit()
    {
        monoHolder = this.GetComponent<MonoHolder>();
        stateMachine = new StateMachine();
        stateMachine.StateChanged = this.onStateChangeHandler;
    }

    public virtual void StartUnit()
    {

    }

    public virtual void UpdateUnit()
    {
        // AwakeUnit must have run and a current state must be set, otherwise this line throws.
        stateMachine.CurrentState.proofStateChanges();
    }

    public virtual void DrawGUIUnit()
    {

    }

    #endregion

    #region abstract methods


    protected abstract void onStateChangeHandler(State oldState);
    #endregion
}
