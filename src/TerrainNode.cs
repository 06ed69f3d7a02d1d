/*
 * Represents one terrain grid point: type, texture, material, world position, normal, and path and
 * debug flags. Static helpers convert between world and grid coordinates using the shared tile
 * size.
 */
using UnityEngine;

public class TerrainNode
{
	public TerrainType type;
	public TerrainTexture texture;
    public MapBlockMaterial material;
    public Vector3 position;
	public Vector3 normal;
	public bool isPath;
    public bool isOriginalPath;
    public bool isCenter;

    public bool denyPerforate;

    public Color debugColor = Color.clear;

	public TerrainNode(TerrainType type, TerrainTexture texture, Vector3 position, Vector3 normal, MapBlockMaterial material)
	{
        this.type = type;
        this.texture = texture;
        this.material = material;
        this.position = position;
        this.normal = normal;		
	}

    /// <summary>
    /// With TileSize 4, world x 6.7 becomes 6, then (6 + 2) / 4 = 2; int casts truncate toward
    /// zero, so negative positions round differently from floor.
    /// </summary>
    public static Vector2 World2Grid(Vector3 worldPos)
	{
		int nodesize = TerrainManager.Instance.TileSize;
		int xpos = ((int)worldPos.x + nodesize / 2) / nodesize;
		int ypos = ((int)worldPos.z + nodesize / 2) / nodesize;

        return new Vector2(xpos, ypos);
	}

    /// <summary>
    /// Grid 2 maps back to 2 * 4 - 2 = 6; the returned height is always 0.
    /// </summary>
    public static Vector3 Grid2World(Vector2 gridPos)
	{
        int nodesize = TerrainManager.Instance.TileSize;

		int xpos = (int)gridPos.x * nodesize - nodesize / 2;
		int zpos = (int)gridPos.y * nodesize - nodesize / 2;
	
		return new Vector3(xpos, 0, zpos);
	}

    public Vector2 GridPos
    {
        get { return World2Grid(position); }
        // Assigning a grid position also resets the node's height to 0.
        set { position = Grid2World(value); }
    }
}
