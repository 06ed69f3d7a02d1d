using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This Spawner will spawn mobs to a given area. You can either spawn them endless or
/// spawn more waves of them when the old are dead.
/// One can also specify a fixed position where he can see how much mobs will come at the player.
/// </summary>
public class MobSpawnerArea : MobSpawner
{
    public List<Transform> spawnPositions = null;

    #region Dynamic Mobspawner
    //Gets random Position from assigned list
	protected override Vector3? GetSpawnPosition()
    {
		if (spawnPositions == null || spawnPositions.Count == 0) return null;
		// Picks one listed transform at random; with an empty or unset list no mob spawns this
		// tick.
		Transform trans = ListExtensions.PickRandom(this.spawnPositions);
        return trans.position;
    }

	/// <summary>
	/// In this spawner the cap on living mobs always applies, not only with endlessSpawning.
	/// </summary>
	protected override bool CanSpawnNow() {
		//dont spawn if we reached the max. amount spawned at same time
		return this.Count < this.numOfMobsToSpawn;
	}

	/// <summary>
	/// Returning false keeps the spawner running until it is stopped or the player walks out of
	/// range.
	/// </summary>
	protected override bool ShouldEndNow() {
		//Spawn should never end
		return false;
	}
    #endregion

    #region Bossfights
    public void SpawnAll(float waitTime)
    {
        StartCoroutine(SpawnAllHandler(waitTime));
    }

    /// <summary>
    /// Spawns one mob at every listed position after the delay, ignoring the living-mob cap and the
    /// spawn timer.
    /// </summary>
    IEnumerator SpawnAllHandler(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        for (int i = 0; i < spawnPositions.Count; i++)
        {           
            this.SpawnMobAtPos(spawnPositions[i].position);
        }
    }
    #endregion
}
