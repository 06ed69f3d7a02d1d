/*
 * Describes a kind of spawner doodad that holds enemy spawn settings next to the usual doodad
 * placement settings. When placement picks a tile, it turns the base doodad template into a
 * SpawnerTemplate that carries those settings on to the placed object.
 */
using UnityEngine;

public class SpawnerGroup : DoodadGroup
{
    private float rangeRadius;
    private int numOfEnemysToSpawn;
    private float spawnInterval;

    private string[] enemyAssetPaths;


    /// <summary>
    /// Placement settings go straight to the base constructor. The last three base arguments are
    /// fixed here, so spawner groups cannot set them.
    /// </summary>
    public SpawnerGroup(float rangeRadius, 
                        int numOfEnemysToSpawn, 
                        float spawnInterval, 
                        string[] enemyAssetPaths,
                        GameObject[] models, 
                        MapBlockMaterial appereance, 
                        DoodadCategory category, 
                        bool placeOnReachable,
                        int sizeInGrid, 
                        int minProtectionLevel, 
                        int groupsToSpawn,
                        int maxGroupSize,
                        float minDistance, 
                        float maxDistance, 
                        bool canOverlap,
                        bool blockGrid) : base(models, appereance, category, placeOnReachable, sizeInGrid, minProtectionLevel, groupsToSpawn, maxGroupSize, minDistance, maxDistance, canOverlap, blockGrid, null, new TerrainTexture[]{}, -1)
    {
        this.rangeRadius = rangeRadius;
        this.numOfEnemysToSpawn = numOfEnemysToSpawn;
        this.spawnInterval = spawnInterval;
        this.enemyAssetPaths = enemyAssetPaths;
    }

    public override DoodadTemplate generateDoodadTemplate(DoodadTile center)
    {
        // The base template is built only to reuse its model, scale and section. The returned
        // SpawnerTemplate takes its place and points back at this group and the given tile.
        DoodadTemplate template = base.generateDoodadTemplate(center);

        return new SpawnerTemplate(rangeRadius,
                                   numOfEnemysToSpawn,
                                   spawnInterval,
                                   enemyAssetPaths,
                                   template.gameObject,
                                   this,
                                   center,
                                   template.scale){ section = template.section };
    }

}
