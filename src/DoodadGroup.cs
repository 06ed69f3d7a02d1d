/*
 * Describes one kind of doodad cluster for the generator: the prefabs to pick from, the material,
 * protection level and terrain textures a tile must match, the footprint, the cluster count and
 * size, the spacing, and how placed tiles are marked. The two shorter constructors forward to the
 * full one with an empty avoid list and groupId -1. The generator later sets groupId to the
 * group's index and calls generateDoodadTemplate for each placed doodad. DoodadInfo holds per-tile
 * flags and a position with its cell centre.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DoodadGroup
{
    /// <summary>
    /// Stays -1 until the generator numbers the groups; chunks split from one group share its id.
    /// </summary>
    public int groupId = -1;
    /// <summary>
    /// Set by the generator after this group's first cluster is placed.
    /// </summary>
    public bool spawned = false;
    public GameObject[] models;
    public MapBlockMaterial appereance;
    public DoodadCategory category;
    public bool placeOnReachable;

    /// <summary>
    /// Side length of the square footprint in grid tiles.
    /// </summary>
    public int sizeInGrid = 1;
    public int minProtectionLevel = 1;
    /// <summary>
    /// Doodads per cluster, the centre included.
    /// </summary>
    public int maxGroupSize = 1;
    /// <summary>
    /// Number of clusters to try to place.
    /// </summary>
    public int groupsToSpawn = 1;
    public float minDistance = 1;
    /// <summary>
    /// Truncated to whole tiles when neighbours are searched.
    /// </summary>
    public float maxDistance = 1;
    public bool canOverlap;
    public TerrainTexture groundTexture;
    public LevelSection populatedSection;
    public bool blockGrid;
    public bool ignoreBlocked;
    public int rotationSteps = 0;
    public bool isCentered;
    /// <summary>
    /// Tiles under this group's doodads are marked reachable when placed.
    /// </summary>
    public bool markedAsReachable;
    public Range3 rotationRange = new Range3(Vector3.zero, Vector3.zero);

    /// <summary>
    /// A private list, filled by copying, so later changes to a passed array don't reach it.
    /// </summary>
    private List<TerrainTexture> texturesToAvoid = new List<TerrainTexture>();

    public DoodadGroup(GameObject[] models, MapBlockMaterial appereance, DoodadCategory category, bool placeOnReachable, int sizeInGrid, int minProtectionLevel, int groupsToSpawn, int maxGroupSize,
        float minDistance, float maxDistance, bool canOverlap = false, bool blockGrid = true)
        : this(models, appereance, category, placeOnReachable, sizeInGrid, minProtectionLevel, groupsToSpawn, maxGroupSize, minDistance, maxDistance, canOverlap, blockGrid, null, new TerrainTexture[0], -1)
    { }
    public DoodadGroup(GameObject[] models, MapBlockMaterial appereance, DoodadCategory category, bool placeOnReachable, int sizeInGrid, int minProtectionLevel, int groupsToSpawn, int maxGroupSize,
        float minDistance, float maxDistance, bool canOverlap, bool blockGrid, TerrainTexture texture)
        : this(models, appereance, category, placeOnReachable, sizeInGrid, minProtectionLevel, groupsToSpawn, maxGroupSize, minDistance, maxDistance, canOverlap, blockGrid, texture, new TerrainTexture[0], -1)
    { }
    public DoodadGroup(GameObject[] models, MapBlockMaterial appereance, DoodadCategory category, bool placeOnReachable, int sizeInGrid, int minProtectionLevel, int groupsToSpawn, int maxGroupSize, 
        float minDistance, float maxDistance, bool canOverlap, bool blockGrid, TerrainTexture texture, TerrainTexture[] texturesToAvoid, int groupId = -1)
    {
        this.models = models;
        this.appereance = appereance;
        this.category = category;
        this.placeOnReachable = placeOnReachable;
        this.sizeInGrid = sizeInGrid;
        this.minProtectionLevel = minProtectionLevel;
        this.groupsToSpawn = groupsToSpawn;
        this.maxGroupSize = maxGroupSize;
        this.minDistance = minDistance;
        this.maxDistance = maxDistance;
        this.canOverlap = canOverlap;
        this.blockGrid = blockGrid;
        this.groundTexture = texture;
        this.texturesToAvoid.AddRange(texturesToAvoid);
        this.groupId = groupId;
    }

    public virtual DoodadTemplate generateDoodadTemplate(DoodadTile center)
    {
        // The integer Range excludes the upper bound, so every model index can be chosen.
        int randomIndex = UnityEngine.Random.Range(0, models.Length);

        GameObject spawnable = models[randomIndex];

        DoodadTemplate doodad = new DoodadTemplate(spawnable, this, center);

        // Carries the group's section over, which may be null.
        doodad.section = this.populatedSection;

        return doodad;
    }

    public List<TerrainTexture> TexturesToAvoid
    {
        // Returns the live list, so callers can change it.
        get { return texturesToAvoid; }
    }

    public void setTexturesToAvoid(params TerrainTexture[] textures)
    {
        // Appends to the textures already held rather than replacing them.
        this.texturesToAvoid.AddRange(textures);
    }
}

public class DoodadInfo
{
    public bool doodadPlaced;
    public bool reachable;
    public bool blockAllDoodads;
    public int protectionLevel;
    public MapCellType cellType;
    public Vector2 position;

    public DoodadInfo() { }

    public Vector2 Center
    {
        get
        {
            // Adding 0.5 on each axis gives the middle of the unit cell whose corner is position.
            return new Vector2(this.position.x + 0.5f, this.position.y + 0.5f);
        }
    }
}
