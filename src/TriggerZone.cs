using System.Collections.Generic;
using UnityEngine;

// Trigger zone component that supports arbitrary conditions and multiple players.
// This isn't necessarily more performant than manual trigger detection, but it's much handier to use.
public class TriggerZone : MonoBehaviour
{
    public delegate bool ShouldTriggerHandler(TriggerZone zone, Player player);
    public delegate void TriggerHandler(TriggerZone zone, Player player);
    public ShouldTriggerHandler shouldTrigger;
    public TriggerHandler trigger;

    List<Player> players = new List<Player>();
    // Number of each player's colliders currently inside the zone.
    Dictionary<Player, int> colliderCounts = new Dictionary<Player, int>();

    // Check triggers not every frame, but every Nth frame.
    const int framesUntilCheck = 5;
    int ticker = 0;

    /// <summary>
    /// Unity does not serialize delegates, so handlers come from code; one assigned after Awake
    /// replaces this default.
    /// </summary>
    void Awake() {
        // If a condition handler wasn't assigned - set it to always true. 
        if (shouldTrigger == null)
            shouldTrigger = TriggerAlways;

        // Make sure this is a trigger collider.
        var collider = GetComponent<Collider>();
        if (collider != null)
        {
            collider.isTrigger = true;
        }
        else
        {
            // If we don't have a collider attached - create a new one - a 10x10x10m box.
            var newCollider = gameObject.AddComponent<BoxCollider>();
            // Size is in local units, so the transform's scale still applies.
            newCollider.size = new Vector3(10, 10, 10);
            newCollider.isTrigger = true;
        }
    }
    
    void Update()
    {
        // ticker runs 1 to 5 and then resets, so checks land on frames 5, 10, 15 and it never
        // overflows.
        ticker++;
        // Only check triggers every Nth frame.
        if (ticker % framesUntilCheck == 0)
        {
            ticker = 0;    
            CheckTrigger(); 
        }
    }

    void CheckTrigger() {
        // trigger has no default, so the zone does nothing until one is assigned.
        if (shouldTrigger == null || trigger == null)
            return;

        // Loop for all players that are colliding with this zone and see if we need to trigger. 
        for (int i = 0; i < players.Count; i++)
        {
            var player = players[i];

            if (shouldTrigger(this, player))
            {
                trigger(this, player);      
            }
        }
    }

    bool TriggerAlways(TriggerZone zone, Player player) {
        return true;
    }

    // To add to the given players collection.
    void OnTriggerEnter(Collider collider)
    {
        Player player = collider.GetComponent<Player>();
        if (player != null)
        {
            // A player with several colliders raises this once per collider; the check keeps a
            // single entry.
            int count;
            colliderCounts.TryGetValue(player, out count);
            colliderCounts[player] = count + 1;
            if (!players.Contains(player)) {
                players.Add(player);
            }
        }
    }

    // To remove from the given players collection.
    void OnTriggerExit(Collider collider)
    {
        Player player = collider.GetComponent<Player>();
        if (player != null)
        {
            int count;
            if (colliderCounts.TryGetValue(player, out count) && count > 1)
            {
                colliderCounts[player] = count - 1;
                return;
            }
            colliderCounts.Remove(player);
            if (players.Contains(player))
            {
                players.Remove(player);
            }
        }
    }
}
