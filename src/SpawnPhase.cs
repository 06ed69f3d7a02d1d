/*
 * Holds one spawn phase's points and, at runtime, its minions; AllDead is true only after
 * hasSpawned is set and the minions list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpawnPhase
{
    public List<Transform> spawnPoints;

    [System.NonSerialized]
    public bool hasSpawned;

    [System.NonSerialized]
    public List<GameObject> minions = new List<GameObject>();

    public bool AllDead
    {
        get { return hasSpawned && minions.Count == 0; }
    }
}
