/*
 * Describes one grid cell: its grid position, its world corner and centre, a coarser node
 * coordinate, and which object, if any, blocks it. Because Tile is a struct, BlockBy and Unblock
 * change only the instance they are called on, so callers must apply them to the stored element
 * rather than to a copy.
 */
using UnityEngine;


public struct Tile
{
    public float size;
    public Vector2 gridPos;
    public Vector3 worldPos;
    public Vector3 center;
    public Vector2 nodePos;
    public bool blocked;
    public bool permaBlocked;
    public StandingObject blockedBy; //object that is blocking the tile

    public void Init(int gridX, int gridY, float tileSize)
    {
        this.size = tileSize;
        gridPos.x = gridX;
        gridPos.y = gridY;
        blocked = false;
        blockedBy = null;
        worldPos = new Vector3(gridX * this.size, 0, gridY * this.size);
        center = new Vector3(gridX * this.size + this.size / 2, 0, gridY * this.size + this.size / 2);
        // The node coordinate scales the grid position by size/4, adds 0.5, then rounds half away
        // from zero. For example, gridX 3 with size 2 gives 1.5 + 0.5 = 2.0, which rounds to 2.
        float nodePosX = gridX * this.size / 4 + 0.5f;
        float nodePosY = gridY * this.size / 4 + 0.5f;
        nodePosX = nodePosX < 0 ? (int)(nodePosX - 0.5f) : (int)(nodePosX + 0.5f);
        nodePosY = nodePosY < 0 ? (int)(nodePosY - 0.5f) : (int)(nodePosY + 0.5f);
        nodePos = new Vector2(nodePosX, nodePosY);
    }

    public void BlockBy(StandingObject owner)
    {
        // A null owner is only logged; the tile is still marked as blocked.
        if (owner == null){
            Debug.Log("OWNER IS NULL");
        }
        this.blocked = true;
        this.blockedBy = owner;
    }

    public void Unblock()
    {
        this.blocked = false;
        this.blockedBy = null;
    }


    public bool IsBlocked { get { return blocked; } }
    public StandingObject Owner { get { return blockedBy; } }
    public Vector3 Center { get { return center; } }
    public Vector3 WorldPos { get { return worldPos; } } //Returns absolute position in the world
    public Vector2 GridPos { get { return gridPos; } } //Returns position in the grid of this tile
    public Vector2 NodePos { get { return nodePos; } } //Returns position in the nodes
}
