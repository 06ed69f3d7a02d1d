/*
 * Carries one spawner's enemy settings from its group to the placed object. After the base
 * template applies the common values, assignCustomValues copies the section onto the instance's
 * SpawnerItem and the spawn settings onto its MobSpawner.
 */
using UnityEngine;

public class SpawnerTemplate : DoodadTemplate
{
    private float rangeRadius;
    private int numOfEnemysToSpawn;
    private float spawnInterval;

    private string[] enemyAssetPaths;

    public SpawnerTemplate(float rangeRadius,
                           int numOfEnemysToSpawn,
                           float spawnInterval,
                           string[] enemyAssetPaths,
                           GameObject model,
                           DoodadGroup group,
                           DoodadTile tile,
                           float scale) : base(model, group, tile, scale)
    {
        this.rangeRadius = rangeRadius;
        this.numOfEnemysToSpawn = numOfEnemysToSpawn;
        this.spawnInterval = spawnInterval;
        this.enemyAssetPaths = enemyAssetPaths;
    }

    public override void assignCustomValues(GameObject instance)
    {
        base.assignCustomValues(instance);
        // The instance must carry both SpawnerItem and MobSpawner components. If either is
        // missing, GetComponent returns null and the assignment throws.
        instance.GetComponent<SpawnerItem>().Section = section;

        MobSpawner spawner = instance.GetComponent<MobSpawner>();
        spawner.paths = EnemyAssetPaths;
        spawner.numOfMobsToSpawn = NumOfEnemysToSpawn;
        spawner.rangeRadius = RangeRadius;
        spawner.spawnInterval = SpawnInterval;

    }

    /// <summary>
    /// These accessors are read-only, and the backing fields are set only in the constructor, so
    /// the values stay fixed for the template's lifetime.
    /// </summary>
    public int NumOfEnemysToSpawn
    {
        get { return numOfEnemysToSpawn; }
    }

    public float RangeRadius
    {
        get { return rangeRadius; }
    } 

    public float SpawnInterval
    {
        get { return spawnInterval; }
    }

    public string[] EnemyAssetPaths
    {
        get { return enemyAssetPaths; }
    }
}
