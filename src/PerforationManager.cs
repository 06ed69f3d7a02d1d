/*
 * Cuts random holes of deep or chasm tiles into level sections. Levels without perforation options
 * are skipped. Otherwise each section rolls a tile count and a chance, and only sections flagged
 * for perforation whose bounding area is large enough are processed. perforateSection picks a
 * random start among eligible ground tiles inside the section bounds, and expandHoles grows the
 * hole one orthogonal neighbour at a time. Each converted tile is changed in both level.nodes and
 * level.map; because it stops being ground, it is never picked again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PerforationManager {

    private LevelAbstract level;
    private PerforationOptions options;

    /// <summary>
    /// These are orthogonal grid offsets used to find a hole's neighbours, so diagonal tiles are
    /// never taken.
    /// </summary>
    static Vector2[] dirs = new Vector2[] {
        new Vector2(0, 1),
        new Vector2(1, 0),
        new Vector2(0, -1),
        new Vector2(-1, 0)
    };

    #region perforation

    //to create holes in the level sections, certain tiles are set as empty
    //get the bounds of the complete section, check for all inside tiles which meet the occupation requirements
    public static void PerforateSections(LevelAbstract level)
    {
        if (level.perforateOptions == null)
            return;

        PerforationManager mgr = new PerforationManager();
        mgr.PerforateLevel(level);
    }

    public void PerforateLevel (LevelAbstract level){

		this.level = level;
        this.options = level.perforateOptions;

        foreach (LevelSection section in level.sections)
        {
            // The integer overload of Random.Range excludes the maximum, so the defaults of 5 and
            // 5 always yield 5.
            int tilesToPerforate = UnityEngine.Random.Range(options.minTilesToPerforate, options.maxTilesToPerforate);

            bool isValidSection = section.perforate;
            // This is drawn for every section, including ones that are then skipped.
            bool chanceSuccess = UnityEngine.Random.value < options.chanceToPerforate;
            // Surface is the bounding-rect area, so with the default minimum of 300 a 15x20 bounds
            // qualifies.
            bool sectionEnoughSurface = section.Surface >= options.minBlockSizeToPerforate;
            bool toPerforate = tilesToPerforate > 0;

            if (isValidSection && chanceSuccess && sectionEnoughSurface && toPerforate) 
            {
                UnityEngine.Debug.Log("perforate section: " + section.id);
                this.perforateSection(section, tilesToPerforate);
            }
        }
	}

	private void perforateSection(LevelSection section, int tilesToPerforate)
    {
        Rect sectionBounds = section.findBounds();

        List<TerrainNode> currentHolesNodes = new List<TerrainNode>();
        List<TerrainNode> possibleStartNodes = new List<TerrainNode>();

		// World x/z bounds become grid coordinates; the loops below treat max as exclusive.
		Vector2 min = TerrainNode.World2Grid(new Vector3(sectionBounds.xMin, 0, sectionBounds.yMin));
       	Vector2 max = TerrainNode.World2Grid(new Vector3(sectionBounds.xMax, 0, sectionBounds.yMax));

        TerrainNode[,] nodes = level.nodes;
        MapCell[,] map = level.map;

        for (int x = (int)min.x; x < max.x; x++) {
			for (int y = (int)min.y; y < max.y; y++) {
                if (isValidNode(nodes[y,x]))
                {
                    possibleStartNodes.Add(nodes[y,x]);
                }
			}
		}

        if (possibleStartNodes.Count > 0) 
        {
            // Deeps maps to Deep tiles; any other type, including Cliffs, maps to Chasm.
            MapCellType type = (options.type == PerforationOptions.PerforationType.Deeps) ? MapCellType.Deep : MapCellType.Chasm;
            TerrainType tType = (options.type == PerforationOptions.PerforationType.Deeps) ? TerrainType.Deep : TerrainType.Chasm;

            TerrainNode startNode = possibleStartNodes[UnityEngine.Random.Range(0, possibleStartNodes.Count)];
            startNode.type = tType;
            map[(int)startNode.GridPos.y, (int)startNode.GridPos.x].type = type;

            // The start tile counts against the budget, so a budget of 5 leaves 4 for expansion.
            tilesToPerforate--;
            currentHolesNodes.Add(startNode);

            //expand the hole
            expandHoles(map, currentHolesNodes, tilesToPerforate, nodes);
        }
    }

    private List<TerrainNode> CollectNodeNeighbours(TerrainNode node, TerrainNode[,] nodes)
    {
        TerrainNode curNode;
        List<TerrainNode> result = new List<TerrainNode>();

        for (int i=0; i < dirs.Length; i++)
        {
            Vector2 newPos = node.GridPos + dirs[i];
            
            int x = (int)newPos.x;
            int y = (int)newPos.y;

            // Positions outside the grid are skipped.
            if (y < 0 || x < 0 || y >= nodes.GetLength(0) || x >= nodes.GetLength(1))
                continue;

            curNode = nodes[y,x];

            if (isValidNode(curNode))
            {
                result.Add(curNode);
            }
        }
        
        return result;
    }

    private void expandHoles(MapCell[,] map,  List<TerrainNode> curHoles, int tilesToPerforate, TerrainNode[,] nodes)
    {
        MapCellType type = (options.type == PerforationOptions.PerforationType.Deeps) ? MapCellType.Deep : MapCellType.Chasm;
        TerrainType tType = (options.type == PerforationOptions.PerforationType.Deeps) ? TerrainType.Deep : TerrainType.Chasm;

        while (curHoles.Count > 0 && tilesToPerforate > 0)
        { 
            // Each round grows from a random existing hole tile, not only from the newest one.
            TerrainNode testNode = curHoles[UnityEngine.Random.Range(0, curHoles.Count)];
            List<TerrainNode> possibleNeighbours = CollectNodeNeighbours(testNode, nodes);

            // A tile with no valid neighbours is dropped from the frontier. If every tile is
            // dropped, the loop ends before the budget is spent, so a hole can be smaller than
            // requested.
            if (possibleNeighbours.Count == 0)
            {
                curHoles.Remove(testNode);
                continue;
            }

            TerrainNode nextHole = possibleNeighbours[UnityEngine.Random.Range(0, possibleNeighbours.Count)];

            curHoles.Add(nextHole);

            nextHole.type = tType;
            map[(int)nextHole.GridPos.y, (int)nextHole.GridPos.x].type = type;

            tilesToPerforate--;
        }
    }

    bool isValidNode(TerrainNode testNode)
    {
        // Only ground tiles that are not path, not original path and not marked denyPerforate may
        // become holes, so holes never land on path tiles.
        return (testNode.type == TerrainType.Ground && !testNode.isPath && !testNode.isOriginalPath && !testNode.denyPerforate);
    }

    #endregion
    
}
