/*
 * Wraps one Grid of 30 × 30 tiles of 0.4 world units and walks the tiles covered by an object's
 * footprint, a circle of gridRadius or, when gridRect is nonzero, a rectangle. The walkers visit
 * offsets around a grid position, keep those inside the grid, and hand each to a delegate, block
 * it for the caller, or test it until one test fails. CreateNewGrid recentres the grid and
 * refreshes the cached center used by the early distance exits.
 */
using UnityEngine;

public class GridManager
{
    #region Inner Classes
    #region Delegates
    /// <summary>
    /// Called for each covered tile with its absolute grid position and the object the walk is for.
    /// </summary>
    public delegate void TileHandler(Vector2 tilePos, StandingObject caller);
    /// <summary>
    /// Predicate form; returning false stops CheckEachTileInRadius.
    /// </summary>
    public delegate bool CheckTileHandler(Vector2 tilePos, StandingObject caller);
    #endregion Delegates
    #endregion Inner Classes

    #region Members
    private const float sqrt2 = 1.41421f;
    private const float gridSize = 12;
    /// <summary>
    /// World units per tile; halfTile is half of it, used as slack in the circle test.
    /// </summary>
    private const float tileSize = 0.4f;
    private const float halfTile = 0.2f;

    private Grid grid;
    /// <summary>
    /// Copy of the grid's center, refreshed after each rebuild; the early exits read it instead of
    /// the grid.
    /// </summary>
    private Vector2 gridCenter;
    #endregion Members

    #region Setup
    public GridManager()
    {
        // Until CreateNewGrid runs, the grid's center is the default (0, 0).
        grid = new Grid(tileSize, TilesPerRow);
        gridCenter = grid.Center;
    }
    #endregion Setup

    #region Functionality
    /// <summary>
    /// Draws the matrix grid in the scene view via Gizmos.
    /// </summary>
    public void DrawGrid()
    {
        grid.drawGizmo();
    }

    /// <summary>
    /// Generates a new grid structure around the given Vector2 position all values of gridPos are rounded (normally the players position)
    /// </summary>
    public void CreateNewGrid(Vector2 centerGridPos)
    {
        // Rebuilding under the grid's lock keeps Grid.BlockTile, Grid.UnblockTile and path
        // searches that lock the same object from seeing tiles mid-rebuild.
        lock (grid)
        {
            grid.CreateGrid(centerGridPos);
        }
        gridCenter = grid.Center;
    }

    public void ForEachTileInRadius(Vector2 gridPos, float radius, Vector2 rect, TileHandler tileHandler, StandingObject caller)
    {
        // Early exit in world units: distance from the grid center in tiles times 0.4 against (6 +
        // radius) × √2; 6 equals half of 30 tiles × 0.4. With radius 1, a position 30 tiles away
        // gives 12 > 9.9 and nothing is visited.
        if ((6 + radius) * sqrt2 < (gridPos - gridCenter).magnitude * tileSize)
        {
            return;
        }
        Vector2 newGridPos = new Vector2();

        if (rect == Vector2.zero)
        {
            // Square of offsets from -diam to diam; radius 1 gives diam 2, a 5 × 5 square.
            int diam = (int)(radius / tileSize);
            for (int x = -diam; x <= diam; x++)
            {
                for (int y = -diam; y <= diam; y++)
                {
                    newGridPos.x = x;
                    newGridPos.y = y;

                    float pDist = (newGridPos * tileSize).magnitude;
                    
                    newGridPos += gridPos;
                    // For radius 1, offset (2, 2) is 2.83 × 0.4 = 1.13, minus 0.2 gives 0.93, so
                    // it is kept and all 25 offsets are visited.
                    if (pDist - halfTile <= radius)    //true radius, half of a tile, but only for points
                    {
                        if (grid.IsInGrid(newGridPos))
                        {
                            tileHandler.Invoke(newGridPos, caller);
                        }
                    }
                }
            }
        }
        else
        {
            // Half-extents in tiles, truncated: rect (2, 1) gives xRang 2 and yRang 1, visiting a
            // 5 × 3 block.
            int xRang = (int)(rect.x / 2 / tileSize);
            int yRang = (int)(rect.y / 2 / tileSize);
            float rot = caller.transform.eulerAngles.y % 180;
            // A yaw, taken modulo 180, between 45 and 135 degrees swaps the extents so the block
            // follows an object turned sideways; other angles keep it as given.
            if (rot > 45 && rot < 135)
            {
                int tmp = xRang;
                xRang = yRang;
                yRang = tmp;
            }
            for (int x = -xRang; x <= xRang; x++)
            {
                for (int y = -yRang; y <= yRang; y++)
                {
                    newGridPos.x = x;
                    newGridPos.y = y;

                    newGridPos += gridPos;
                    if (grid.IsInGrid(newGridPos))
                    {
                        tileHandler.Invoke(newGridPos, caller);
                    }
                }
            }
        }
    }

    public void BlockEachTile(StandingObject caller)
    {
        // A zero gridRect selects the circular footprint, any other value the rectangle.
        if (caller.gridRect == Vector2.zero)
        {
            BlockEachTileInRadius(caller);
        }
        else
        {
            BlockEachTileInRect(caller);
        }
    }

    public void BlockEachTileInRadius(StandingObject caller)
    {
        Vector2 gridPos = caller.GridPos;
        float radius = caller.gridRadius;
        // Same early exit and circle test as ForEachTileInRadius, with Grid.BlockTile as the
        // action, so each tile keeps its first blocker.
        if ((6 + radius) * sqrt2 < (gridPos-gridCenter).magnitude * tileSize)
        {
            return;
        }
        Vector2 newGridPos = new Vector2();

        int diam = (int)(radius / tileSize);
        for (int x = -diam; x <= diam; x++)
        {
            for (int y = -diam; y <= diam; y++)
            {
                newGridPos.x = x;
                newGridPos.y = y;

                float pDist = (newGridPos * tileSize).magnitude;
                newGridPos += gridPos;
                if (pDist - halfTile <= radius)    //true radius, half of a tile, but only for points                
                {
                    if (Grid.IsInGrid(newGridPos))
                    {
                        Grid.BlockTile(newGridPos, caller);
                    }
                }
            }
        }
    }

    public void BlockEachTileInRect(StandingObject caller)
    {
        Vector2 gridPos = caller.GridPos;
        Vector2 rect = caller.gridRect;
        // This reads as 6 plus the larger rect side times √2, so the exit distance grows with the
        // rectangle's longer side.
        if (6 +  (rect.x>rect.y? rect.x : rect.y) * sqrt2 < ((gridPos - gridCenter).magnitude * tileSize))
        {
            return;
        }
        Vector2 newGridPos = new Vector2();

        int xRang = (int)(rect.x / 2 / tileSize);
        int yRang = (int)(rect.y / 2 / tileSize);
        float rot = caller.transform.eulerAngles.y % 180;
        if (rot > 45 && rot < 135)
        {
            int tmp = xRang;
            xRang = yRang;
            yRang = tmp;
        }
        for (int x = -xRang; x <= xRang; x++)
        {
            for (int y = -yRang; y <= yRang; y++)
            {
                newGridPos.x = x;
                newGridPos.y = y;

                newGridPos += gridPos;
                if (grid.IsInGrid(newGridPos))
                {
                    Grid.BlockTile(newGridPos, caller);
                }
            }
        }
    }

    /// <summary>
    /// Returns false as soon as one covered tile fails checkTileHandler and true otherwise,
    /// including when no covered tile lies in the grid; it has no early distance exit and reads the
    /// grid through Game.GridManager.
    /// </summary>
    public bool CheckEachTileInRadius(Vector2 gridPos, float radius, Vector2 rect, CheckTileHandler checkTileHandler, StandingObject caller)
    {
        int diam = (int)(radius / tileSize);
        Vector2 newGridPos = new Vector2();

        float halfTileOffset = 0.5f * tileSize;

        for (int x = -diam; x <= diam; x++)
        {
            for (int y = -diam; y <= diam; y++)
            {
                newGridPos.x = x;
                newGridPos.y = y;

                float pDist = (newGridPos * tileSize).magnitude;

                newGridPos += gridPos;
                if (pDist - halfTileOffset <= radius && Game.GridManager.Grid.IsInGrid(newGridPos))	//true radius, half of a tile, but only for points
                { 
                    if (!checkTileHandler.Invoke(newGridPos, caller))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public Vector2 WorldToGrid(Vector3 worldP)
    {
        // Inverse of the grid's worldPos scaling: world (1.0, y, 2.0) gives grid (2.5, 5), and
        // world y is ignored.
        return new Vector2(worldP.x / tileSize, worldP.z / tileSize);
    }

    public Vector2 WorldToGridInt(Vector3 worldP)
    {
        // (int) truncates toward zero, so world (1.0, y, -1.0) gives (2, -2) rather than flooring
        // -2.5 to -3.
        return new Vector2((int)(worldP.x / tileSize), (int)(worldP.z / tileSize));
    }
    #endregion Functionality

    #region Accessors
    /// <summary>
    /// Also sets the size of the pathfinder's node array.
    /// </summary>
    public int TilesPerRow { get { return 30; } }
    public Grid Grid { get { return grid; } }
    #endregion Accessors
}
