/*
 * Holds a square block of tiles, tilesPerRow on a side, centred on a grid position, and maps
 * absolute grid positions to array indices by subtracting the block's corner. CreateGrid must run
 * before lookups return tiles with set positions; it refills every tile and marks as permanently
 * blocked any tile whose terrain node is in range and not ground. BlockTile and UnblockTile lock
 * on the Grid instance itself, the same object GridManager.CreateNewGrid locks on, so rebuilding
 * and blocking do not interleave.
 */
using UnityEngine;

public class Grid
{
    #region Members
    private Vector2 center;

    /// <summary>
    /// Absolute grid position of array index [0, 0]; AbsoluteToRelative subtracts it.
    /// </summary>
    private Vector2 start;
    private float tileSize;
    private int tilesPerRow;
    private Tile[,] grid;
    #endregion Members

    #region Setup
    public Grid(float tileSize, int tilesPerRow)
    {
        this.tileSize = tileSize;
        this.tilesPerRow = tilesPerRow;

        // Indexed [x, y] by relative position; tile fields stay unset until CreateGrid runs.
        grid = new Tile[tilesPerRow, tilesPerRow];
    }

    public void CreateGrid(Vector2 center)
    {
        TerrainNode[,] nodes = TerrainManager.Instance.Nodes;
        int noderows = nodes.GetLength(0);
        int nodecolumns = nodes.GetLength(1);

        this.center = center;
        // Integer division: with 30 tiles per row the corner sits 15 tiles below and left of the
        // center, e.g. center (100, 50) gives start (85, 35), so index [15, 15] is the center
        // tile.
        start = center;
        start.x -= tilesPerRow / 2;
        start.y -= tilesPerRow / 2;

        for (int y = 0; y < tilesPerRow; y++)
        {
            for (int x = 0; x < tilesPerRow; x++)
            {
                // (int) truncates toward zero, so a fractional center still puts every tile on a
                // whole grid position.
                int absoluteX = (int)start.x + x;
                int absoluteY = (int)start.y + y;

                grid[x, y].size = tileSize;

                grid[x, y].gridPos.x = absoluteX;
                grid[x, y].gridPos.y = absoluteY;

                grid[x, y].blocked = false;
                grid[x, y].permaBlocked = false;
                grid[x, y].blockedBy = null;

                // World coordinates are grid coordinates times tileSize, and grid y maps to world
                // z.
                grid[x, y].worldPos.x = absoluteX * tileSize;
                grid[x, y].worldPos.z = absoluteY * tileSize;
				
                grid[x, y].center.x = absoluteX * tileSize + tileSize / 2;
                grid[x, y].center.z = absoluteY * tileSize + tileSize / 2;
				
				// Node index is the world position divided by 4, plus 0.5, then rounded half away
				// from zero by the next lines; with tile size 0.4, absolute x 85 gives 8.5 + 0.5 =
				// 9.0, which rounds to 9.
				float nodeposx = absoluteX * tileSize / 4f + 0.5f;
				float nodeposy = absoluteY * tileSize / 4f + 0.5f;
				
                grid[x, y].nodePos.x = nodeposx < 0 ? (int)(nodeposx - 0.5f) : (int)(nodeposx + 0.5f);
                grid[x, y].nodePos.y = nodeposy < 0 ? (int)(nodeposy - 0.5f) : (int)(nodeposy + 0.5f);

                Vector2 nodepos = grid[x, y].nodePos;
                // The terrain array is indexed [row = y, column = x]; a tile whose node falls
                // outside it stays unblocked.
                if (nodepos.y >= 0 && nodepos.x >= 0 && nodepos.y < noderows && nodepos.x < nodecolumns && nodes [(int)nodepos.y, (int)nodepos.x].type != TerrainType.Ground)
                {
                    grid[x, y].permaBlocked = true;
                }
            }
        }
    }
    #endregion Setup

    #region Gizmo
    public void drawGizmo()
    {
        int sqrRows =tilesPerRow;
        int sqrColumns = tilesPerRow;
        for (int i = 0; i < sqrColumns; i++)
        {
            for (int j = 0; j < sqrRows; j++)
            {
                // Each tile is drawn as a flat cube just above y = 0 at its center, red when
                // blocked and green otherwise, then outlined in white.
                Vector3 vec = new Vector3(grid[j, i].Center.x, 0.01f, grid[j, i].Center.z);
                if (grid[j, i].IsBlocked)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    Gizmos.color = Color.green;
                }

                Gizmos.DrawCube(vec, new Vector3(tileSize, 0, tileSize));

                Gizmos.color = Color.white;
                Gizmos.DrawWireCube(vec, new Vector3(tileSize, 0, tileSize));
            }
        }
    }
    #endregion Gizmo

    #region Utility
    /// <summary>
    /// Converts an Absolut gridposition to a relative position inside the grid (position of a tile in the 2d array of the grid e.g.)
    /// </summary>
    /// <param name="absolut">The absolut position on the grid</param>
    /// <returns>A relative position inside the grid</returns>
    public Vector2 AbsoluteToRelative(Vector2 absolut)
    {
        // Example: with start (85, 35), absolute (90, 41) becomes index (5, 6); the result may be
        // fractional or out of range, so callers check IsInGrid first.
        return absolut - start;
    }

    public bool IsInGrid(Vector2 tilePos)
    {
        tilePos = AbsoluteToRelative(tilePos);
        // The lower bounds exclude -1 rather than include 0, so a fractional relative value such
        // as -0.5 passes and, truncated by the (int) casts elsewhere, lands on index 0.
        return tilePos.x > -1 && tilePos.y > -1 && tilePos.x < tilesPerRow && tilePos.y < tilesPerRow;
    }

    public Tile GetTileAt(Vector2 tilePos)
    {
        tilePos = AbsoluteToRelative(tilePos);
        // Callers must check IsInGrid first; an out-of-range index throws
        // IndexOutOfRangeException.
        return grid[(int)tilePos.x, (int)tilePos.y];
    }

    public bool IsFreeTile(Vector2 gridPos, StandingObject caller)
    {
        if (!IsInGrid(gridPos))
        {
            return false;
        }

        return IsFreeTile(GetTileAt(gridPos), caller);
    }

    public bool IsFreeTile(Tile tile, StandingObject caller)
    {
        // A tile counts as free when unblocked, when blocked by an object with the caller's ID, or
        // when the caller's own tileIsFreeCondition accepts it; Owner is only read when the tile
        // is blocked, because && short-circuits.
        bool blockedBySelf = tile.IsBlocked && tile.Owner.ID == caller.ID;
        bool isFree = !tile.IsBlocked || blockedBySelf;
        bool custom = caller.tileIsFreeCondition(tile);
        return !tile.IsBlocked || isFree || custom;
    }

    public void BlockTile(Vector2 gridPos, StandingObject caller)
    {
        gridPos = AbsoluteToRelative(gridPos);
        lock (this)
        {
            // First blocker wins: an already blocked tile keeps its owner.
            if (!grid[(int)gridPos.x, (int)gridPos.y].IsBlocked)
            {
                grid[(int)gridPos.x, (int)gridPos.y].BlockBy(caller);
            }
        }
    }

    public void UnblockTile(Vector2 gridPos, StandingObject caller)
    {
        gridPos = AbsoluteToRelative(gridPos);
        lock (this)
        {
            // Only the owning object releases the tile; other callers are ignored.
            if (grid[(int)gridPos.x, (int)gridPos.y].Owner == caller)
            {
                grid[(int)gridPos.x, (int)gridPos.y].Unblock();
            }
        }
    }
    #endregion Utility
    #region Accessors
    public Vector2 Center
    {
        get { return center; }
    }
    #endregion Accessors
}
