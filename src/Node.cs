/*
 * Represents one tile in an A* search, holding the cost from the start along its parent chain plus
 * a heuristic toward the target.
 */
using System;
using UnityEngine;

public class Node
{
    public Tile tile;

    public Node parentNode;

    public float gCost;

	private const float turnCost = 0.0f;
    /// <summary>
    /// Index 0 to 7 into the pathfinder's neighbour offsets for the step that reached this node.
    /// </summary>
    public int direction =-1;

    /// <summary>
    /// The manhattan dist * 2
    /// </summary>
    private float hCost;

    public bool visited;

	public Node(Tile tile, Vector2 target, int dir) : this(tile, target, dir, null) {}

    public Node(Tile tile, Vector2 target, int dir, Node parentNode)
    {
        this.tile = tile;
        this.direction = dir;
        if (parentNode != null)
        {
            this.parentNode = parentNode;
            gCost = parentNode.gCost;

            // Straight steps cost 1 and diagonal ones 1.414; the next line adds turnCost only when
            // the direction changes other than reversing ((d + 4) % 8), and with turnCost 0 it
            // adds nothing.
            gCost += (tile.GridPos.x == parentNode.tile.GridPos.x || tile.GridPos.y == parentNode.tile.GridPos.y) ? 1.0f : 1.414f;
            gCost += this.direction == parentNode.direction || (this.direction+4) % 8 == parentNode.direction ? 0.0f : turnCost;
        }
        
        // Example: tile (3, 4) and target (6, 8) give (3 + 4) × 2 = 14.
        hCost = (Math.Abs(tile.GridPos.x - target.x) + Math.Abs(tile.GridPos.y - target.y))*2;
    }

    public void recalcParent(Node node, int newDir)
    {
        float newG = node.gCost;

        newG += (tile.GridPos.x == node.tile.GridPos.x || tile.GridPos.y == node.tile.GridPos.y) ? 1.0f : 1.414f;
        newG += newDir == node.direction || (newDir+4)%8 == node.direction ? 0.0f : turnCost;

        // The parent changes only on a strictly lower cost; hCost stays, since tile and target are
        // unchanged.
        if (newG < gCost)
        {
            gCost = newG;
            parentNode = node;
        }
    }

    public float TotalCosts { get { return gCost + hCost; } }

    public bool HasParentNode { get { return parentNode != null; } }

    public override string ToString()
    {
        return "" + tile.GridPos.x + "_" + tile.GridPos.y;
    }
}
