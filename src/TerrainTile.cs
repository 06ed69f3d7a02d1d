/*
 * Represents one terrain tile: four corner nodes and grid coordinates, plus pattern name, rotation
 * and ground/deep flags that callers set. The constructor records the corner with the lowest
 * height.
 */
using UnityEngine;

public class TerrainTile
{
    private TerrainNode[] nodes;
    private int x;
    private int y;
    private TerrainNode lowestNode;
    private int rot;
    private string patternName;
    private bool isGround;
    private bool isDeep;

    /// <summary>
    /// nodes needs at least four entries. Strict comparison means ties keep the earlier node.
    /// </summary>
    public TerrainTile(TerrainNode[] nodes, int x, int y, bool walkable = false)
    {
        this.nodes = nodes;
        this.x = x;
        this.y = y;
        lowestNode = nodes[0];
        for (int i = 1; i < 4; i++)
        {
            if (nodes[i].position.y < lowestNode.position.y)
            {
                lowestNode = nodes[i];
            }
        }
    }

    public TerrainNode LowestNode { get { return lowestNode; } }
    /// <summary>
    /// Returns the stored array itself, so changes to it are seen by the tile.
    /// </summary>
    public TerrainNode[] Nodes { get { return nodes; } }
    public int X { get { return x; } }
    public int Y { get { return y; } }
    public string PatternName { get { return patternName; } set { patternName = value; } }
    public int Rot { get { return rot; } set { rot = value; } }
    public bool IsGround { get { return isGround; } set { isGround = value; } }
    public bool IsDeep { get { return isDeep; } set { isDeep = value; } }
}
