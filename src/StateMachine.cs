using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current state and the bridges between states. A bridge that fires moves the machine to
/// its target: the old state has already run OnLeave (State does that), the target is activated,
/// runs OnEnter, and StateChanged gets the old state.
/// </summary>
public class StateMachine
{
	public delegate void StateChangedDelegate(State oldState);

	public StateChangedDelegate StateChanged;

	private State currentState;
	private List<StateBridge> bridges = new List<StateBridge>();

	public StateMachine()
	{
	}

	public StateMachine(State startState)
	{
		currentState = startState;
		if (currentState != null)
		{
			currentState.Activate();
		}
	}

	public State CurrentState
	{
		get { return currentState; }
	}

	public List<StateBridge> Bridges
	{
		get { return bridges; }
	}

	public void AddBridge(StateBridge bridge)
	{
		bridges.Add(bridge);
		bridge.From.addBridge(bridge);
		bridge.Triggers += bridgeTriggered;
		// A bridge added to the current state counts its times from now.
		if (bridge.From == currentState)
		{
			bridge.Activate();
		}
	}

	public void RemoveBridge(StateBridge bridge)
	{
		if (bridge == null)
		{
			return;
		}
		bridges.Remove(bridge);
		bridge.From.RemoveBridge(bridge);
		bridge.Triggers -= bridgeTriggered;
	}

	public void RemoveAllBridges()
	{
		foreach (StateBridge bridge in bridges)
		{
			bridge.From.RemoveBridges();
			bridge.Triggers -= bridgeTriggered;
		}
		bridges.Clear();
	}

	public StateBridge FindBridge(State from, State to)
	{
		return bridges.Find(bridge => bridge.From == from && bridge.Target == to);
	}

	/// <summary>
	/// Enters the start state: it is activated, runs OnEnter, and StateChanged gets the state left,
	/// if any.
	/// </summary>
	public void SetStartState(State state)
	{
		changeState(state, true);
	}

	/// <summary>
	/// Forces the state without a bridge; with notify the old state runs OnLeave, the new one
	/// OnEnter, and StateChanged is called.
	/// </summary>
	public void SetState(State state, bool notify)
	{
		if (notify && currentState != null)
		{
			currentState.OnLeave();
		}
		changeState(state, notify);
	}

	/// <summary>
	/// Checks the bridges of the current state that prove themselves each frame.
	/// </summary>
	public void Update()
	{
		if (currentState != null)
		{
			currentState.proofStateChanges(true);
		}
	}

	private void bridgeTriggered(StateBridge bridge)
	{
		changeState(bridge.Target, true);
	}

	private void changeState(State state, bool notify)
	{
		State oldState = currentState;
		currentState = state;
		currentState.Activate();
		if (notify)
		{
			currentState.OnEnter();
			if (StateChanged != null)
			{
				StateChanged(oldState);
			}
		}
	}
}
