/*
 * Ties a spawned object to the MobSpawner that created it and records when it appeared, so the
 * spawner is told once when the object is removed or destroyed.
 */
using UnityEngine;


public class Spawnable : MonoBehaviour {
    private MobSpawner spawner;
    private float birthTime;
    private bool isRemovedFromSpawner;
	public Spawnable ()
	{
	}

    public void Init(MobSpawner source)
    {
        spawner = source;
        birthTime = Time.time;
    }

    public void Remove()
    {
        if (spawner != null)
        {
            RemoveFromSpawner();
        }
        else
        {
            Destroy(this.gameObject);
        }


    }

    private void RemoveFromSpawner()
    {
        isRemovedFromSpawner = true;
        spawner.RemoveMob(this.gameObject);
        // Clearing the reference stops OnDestroy from notifying the spawner a second time.
        spawner = null;
    }

    public float LifeTime
    {
        get
        {
            return Time.time - birthTime;
        }
    }

    void OnDestroy()
    {
        if (spawner != null && !isRemovedFromSpawner)
        {
            RemoveFromSpawner();
        }
    }

    public bool WasSpawnedByMobSpawner
    {
        // This stays true after removal, because isRemovedFromSpawner outlives the cleared
        // reference.
        get { return spawner != null || isRemovedFromSpawner; }
    }
}
