using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays paths between each block and its parent block on level.nodes, then optionally distorts
/// them, fills holes and textures them; one instance serves one level.
/// </summary>
public class PathGenerator
{
    private float chanceToMovePathTile;
    private bool forcePathTroughConnector;
    private bool doubleWidth;
    private LevelAbstract level;
    private List<TerrainNode> completePath;
    private List<Vector2> originalPath;

    public PathGenerator(LevelAbstract level)
    {
        this.level = level;

        chanceToMovePathTile = Mathf.Clamp01(level.pathOptions.pathDistortion);
        forcePathTroughConnector = level.pathOptions.forcePathTroughConnector;
        doubleWidth = level.pathOptions.doubleWidth;

        completePath = new List<TerrainNode>();
        originalPath = new List<Vector2>();
    }

    /// <summary>
    /// Order matters: distortion and hole filling work on the nodes marked by generateAllPaths, and
    /// textures go only to nodes still marked isPath at the end.
    /// </summary>
    public static void GeneratePath(LevelAbstract level)
    {
        PathGenerator generator = new PathGenerator(level);

        generator.generateAllPaths();

		if(level.pathOptions.pathDistortion > 0f) {
			generator.transformPath();
		}

        if (level.pathOptions.closePathHoles)
        {
            generator.closeHoles();
        }

        generator.applyTextures();

        //Copy the stable path to the level
        level.path = generator.originalPath;
    }

    private void generateAllPaths()
    {
        //generate new path for all sections (first section is ignored, as there is no way in)
        for (int i = 1; i < level.sections.Length; i++)
        {
            for (int j = 0; j < level.sections[i].blocks.Length; j++)
            {
                this.generatePathForBlock(level.sections[i].blocks[j]);
            }
        }

        //Mark all complete path nodes as path
        applyPath(completePath);

        //Apply the support nodes (widen the path tiles)
        if (level.pathOptions.doubleWidth)
        {
            applyNeighbours(completePath);
        }

        for (int i = 0; i < completePath.Count; i++)
        {
            // The +4 is added to both grid coordinates; e.g. node (10, 3) becomes (14, 7).
            originalPath.Add(new Vector2(completePath[i].position.x+4, completePath[i].position.z+4));

        }
    }

    private void generatePathForBlock(MapBlock block)
    {
        Vector2 connectPos = new Vector2(block.connectPos.x, block.connectPos.y);
        Vector2 endPos = block.GridCenter;
        Vector2 startPos = block.parent.GridCenter;

        // Node arrays are indexed [y, x], so the vector's y comes first here and in every lookup
        // below.
        this.level.nodes[(int)startPos.y, (int)startPos.x].isCenter = true;
        this.level.nodes[(int)endPos.y, (int)endPos.x].isCenter = true;

        if (forcePathTroughConnector)
        {
            generatePathBetween(startPos, connectPos);
            generatePathBetween(connectPos, endPos);
        }
        else
        {
            generatePathBetween(startPos, endPos);
        }
    }

    /// <summary>
    /// Builds two L-shaped routes (x first, then y; and y first, then x) and keeps the one with
    /// more Ground nodes, since non-Ground nodes are dropped from each route.
    /// </summary>
    private void generatePathBetween(Vector2 p1, Vector2 p2)
    {
        int stepsX = (int)Mathf.Abs(p2.x - p1.x);
        int stepsY = (int)Mathf.Abs(p2.y - p1.y);

        int directionX = (int)Mathf.Sign(p2.x - p1.x);
        int directionY = (int)Mathf.Sign(p2.y - p1.y);

        TerrainNode currentNode;
        List<TerrainNode> pathHW = new List<TerrainNode>();
        List<TerrainNode> pathWH = new List<TerrainNode>();

        // width then height

        for (int x = 0; x < stepsX; x++)
        {
            int currentPosX = (int)p1.x + (x * directionX);    //position step
            int currentPosY = (int)p1.y;
            currentNode = level.nodes[currentPosY, currentPosX];

            if (isValidNodeType(currentNode))
            {
                pathHW.Add(currentNode);
            }
        }

        // This leg uses <= so that it includes p2 itself; the first leg stops one short to avoid
        // adding the corner twice.
        for (int y = 0; y <= stepsY; y++)
        {
            int currentPosX = (int)p1.x + (stepsX * directionX);    //last position of step
            int currentPosY = (int)p1.y + (y * directionY);
            currentNode = level.nodes[currentPosY, currentPosX];

            if (isValidNodeType(currentNode))
            {
                pathHW.Add(currentNode);
            }

        }
        // height then width

        for (int y = 0; y < stepsY; y++)
        {
            int currentPosX = (int)p1.x;
            int currentPosY = (int)p1.y + (y * directionY);    //last position of step
            currentNode = level.nodes[currentPosY, currentPosX];

            if (isValidNodeType(currentNode))
            {
                pathWH.Add(currentNode);
            }

        }

        for (int x = 0; x <= stepsX; x++)
        {
            int currentPosX = (int)p1.x + (x * directionX);    //last position of step
            int currentPosY = (int)p1.y + (stepsY * directionY);
            currentNode = level.nodes[currentPosY, currentPosX];

            if (isValidNodeType(currentNode))
            {
                pathWH.Add(currentNode);
            }

        }

        //Unite the determined paths

        List<TerrainNode> result = (pathHW.Count > pathWH.Count) ? pathHW : pathWH;

        completePath.AddRange(result);
    }

    /// <summary>
    /// Apply the path to the node; mark all these nodes as path-nodes.
    /// </summary>
    /// <param name="nodes">Nodes.</param>
    private void applyPath(List<TerrainNode> nodes)
    {
        foreach (TerrainNode n in nodes)
        {
            n.isPath = true; //mark directly the nodes in the path as path
            n.isOriginalPath = true; //mark this as the 'real' path
        }
    }

	/// <summary>
	/// Applies the neighbours.
	/// </summary>
	/// <param name="nodes">Nodes.</param>
    private void applyNeighbours(List<TerrainNode> nodes)
    {
		List<TerrainNode> newNodes = new List<TerrainNode>();

		// The direction to the last path node
		Vector2 lastDir = new Vector2();
		// The direction to "the right side" of the last path node
		Vector2 lastRowDir = new Vector2();

		//apply neighbours to the nodes from the path AS wide as the PATH_WIDTH
        for (int i = 1; i < nodes.Count; i++)
        {
			// Consecutive nodes may come from different block paths, so a direction here can be
			// longer than one step.
			Vector2 direction = nodes[i].GridPos - nodes[i - 1].GridPos;

			// Collect the direction pointing "right"
			if (direction.y != 0) {
				lastRowDir = Vector2.right;
			} else if (direction.x != 0) {
				lastRowDir = Vector2.up;
			}

            if (i == 1)
            {
				lastDir = direction;
                Vector2 firstRowPos = lastRowDir + nodes[i - 1].GridPos;
                tryAddNode(firstRowPos, newNodes);
            }

			// At a turn the outer corner is filled by adding the node one step past the previous
			// node and its row-side neighbour, so the widened strip has no gap.
			if (direction != lastDir) {
				// Calcuate the difference between the directions in degrees
				float angle = Mathf.Round (GeneralHelper.Vec2Deg (direction) - GeneralHelper.Vec2Deg (lastDir)); 

				// > 0 for turning right, < 0 for turning left
                if (angle == 90f || angle == -270f)
                {
					// Select the diagonal tile as well as the directly adjacent("vertical") tile 
					// to the last node and add them to the list of additional nodes.

                    Vector2 extPos = nodes[i-1].GridPos + lastDir;
					Vector2 extRowPos = Vector2.zero;

					if (lastDir.y != 0) {
						extRowPos = Vector2.right;
					} else if (lastDir.x != 0) {
						extRowPos = Vector2.up;
					}

                    tryAddNode(extPos, newNodes);

                    extPos = nodes[i - 1].GridPos + lastDir + extRowPos;
                    tryAddNode(extPos, newNodes);

					nodes[i].debugColor = new Color(1,0.5f,0);
                }
            }

            lastDir = direction;
			// lastRowDir stays a direction; the row position is computed separately, so a zero
			// direction reuses the previous row direction.
			Vector2 rowPos = lastRowDir + nodes[i].GridPos;
            tryAddNode(rowPos, newNodes);
        }

        completePath.AddRange(newNodes);
    }

    /// <summary>
    /// Tries to add a node -> checks if the node exists and is a valid type, then adds it to the list of new nodes
    /// adds it to the level.nodes array
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="newNodes">New nodes.</param>
    private void tryAddNode(Vector2 pos, List<TerrainNode> newNodes)
    {
        // Positions are cast without a bounds check, so a caller must stay inside the node grid.
        TerrainNode thisNode = level.nodes[(int)pos.y, (int)pos.x];
        if (isValidNodeType(thisNode))
        {
            //Mark this tile as path point for further processing
            newNodes.Add(thisNode);

            //Change the nodes of the 'support'-path
            thisNode.isPath = true;
            thisNode.isOriginalPath = true;
        }
    }

    /// <summary>
    /// Each path node may be shifted one tile; lastPoint is the previous node's final position and
    /// keeps a node from moving onto it.
    /// </summary>
    private void transformPath()
    {
        Vector2 lastPoint = Vector2.zero;

        for (int i = 0; i < completePath.Count; i++)
        {
            TerrainNode node = completePath[i];
            //Distort the path randomly
            if (Random.Range(0f, 1f) < chanceToMovePathTile)
            {
                // Nodes already unmarked, for example moved earlier or duplicated in the list, are
                // left in place.
                if (!node.isPath)
                {
                    continue;
                }

                Vector2 curPos = node.GridPos;
                List<Vector2> possibleDirs = collectPossibleDirections(curPos, lastPoint);
                // collectPossibleDirections never returns an empty list, so this index is always
                // valid.
                Vector2 chosenDir = possibleDirs[Random.Range(0, possibleDirs.Count)];

                Vector2 newPos = curPos + chosenDir;

                TerrainNode newNode = level.nodes[(int)newPos.y, (int)newPos.x];

                node.isPath = false;
                newNode.isPath = true;

                // Replacing the list entry lets later steps such as applyTextures work on the
                // moved node.
                completePath[i] = newNode;
            }

            lastPoint = completePath[i].GridPos;
        }
    }

    private bool isValidNodeType(TerrainNode node)
    {
        return (node.type == TerrainType.Ground);
    }

    #region path distortion

    private List<Vector2> collectPossibleDirections(Vector2 pos, Vector2 lastPos)
    {
        List<Vector2> result = new List<Vector2>();

        //Check for each possible direction, if it leads (directly) to a new path - if not, its added to the list of available diretions
        //Last pos != new pos
        //directly adjacent
        Vector2 lastRowDir = Vector2.right;
		Vector2 lastInvRowDir = -Vector2.right;
		Vector2 lastLineDir = Vector2.up;
		Vector2 lastInvLineDir = -Vector2.up;

		if (checkPossibleDirection(pos, lastRowDir, lastPos))
        {
			result.Add(lastRowDir);
        }

		if (checkPossibleDirection(pos, lastInvRowDir, lastPos))
        {
			result.Add(lastInvRowDir);
        }

		if (checkPossibleDirection(pos, lastLineDir, lastPos))
        {
			result.Add(lastLineDir);
        }

		if (checkPossibleDirection(pos, lastInvLineDir, lastPos))
        {
			result.Add(lastInvLineDir);
        }

        //If there is no possibility the path is destroyed; fall back to the original path
        if (result.Count == 0)
        {
            // A zero step leaves the node where it is.
            result.Add(Vector2.zero);
        }

        return result;
    }

    private bool checkPossibleDirection(Vector2 pos, Vector2 dirToCheck, Vector2 lastPos)
    {
        Vector2 testPos = pos + dirToCheck;

        //Check if its the same position when moving the distance from last pos to new pos
        if (Vector2.Distance(pos, lastPos) >= 1.1f)
        {
            return false;
        }
		
        //Check if the test position is the last position 
        if (testPos == lastPos)
        {
            return false;
        }

        //Check if the target is already a path
        if (level.nodes[(int)testPos.y, (int)testPos.x].isPath)
        {
            return false;
        }
		
		//Check if its a ground-node
		if (!this.isValidNodeType(level.nodes[(int)testPos.y, (int)testPos.x]))
		{
			return false;
        }

        return true;
    }

    #endregion

    #region hole filling

    //Hole Filling

    //A 'hole' is created whenever a step is generated. Hole filling is used to close those gaps
    //Check the existence of alternate paths. If such a path exists, mark it as 'path' and save this position
    //Also mark it as path for further processing
    private void closeHoles()
    {
        TerrainNode[,] nodes = level.nodes;

        for (int j = 1; j < nodes.GetLength(1) - 1; j++)
        {
            for (int i = 1; i < nodes.GetLength(0) - 1; i++)
            {
                //Check if there is actually free space around the node (needs to be assured by creating a 'map' without the border nodes)
                if (nodes[i, j + 1].isPath && nodes[i, j - 1].isPath && nodes[i + 1, j].isPath && nodes[i - 1, j].isPath)
                {
                    nodes[i, j].isPath = true;
                    completePath.Add(nodes[i, j]);
                }
            }
        }
    }

    #endregion

    #region path-texture application

    private void applyTextures()
    {
        for (int i = 0; i < completePath.Count; i++)
        {
            // Nodes unmarked by distortion stay in completePath but are given no texture.
            if (completePath[i].isPath)
            {
                if (completePath[i].material == MapBlockMaterial.Manmade)
                {
                    completePath[i].texture = level.pathTextureManmade;
                }
                else
                {
                    completePath[i].texture = level.pathTextureNatural;
                }
            }
        }
    }

    #endregion
}
