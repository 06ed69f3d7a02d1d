/*
 * Holds the shared terrain state as a lazily created singleton: tiles, nodes, map cells and tile
 * size. Position queries snap world x and z to the tile grid, then blend the height or normal of
 * that tile's four nodes. Callers fill Tiles, Nodes and MapCells before querying. Reset swaps in a
 * fresh, empty instance. Debug gizmo drawing and a map sanity check are included.
 */
using UnityEngine;

public class TerrainManager {
    private static TerrainManager instance;

    private TerrainTile[,] terrainTiles;
    private TerrainNode[,] nodes;
    private MapCell[,] map;
    private int tileSize;
    private int halfTileSize;

	public TerrainManager() {}

    public static TerrainManager Instance
    {
        get
        {

            // First access creates an instance with an empty tile array and tile size 4, the same
            // state Reset produces.
            if (instance == null)
            {
                instance = new TerrainManager();
                instance.Tiles = new TerrainTile[,]{};
                instance.TileSize = 4;
            }

            return instance;
        }
    }


    /// <summary>
    /// Objects that already hold the old instance keep using it.
    /// </summary>
    public static void Reset()
    {
        instance = new TerrainManager();
        instance.Tiles = new TerrainTile[,] { };
        instance.TileSize = 4;
    }


    public TerrainTile[,] Tiles
    {
        get { return terrainTiles; }
        set { terrainTiles = value; }
    }
    public TerrainNode[,] Nodes
    {
        get { return nodes; }
        set { nodes = value; }
    }
    public MapCell[,] MapCells
    {
        get { return map; }
        set { map = value; }
    }
    /// <summary>
    /// The setter keeps halfTileSize in step using integer division, so a size of 5 gives 2.
    /// </summary>
    public int TileSize
    {
        get { return tileSize; }
        set
        {
            tileSize = value;
            halfTileSize = tileSize / 2;
        }
    }
    
    


    /// <summary>
    /// Goes through World2Grid, which truncates; positions outside the grid index out of range.
    /// </summary>
    public TerrainNode NodeAt(Vector3 worldPos)
    {
        Vector2 p = TerrainNode.World2Grid(worldPos);
        return nodes[(int)p.y, (int)p.x];
    }

    /// <summary>
    /// Adding half a tile before flooring centres tiles on the -2 node offset: with size 4, x 5.9
    /// gives floor(7.9 / 4) = 1, and x -2.1 gives -1. IsOnMap tests the same mapping.
    /// </summary>
    public TerrainTile TileAt(Vector3 position)
    {
        int x = Mathf.FloorToInt((position.x + halfTileSize) / tileSize);
        int y = Mathf.FloorToInt((position.z + halfTileSize) / tileSize);
        return terrainTiles[y, x];
    }

    public bool IsOnMap(Vector3 position)
    {
        int x = Mathf.FloorToInt((position.x + halfTileSize) / tileSize);
        int y = Mathf.FloorToInt((position.z + halfTileSize) / tileSize);

        // Checks the same indices TileAt would use against the tile array's bounds.
        return x >= 0 && y >= 0 && y < terrainTiles.GetLength(0) && x < terrainTiles.GetLength(1);
    }


    /// <summary>
    /// posInTile is the fraction across the tile; with size 4, x = 5 in tile X = 1 gives (5 + 2 -
    /// 4) / 4 = 0.75.
    /// </summary>
    public float HeightAt(Vector3 position)
    {
        TerrainTile t = TileAt(position);

        Vector2 posInTile = new Vector2(
            (position.x + halfTileSize - t.X * tileSize) / tileSize,
            (position.z + halfTileSize - t.Y * tileSize) / tileSize
        );

        return CalculateHeight(t.Nodes, posInTile);
    }

    public Vector3 NormalAt(Vector3 position)
    {
        TerrainTile t = TileAt(position);

        Vector2 posInTile = new Vector2(
            (position.x + halfTileSize - t.X * tileSize) / tileSize,
            (position.z + halfTileSize - t.Y * tileSize) / tileSize
        );

        return CalculateNormal(t.Nodes, posInTile);
    }

    /// <summary>
    /// Nodes 0 and 2, then 1 and 3, are blended along y, then the two results along x. Corner
    /// heights 0, 4, 0, 4 at x = 0.25 give 1.
    /// </summary>
    private float CalculateHeight(TerrainNode[] nodes, Vector2 coords)
    {
        // y = 0 ? lower
        // y = 1 ? upper
        float h0 = Mathf.Lerp(nodes[0].position.y, nodes[2].position.y, coords.y);
        float h1 = Mathf.Lerp(nodes[1].position.y, nodes[3].position.y, coords.y);

        // x = 0 ? left
        // x = 1 ? right        
        return Mathf.Lerp(h0, h1, coords.x);
    }

    /// <summary>
    /// The blended normal is not renormalized, so between differing normals it can be shorter than
    /// unit length.
    /// </summary>
    private Vector3 CalculateNormal(TerrainNode[] nodes, Vector2 coords)
    {
        // y = 0 ? lower
        // y = 1 ? upper
        Vector3 h0 = Vector3.Lerp(nodes[0].normal, nodes[2].normal, coords.y);
        Vector3 h1 = Vector3.Lerp(nodes[1].normal, nodes[3].normal, coords.y);

        // x = 0 ? left
        // x = 1 ? right        
        return Vector3.Lerp(h0, h1, coords.x);
    }

    /// <summary>
    /// Draws one cube per cell at height 8, coloured by cell type; later checks override earlier
    /// ones, so center nodes show red. It reads nodes with the map's indices.
    /// </summary>
    public void DrawMapTypes()
    {

        for (int y = 0; y < map.GetLength(0); y++)
        {
            for (int x = 0; x < map.GetLength(1); x++)
            {

                if (map[y, x].type == MapCellType.Border) Gizmos.color = Color.blue;
                if (map[y, x].type == MapCellType.BorderVisible) Gizmos.color = Color.green;
                if (map[y, x].type == MapCellType.BorderHidden) Gizmos.color = Color.yellow;
                if (map[y, x].type == MapCellType.Reserved) Gizmos.color = Color.black;
                if (map[y, x].type == MapCellType.Empty) Gizmos.color = Color.cyan;
                if (nodes[y, x].isCenter) Gizmos.color = Color.red;

                Vector2 pos = new Vector2((x * 4) - 2, (y * 4) - 2);
                Gizmos.DrawCube(new Vector3(pos.x, 8, pos.y), Vector3.one);
            }
        }
    }

    /// <summary>
    /// Skips empty nodes. Precedence runs type colour, then path grey, center red, magenta for
    /// both, then any non-clear debugColor.
    /// </summary>
    public void DrawTerrainNodes()
    {
        for (int y = 0; y < nodes.GetLength(0); y++)
        {
            for (int x = 0; x < nodes.GetLength(1); x++)
            {
                if (nodes[y, x].type != TerrainType.Empty)
                {
                    if (nodes[y, x].type == TerrainType.Cliff) Gizmos.color = Color.blue;
                    if (nodes[y, x].type == TerrainType.CliffDeep) Gizmos.color = Color.yellow;
                    if (nodes[y, x].type == TerrainType.Wall) Gizmos.color = Color.green;
                    if (nodes[y, x].type == TerrainType.WallDeep) Gizmos.color = Color.cyan;
                    if (nodes[y, x].type == TerrainType.Ground) Gizmos.color = Color.black;
                    if (nodes[y, x].isOriginalPath) Gizmos.color = Color.gray;
                    if (nodes[y, x].isCenter) Gizmos.color = Color.red;
                    if (nodes[y, x].isOriginalPath && nodes[y, x].isCenter) Gizmos.color = new Color(1f, 0, 1);
                    
                    if (nodes[y, x].debugColor != Color.clear)
                    {
                        Gizmos.color = nodes[y, x].debugColor;
                    }

                    Vector2 pos = new Vector2((x * 4) - 2, (y * 4) - 2);
                    Gizmos.DrawCube(new Vector3(pos.x, 8, pos.y), Vector3.one);
                }
            }
        }
    }

    /// <summary>
    /// Stops at the first problem and logs it. Problems are any Border cell left in the map, or a
    /// Reserved cell on the outer row or column.
    /// </summary>
    public bool IsErrorInMap()
    {
        int w = map.GetLength(1);
        int h = map.GetLength(0);

        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                if (map[y, x].type == MapCellType.Border)
                {
                    Debug.LogError("FOUND A BORDER");
                    return true;
                }
            }
        }


        // test walls

        for (int y = 0; y < h; y++)
        {
            if (map[y, 0].type == MapCellType.Reserved)
            {
                Debug.LogError("FOUND AN OPEN WALL!");
                return true;
            }

            if (map[y, w - 1].type == MapCellType.Reserved)
            {
                Debug.LogError("FOUND AN OPEN WALL!");
                return true;
            }
        }


        for (int x = 0; x < w; x++)
        {
            if (map[0, x].type == MapCellType.Reserved)
            {
                Debug.LogError("FOUND AN OPEN WALL!");
                return true;
            }

            if (map[h - 1, x].type == MapCellType.Reserved)
            {
                Debug.LogError("FOUND AN OPEN WALL!");
                return true;
            }
        }

        return false;
    }
}
