/*
 * Runs A* searches for queued path requests, either on a background worker started in the
 * constructor or, when useThreading is false, on whatever thread calls workOnPaths. Each pass
 * snapshots the request list, solves every unsolved request while holding the grid's lock and
 * stores the result in it; solved requests stay queued until RemoveRequest. A search expands at
 * most 100 nodes over eight neighbours, admitting a tile only if it and every tile within the
 * mover's radius are free for that mover, and returns a failed empty path otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RunicRampage;
using UnityEngine; 

using System.Threading;

public class Pathfinder
{
    /// <summary>
    /// Read in the constructor and on every worker loop, so set it before creating a Pathfinder.
    /// </summary>
    public static bool useThreading = true;
    /// <summary>
    /// Target of the current search, read by addNodesAt when it creates nodes.
    /// </summary>
    private Vector2 endPos; 

    private List<PathRequest> requests = new List<PathRequest>();
    /// <summary>
    /// Nodes created in the current search, indexed by relative grid position.
    /// </summary>
    private Node[,] allNodes;
    private Vector2[] neighbours;

    private Thread worker;
    bool threadIsWorking = true;
    public Pathfinder()
    {
        // Clockwise from up-left; the index is the direction stored in Node, so opposite
        // directions differ by 4.
        neighbours = new Vector2[]{
            new Vector2(-1,1),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0),
            new Vector2(1,-1),
            new Vector2(0,-1),
            new Vector2(-1,-1),
            new Vector2(-1,0),
            };
        if (useThreading)
        {
            worker = new Thread(workOnPaths);
            worker.Start();
        }
    }

    public void StopThread()
    {
        // The worker sees the cleared flag after its current pass and sleep, and Join waits for
        // that.
        threadIsWorking = false;
        worker.Join();
    }

    public void AddRequest(PathRequest request)
    {
        lock (requests)
        {
            requests.Add(request);
        }

    }

    public void RemoveRequest(PathRequest request)
    {
        lock (requests)
        {
            requests.Remove(request);
        }
    }

    public bool ContainsRequest(PathRequest request)
    {
        lock (requests)
        {
            return requests.Contains(request);
        }
    }

    public void workOnPaths()
    {
        do
        {
            // Indexed loop over a copy of the shared list; requests may be added or removed from
            // another thread while it runs.
            PathRequest[] pending;
            lock (requests)
            {
                pending = requests.ToArray();
            }
            for (int i = 0; i < pending.Length; i++)
            {
                PathRequest request = pending[i];
                if (request != null)
                {
                    // Solved requests remain in the list and are skipped on later passes.
                    if (!request.IsSolved)
                    {
                        request.SolveRequest(calculatePath(request));
                    }
                }
            }
            if (useThreading)
            {
                // Without threading the do-while makes one pass and returns, so the caller must
                // invoke workOnPaths repeatedly.
                Thread.Sleep(5);
            }
        } while (threadIsWorking && useThreading);
    }

    private Path calculatePath(PathRequest request)
    {
        // The main thread rebuilds and blocks the grid while units move; a search holds it, so it
        // reads no tile half written or moved under it.
        lock (Game.GridManager.Grid)
        {
            return calculatePath(request.StartPos, request.EndPos, request.Caller);
        }
    }

    private Path calculatePath(Vector2 startPos, Vector2 endPos, MovingObject caller)
    {
        // The grid may have been rebuilt around the player since the request was queued.
        if (!Game.GridManager.Grid.IsInGrid(startPos))
        {
            return Path.CreatePath(new List<Node>(), false, caller);
        }

        // Stored for addNodesAt, which builds neighbour nodes against it.
        this.endPos = endPos;

        List<Node> result;
        List<Node> openList = new List<Node>();
        List<Node> closedList;
        List<Node> neighbourNodes;

        openList = new List<Node>();
        closedList = new List<Node>();

        int gridSize = Game.GridManager.TilesPerRow;
        // Fresh array each search, so no node carries over from an earlier request.
        allNodes = new Node[gridSize, gridSize];

        int dir = findStartDirection(startPos, endPos);                
        
        // The start node has no parent, gCost 0 and the heading toward the target as its
        // direction; it is not stored in allNodes.
        openList.Add(new Node(Game.GridManager.Grid.GetTileAt(startPos), endPos, dir));
        int runs = 0;
        float bestRoute = float.MaxValue;
        // Capped at 100 expansions; hitting the cap or emptying the open list gives a failed empty
        // path.
        while (openList.Count > 0 && runs < 100)
        {
            runs++;
            Node curNode = SearchSmallestCostNode(openList);
            openList.Remove(curNode);

            // The goal test compares the tile's grid position with endPos exactly, and tile
            // positions are whole numbers, so endPos must be whole too.
            if (curNode.tile.GridPos.Equals(endPos))
            {
                result = backtracePath(curNode);
                return Path.CreatePath(result, true, caller);
            }
            else
            {
                float curRouteLength = Vector2.Distance(curNode.tile.GridPos, endPos);
				
                if (curRouteLength < bestRoute)
                {
                    bestRoute = curRouteLength;
                }
            }
            addNodesAt(curNode, openList, caller);            
        }
        return Path.CreatePath(new List<Node>(), false, caller);
    }

    private void addNodesAt(Node curNode, List<Node> openNodes, MovingObject caller)
    {
        for (int i = 0; i < neighbours.Length; i++)
        {
            Vector2 pos = curNode.tile.GridPos + neighbours[i];
            Node newNode = findNode(pos);
            if (newNode == null)
            {
                // A new neighbour must lie in the grid, be free for the caller, and have every
                // tile within the caller's radius free too, so the mover's whole footprint fits.
                if (Game.GridManager.Grid.IsInGrid(pos) && isWalkable(pos, caller) && checkFreeNeighbours(pos, caller))
                {
                    newNode = new Node(Game.GridManager.Grid.GetTileAt(pos), endPos, i, curNode);
                    openNodes.Add(newNode);

                    pos = Game.GridManager.Grid.AbsoluteToRelative(pos);
                    // Recorded by relative index so findNode returns it on later expansions
                    // instead of a duplicate being created.
                    allNodes[(int)pos.x, (int)pos.y] = newNode;

                }
            }
            else
            {
                if (!newNode.visited)
                {
                    // Seen but not yet expanded: relinked to curNode if that route is cheaper.
                    newNode.recalcParent(curNode, i);

                }
            }
        }
        // Marked after expansion; visited nodes are never relinked.
        curNode.visited = true;
    }

    private bool isWalkable(Vector2 nodePos, MovingObject caller)
    {
        Tile tile = Game.GridManager.Grid.GetTileAt(nodePos);
        return Game.GridManager.Grid.IsFreeTile(tile, caller);
    }

    private bool checkFreeNeighbours(Vector2 tilePos, MovingObject caller)
    {
        // Grid.IsFreeTile's position overload serves as the CheckTileHandler.
        return Game.GridManager.CheckEachTileInRadius(tilePos, caller.gridRadius, caller.gridRect, Game.GridManager.Grid.IsFreeTile, caller);
    }

    Node SearchSmallestCostNode(List<Node> searchList)
    {
        // Linear scan; callers ensure the list is non-empty, and ties keep the earliest node.
        Node smallest = searchList[0];
        for (int i = 0; i < searchList.Count; i++)
        {
            if (searchList[i].TotalCosts < smallest.TotalCosts)
            {
                smallest = searchList[i];
            }
        }
        return smallest;
    }

    private List<Node> backtracePath(Node node)
    {
        List<Node> tmpPath = new List<Node>();
        Node tmpNode = node;

        tmpPath.Add(tmpNode);
        while (tmpNode.HasParentNode)
        {
            tmpNode = tmpNode.parentNode;
            tmpPath.Add(tmpNode);
        }
        tmpPath.Reverse();
        // The start tile is dropped, so the path begins with the first step and ends at the goal;
        // a goal equal to the start yields an empty list.
        tmpPath.RemoveAt(0);        //remove invoke point
        
        return tmpPath; 
    }
	
	private Node findNode(Vector2 pos)
	{
		if (!Game.GridManager.Grid.IsInGrid(pos))
        {
            return null;
        }
        pos = Game.GridManager.Grid.AbsoluteToRelative(pos);
        // Null when outside the grid or not yet created in this search.
        return allNodes[(int)pos.x, (int)pos.y];
	}

    private int findStartDirection(Vector2 startPos, Vector2 endPos)
    {
        // Worked cases: heading (0, 1) gives angle 0, sector 0, direction 1 = (0, 1); heading (1,
        // 0) gives 90 then 112.5, sector 2, direction 3 = (1, 0); heading (-1, 1) gives 315 then
        // 337.5, sector 7, direction 0 = (-1, 1). Equal start and end normalize to zero, and
        // Atan2(0, 0) then gives direction 3.
        Vector2 heading = (endPos - startPos).normalized;
        //find rotation in rad
        float angle = Mathf.Atan2(heading.y, heading.x);
        //convert angle rad to dg
        angle = (-angle * Mathf.Rad2Deg +90+360) % 360;
        //rotate by offset (inbetween two directions of the current angle
        angle = (angle +22.5f+360) %360;
        //find quadrant
        int direction = (int) (angle / 45.0f);
        //shift quadrant by offset
        direction = (direction+1+8) % 8;
        return direction;
    }
}
