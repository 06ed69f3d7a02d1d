/*
 * Manages one state of a state machine and its outgoing bridges. Activate records the start time
 * and activates each bridge. proofStateChanges then checks the bridges in list order. The first
 * one that is not blocked, and whose conditions pass or whose lifetime has run out, raises OnLeave
 * and then calls its Triggers.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class State 
{
    public delegate void OnEnterDelegate();
    public delegate void OnLeaveDelegate();

    public OnEnterDelegate OnEnter;
    public OnLeaveDelegate OnLeave;

    private string name;
    private float creationTime;
       

    private List<StateBridge> bridges = new List<StateBridge>();
    
    public State(string name)
    {
        this.name = name;

        // Empty default handlers let OnEnter and OnLeave be invoked without a null check, and
        // callers can add their own handlers.
        OnEnter = new OnEnterDelegate(OnEnterHandler);
        OnLeave = new OnLeaveDelegate(OnLeaveHandler);
    }

    public string Name
    {
        get { return name; }
    }

    public float CreationTime
    {
        get { return creationTime; }
    }

    private void OnEnterHandler()
    {
    }

   
    private void OnLeaveHandler()
    {
    }

    public void addBridge(StateBridge bridge)
    {
        bridges.Add(bridge);
    }

    public void RemoveBridge(StateBridge bridge)
    {
        if (bridges.Contains(bridge))
            bridges.Remove(bridge);
    }

    public void proofStateChanges()
    {
        proofStateChanges(false);
    }

    public void Activate()
    {
        // Time.time at the latest activation, exposed through CreationTime.
        creationTime = Time.time;

        //Register to Bridges;
        for (int i = 0; i < bridges.Count; i++)
        {
                bridges[i].Activate();
        }
    }

    public void RemoveBridges()
    {
        bridges.Clear();
    }

    public void proofStateChanges(bool autoProofOnly)
    {
        for (int i = 0; i < bridges.Count; i++)
        {
            // When autoProofOnly is true, only bridges flagged Autoproof are checked; when it is
            // false, every bridge is checked.
            if (!autoProofOnly || (autoProofOnly && bridges[i].Autoproof))
            {
                bool blocked = bridges[i].IsBlocked();
                bool conditionsMet = proofAllConditions(bridges[i]);
                bool lifetimeExceeded = bridges[i].proofLifeTime();
                // All three checks run before this test. OnLeave fires before the bridge's
                // Triggers, and the break means at most one bridge fires per call, so the earlier
                // bridge in the list wins.
                if(!blocked && (conditionsMet || lifetimeExceeded))
                {
                    OnLeave();
                    bridges[i].Triggers(bridges[i]);
                    break;
                }
            }
        }
    }

    private bool proofAllConditions(StateBridge bridge)
    {
        Delegate[] delegates = bridge.ConditionDelegates;
        // A condition list with exactly one entry counts as not met, so such a bridge can fire
        // only through its lifetime. Otherwise every delegate must return true, and the first
        // false one ends the check.
        if (delegates.Length == 1)
        {
            return false;
        }
        else
        {
            foreach (StateBridge.ConditionDelegate d in delegates)
            {
                if (!d(bridge))
                {
                    return false;
                }
            }

        }
        return true;
    }

    public override string ToString()
    {
        return string.Format("[{0}]", Name);
    }
}
