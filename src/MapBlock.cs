/*
 * Represents one rectangular room on a grid map and the tree of rooms grown from it. A block is
 * made either at a grid position as a root or by CreateBlock on one side of a parent. AddToMap
 * then tests its padded bounds against Reserved cells and, on success, stamps a Reserved floor and
 * a Border ring and registers the block with its parent. Further methods shape the block on the
 * shared MapCell grid: ConnectOnMap cuts the door and needs a parent, ExpandGroundOnMap grows the
 * floor, ExpandDeepsOnMap grows hidden border from BorderHidden cells already present, and
 * OutlineOnMap and CorrectConnectPos add visible border. Sides are numbered 0 toward smaller y, 1
 * toward larger x, 2 toward larger y and 3 toward smaller x, and the grid is indexed map[y, x].
 */
using System.Collections.Generic;
using UnityEngine;

public class MapBlock {
    // bounds are the extents of the map block for placement logic. this is slightly larger, such that rooms can fit together
    public Rect bounds;
    // actual size of the map block
    public Rect baseRect;
    // this includes the additional space for steps etc.
    public Rect groundRect;
    /// <summary>
    /// Grid rectangle scaled by four into world units; its origin is bounds times four, while its
    /// size is baseRect's size times four.
    /// </summary>
    public Rect worldRect;

    /// <summary>
    /// Grid cell at the middle of the door opening; ConnectOnMap sets it, AdjustBounds shifts it
    /// and CorrectConnectPos reads it.
    /// </summary>
    public Vector2 connectPos;
    public Color debugColor = Color.black;

    public LevelSection section;
    /// <summary>
    /// Sides still open for a child, as side numbers 0 to 3; the constructor removes the side
    /// facing the parent, and RemoveChild gives a side back.
    /// </summary>
    public List<int> connectors;
    public MapBlock parent;
    public int parentConnector; // direction this connects to the parent
    public List<MapBlock> childs;
    public MapBlockPositionType positionType;
    public bool canPlaceQuestitem = true;
    public bool isButtonBlock;
    public bool isShrineBlock;
    public MapBlockTemplate template = null;
    public float averageHeight;

    /// <summary>
    /// Child limit taken from the template; IncreaseMaxChilds may raise it up to 3.
    /// </summary>
    private int maxChilds;

    private int lengthConnector;

    /// <summary>
    /// Derives the inner rectangles from bounds: baseRect drops a one-cell ring, so 7 by 9 bounds
    /// give a 5 by 7 baseRect one cell in from the corner. When a parent is given, connector is the
    /// side of the parent this block hangs on, and the opposite side here is stored and closed, so
    /// a block attached on parent side 1 closes its own side 3.
    /// </summary>
    public MapBlock(Rect bounds, MapBlockTemplate template, int[] connectors, MapBlock parent, int connector) {
        this.bounds = bounds;
        this.baseRect = new Rect(bounds.xMin + 1, bounds.yMin + 1, bounds.width - 2, bounds.height - 2);
        this.groundRect = baseRect;
        this.worldRect = new Rect(bounds.x * 4, bounds.y * 4, (bounds.width - 2) * 4, (bounds.height - 2) * 4);

        this.connectors = new List<int>(connectors);

        this.parent = parent;
        if (parent != null) {
            this.parentConnector = GetCounterConnector(connector);
            CloseConnector(this.parentConnector);
        }

        this.childs = new List<MapBlock>();
        this.maxChilds = template.maxChilds;
        this.template = template;
        this.canPlaceQuestitem = true;
        this.isButtonBlock = template.isButtonBlock;
        this.isShrineBlock = template.isShrineBlock;
        this.averageHeight = 0;
    }

    /// <summary>
    /// Root block at grid cell (x, y): bounds add a one-cell ring around the template size, all
    /// four sides start open and there is no parent, so parentConnector keeps its default of 0.
    /// </summary>
    public MapBlock(MapBlockTemplate template, int x, int y) : this(new Rect(x, y, template.width + 2, template.length + 2), template, new int[] { 0, 1, 2, 3 }, null, 0) {
    }

    public Vector3 worldPos {
        // Centre of worldRect on the XZ plane at height 0.
        get { return new Vector3(worldRect.center.x, 0, worldRect.center.y); }
    }

    public int size {
        // Cell area of groundRect, which grows with ExpandGroundOnMap; each side is truncated to
        // an integer before multiplying.
        get { return (int)groundRect.width * (int)groundRect.height; }
    }

    /// <summary>
    /// Shifts every grid rectangle and connectPos by the same cell offset, and worldRect by four
    /// times it, so the grid-to-world scale set in the constructor still holds.
    /// </summary>
    public void AdjustBounds(int xOffset, int yOffset) {
        bounds.x -= xOffset;
        bounds.y -= yOffset;
        baseRect.x -= xOffset;
        baseRect.y -= yOffset;
        groundRect.x -= xOffset;
        groundRect.y -= yOffset;
        worldRect.x -= xOffset * 4;
        worldRect.y -= yOffset * 4;
        connectPos.x -= xOffset;
        connectPos.y -= yOffset;
    }

    public bool canConnect {
        // True only while an open side remains and the child count is below maxChilds.
        get { return (connectors.Count > 0 && childs.Count < maxChilds) ? true : false; }
    }

    public int possibleConnects {
        get {
            // Further children this block can take, the smaller of free child slots and open
            // sides; maxChilds 3 with one child and one open side gives 1.
            int childRoom = maxChilds - childs.Count;
            int connectorRoom = connectors.Count;
            return (childRoom < connectorRoom) ? childRoom : connectorRoom;
        }
    }

    /// <summary>
    /// Raises the child limit by one while it is below 3 and a side is open, and returns whether it
    /// did.
    /// </summary>
    public bool IncreaseMaxChilds() {
        if (maxChilds < 3 && connectors.Count > 0) {
            maxChilds++;
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Picks a side for the next child without closing it; CloseConnector does that. The open sides
    /// are shuffled, then each is accepted with the connectorChances value for that side, and if
    /// none is accepted the first shuffled side is used, so connectors must not be empty.
    /// </summary>
    public int GetConnector() {
        GeneralHelper.Shuffle(connectors);
        if (template.connectOnOppositeFace) {
            // Straight-through blocks give up all other sides: the list is cleared and the side
            // opposite the parent is returned, so a block whose parent lies on side 3 passes on
            // through side 1.
            connectors = new List<int>();
            return GetCounterConnector(parentConnector);
        }
        else {
            for (int i = 0; i < connectors.Count; i++) {
                if (Random.Range(0f, 1f) < template.connectorChances[connectors[i]]) {
                    return connectors[i];
                }
            }
            return connectors[0];
        }
    }

    public void CloseConnector(int connector) {
        connectors.Remove(connector);
    }

    public bool TestConnectorSpace(int connector, List<MapBlock> testBlocks) {
        return true;
    }

    /// <summary>
    /// Offsets to the eight surrounding cells, diagonals included, used by the neighbour checks.
    /// </summary>
    private static Vector2[] dirs = new Vector2[] { new Vector2(-1f, 1f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f), new Vector2(1f, -1f), new Vector2(0f, -1f), new Vector2(-1f, -1f), new Vector2(-1f, 0f) };

    /// <summary>
    /// Builds, but does not place, a child block on the given side of this one. Template width runs
    /// along the shared face and length runs away from it, so sides 1 and 3 swap the two. With
    /// offset -1 the child's bounds overlap this block's bounds by one row or column: for side 0,
    /// with this block at y 10 and a child height of 6, the child gets y 10 - 6 + 1 = 5 and yMax
    /// 11. adjust aligns the child to the low edge, high edge or middle of the shared face.
    /// </summary>
    public MapBlock CreateBlock(MapBlockTemplate template, int connector, MapBlockJustify adjust = MapBlockJustify.Middle) {
        int offset = -1;

        Rect newRect = new Rect();

        if (connector == 0 || connector == 2) {
            newRect.width = template.width + 2;
            newRect.height = template.length + 2;
            if (connector == 0) {
                newRect.y = bounds.y - newRect.height - offset;
            } else {
                newRect.y = bounds.yMax + offset;
            }

            switch (adjust) {
                case MapBlockJustify.Left:
                    newRect.x = bounds.x;
                    break;
                case MapBlockJustify.Right:
                    newRect.x = bounds.xMax - newRect.width;
                    break;
                default:
                    // Centred with Mathf.Round, which rounds halves to even: parent width 10 and
                    // child width 7 give an offset of round(1.5) = 2.
                    newRect.x = bounds.x + Mathf.Round((bounds.width - newRect.width) / 2);
                    break;
            }
        } else {
            newRect.width = template.length + 2;
            newRect.height = template.width + 2;

            if (connector == 1) {
                newRect.x = bounds.xMax + offset;
            } else {
                newRect.x = bounds.x - newRect.width - offset;
            }

            switch (adjust) {
                case MapBlockJustify.Left:
                    newRect.y = bounds.y;
                    break;
                case MapBlockJustify.Right:
                    newRect.y = bounds.yMax - newRect.height;
                    break;
                default:
                    newRect.y = bounds.y + Mathf.Round((bounds.height - newRect.height) / 2);
                    break;
            }
        }
        return new MapBlock(newRect, template, new int[] { 0, 1, 2, 3 }, this, connector);
    }

    public void AddChild(MapBlock child) {
        childs.Add(child);
    }

    public void RemoveChild(MapBlock child) {
        // Frees the child slot and reopens the side this block used for the child, the opposite of
        // the child's parentConnector, so a child with parentConnector 3 gives back side 1.
        childs.Remove(child);
        connectors.Add(GetCounterConnector(child.parentConnector));
    }

    /// <summary>
    /// Returns false and leaves the grid untouched if any Reserved cell lies inside bounds widened
    /// by template.padding on each side. On success, baseRect cells become protected Reserved cells
    /// of this block, and the rest of the bounds ring becomes Border wherever no block owns the
    /// cell yet. Only then is the block added to its parent's children.
    /// </summary>
    public bool AddToMap(MapCell[,] map) {
        int x, y;

        // add padding for testing against already occupied space
        int[] testPadding = new int[] { template.padding, template.padding, template.padding, template.padding };
        // The side facing the parent gets no padding, because the child's bounds overlap the
        // parent's ring there by design; a root block keeps parentConnector 0, so its side 0 is
        // also tested without padding.
        testPadding[this.parentConnector] = 0;

        // Index 3 widens toward smaller x, 1 toward larger x, 0 toward smaller y and 2 toward
        // larger y, matching the side numbers.
        for (x = (int)bounds.xMin - testPadding[3]; x < (int)bounds.xMax + testPadding[1]; x++) {
            for (y = (int)bounds.yMin - testPadding[0]; y < (int)bounds.yMax + testPadding[2]; y++) {
                if (map[y, x].type == MapCellType.Reserved) {
                    return false;
                }
            }
        }

        for (x = (int)bounds.xMin; x < (int)bounds.xMax; x++) {
            for (y = (int)bounds.yMin; y < (int)bounds.yMax; y++) {
                if (x >= (int)baseRect.xMin && x < (int)baseRect.xMax &&
                    y >= (int)baseRect.yMin && y < (int)baseRect.yMax) {
                    if (map[y, x].block != null || map[y, x].type != MapCellType.Empty) {
                        Debug.LogError("already something here!!");
                    }
                    map[y, x] = new MapCell(MapCellType.Reserved, this);
                    map[y, x].isProtected = true;
                } else if (map[y, x].block == null) {
                    map[y, x] = new MapCell(MapCellType.Border, this);
                }
            }
        }
        if (parent != null) {
            parent.AddChild(this);
        }
        return true;
    }

    /// <summary>
    /// Returns every cell this block owns inside bounds to Empty and hands its side back to the
    /// parent through RemoveChild; the block must have a parent.
    /// </summary>
    public void RemoveFromMap(MapCell[,] map) {
        for (int x = (int)bounds.xMin; x < (int)bounds.xMax; x++) {
            for (int y = (int)bounds.yMin; y < (int)bounds.yMax; y++) {
                if (map[y, x].block == this) {
                    map[y, x] = new MapCell(MapCellType.Empty, null);
                }
            }
        }
        parent.RemoveChild(this);

        // DEBUG: shouldnt be needed, just to be sure
        for (int x = 0; x < map.GetLength(0); x++) {
            for (int y = 0; y < map.GetLength(1); y++) {
                if (map[x, y].block == this) {
                    Debug.LogError("found something of me, that wasnt removed on pos: " + x + "_" + y);
                }
            }
        }
    }

    /// <summary>
    /// Cuts the door between this block and its parent into the row or column their bounds share.
    /// The opening spans the overlap of the two bounds along the shared face, minus one cell at
    /// each end for the border rings. When connectSize is set and smaller than that span, both ends
    /// are trimmed, rounding down at the start and up at the end: start 3 and end 10 with
    /// connectSize 4 give a trim of 1.5, so start 4 and end 8. Door cells become protected Reserved
    /// cells but keep their owner.
    /// </summary>
    public void ConnectOnMap(MapCell[,] map) {
        // connector is either top=0, left=3, right=1 or down=2
        if (parentConnector == 0 || parentConnector == 2) {
            int start = bounds.xMin < parent.bounds.xMin ? (int)parent.bounds.xMin : (int)bounds.xMin;
            int end = bounds.xMax > parent.bounds.xMax ? (int)parent.bounds.xMax : (int)bounds.xMax;

            // adjust for outer border
            start++;
            end--;

            if (template.connectSize != 0 && end - start > template.connectSize) {
                var resize = ((end - start) - template.connectSize) / 2f;
                start += Mathf.FloorToInt(resize);
                end -= Mathf.CeilToInt(resize);
            }

            // Side 0 means the parent lies toward smaller y, so the door is this block's first
            // row, the one overlapping the parent; side 2 uses the last row.
            int doorRow = (parentConnector == 0 ? (int)bounds.y : (int)bounds.yMax - 1); ;

            for (int x = start; x < end; x++) {
                map[doorRow, x].type = MapCellType.Reserved;
                map[doorRow, x].isProtected = true;
            }
            // Midpoint of the opening by integer division: start 4 and end 8 give 6.
            connectPos = new Vector2(Mathf.Floor(start + (end - start) / 2), doorRow);
        } else {
            int start = bounds.yMin < parent.bounds.yMin ? (int)parent.bounds.yMin : (int)bounds.yMin;
            int end = bounds.yMax > parent.bounds.yMax ? (int)parent.bounds.yMax : (int)bounds.yMax;

            // adjust for outer border
            start++;
            end--;

            if (template.connectSize != 0 && end - start > template.connectSize) {
                var resize = ((end - start) - template.connectSize) / 2f;
                start += Mathf.FloorToInt(resize);
                end -= Mathf.CeilToInt(resize);
            }

            // Side 1 means the parent lies toward larger x, so the door is the last column; side 3
            // uses the first.
            int doorColumn = (parentConnector == 1 ? (int)bounds.xMax - 1 : (int)bounds.x);

            for (int y = start; y < end; y++) {
                map[y, doorColumn].type = MapCellType.Reserved;
                map[y, doorColumn].isProtected = true;
            }
            connectPos = new Vector2(doorColumn, Mathf.Floor(start + (end - start) / 2));
        }
    }

    /// <summary>
    /// Grows the Reserved floor out from baseRect by up to template.expandingReserved cells per
    /// side. Each candidate needs at least 3 Reserved neighbours and must pass a 0.4 chance. The
    /// grown extent becomes groundRect, and border cells are then typed around the new floor.
    /// </summary>
    public void ExpandGroundOnMap(MapCell[,] map) {
        groundRect = ExpandOnMap(map, template.expandingReserved, baseRect, MapCellType.Reserved, MapCellType.Reserved, 0.4f, 3);
        AssignBorderTypes(map);
    }

    /// <summary>
    /// Gives every non-Reserved cell touching a Reserved cell a border type chosen by where it lies
    /// relative to baseRect. The loops include xMax and yMax, so one row and one column beyond
    /// bounds are covered. Later checks override earlier ones, so a cell above and to the left of
    /// baseRect gets borderTypes[3]. Cells owned by another block are left alone.
    /// </summary>
    void AssignBorderTypes(MapCell[,] map) {
        for (int x = (int)bounds.xMin; x <= (int)bounds.xMax; x++) {
            for (int y = (int)bounds.yMin; y <= (int)bounds.yMax; y++) {
                if (map[y, x].type != MapCellType.Reserved && CountNeighbourType(map, x, y, MapCellType.Reserved) > 0) {
                    var newType = MapCellType.Border;
                    if (y < baseRect.yMin) newType = template.borderTypes[0];
                    if (x >= baseRect.xMax) newType = template.borderTypes[1];
                    if (y >= baseRect.yMax) newType = template.borderTypes[2];
                    if (x < baseRect.xMin) newType = template.borderTypes[3];
                    if (map[y, x].block == null || map[y, x].block == this) {
                        map[y, x] = new MapCell(newType, this);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grows hidden border cells out from baseRect on each side that has deeps. The reach on such a
    /// side is the deeps count plus the reserved count, so the hidden area can pass the floor's own
    /// growth: deeps 3 and reserved 2 give 5, while deeps 0 gives 0 whatever the reserved count.
    /// Candidates need at least 2 BorderHidden neighbours, so growth starts from hidden cells
    /// already on the grid. When outlineDeeps is set, the chance per candidate drops to 0.1. The
    /// returned rectangle is not used.
    /// </summary>
    public void ExpandDeepsOnMap(MapCell[,] map) {
        int[] expandDeeps = new int[4];
        for (int i = 0; i < 4; i++) {
            expandDeeps[i] = (template.expandingDeeps[i] > 0) ? template.expandingDeeps[i] + template.expandingReserved[i] : 0;
        }
        float innerChance = (template.outlineDeeps) ? .1f : 1f;
        ExpandOnMap(map, expandDeeps, baseRect, MapCellType.BorderHidden, MapCellType.BorderHidden, innerChance, 2);
    }

    /// <summary>
    /// Randomly converts cells in bands around sourceRect to expandType and returns sourceRect
    /// grown by the converted cells. expand is a copy, so counting down leaves the template arrays
    /// unchanged. In each pass, every side with a count left scans its whole band from sourceRect's
    /// edge out to fullRect's edge and then lowers its count by one. The loop therefore makes at
    /// most as many passes as the largest count, and it stops early after a pass in which no
    /// candidate was refused.
    /// </summary>
    Rect ExpandOnMap(MapCell[,] map, int[] expandBy, Rect sourceRect, MapCellType countType, MapCellType expandType, float chance, int minCount) {
        int[] expand = (int[])expandBy.Clone();

        Rect fullRect = new Rect();
        fullRect = sourceRect;
        fullRect.yMin -= expand[0];
        fullRect.xMax += expand[1];
        fullRect.yMax += expand[2];
        fullRect.xMin -= expand[3];

        Rect ownRect = new Rect();
        ownRect = sourceRect;

        // In this loop x walks grid rows and y walks columns, so map[x, y] is row x, column y, and
        // the neighbour helpers are called as (y, x).
        while (expand[0] > 0 || expand[1] > 0 || expand[2] > 0 || expand[3] > 0) {
            int x, y;

            bool done = true;
            if (expand[0] > 0) {
                for (x = (int)sourceRect.yMin; x >= (int)fullRect.yMin; x--) {
                    for (y = (int)fullRect.xMin; y <= (int)fullRect.xMax; y++) {
                        // A candidate is an Empty cell or a non-Reserved cell this block already
                        // owns. It is converted only if no neighbour is owned by another block, it
                        // has enough countType neighbours and a random draw passes; a refused
                        // candidate keeps the loop going.
                        if (map[x, y].type == MapCellType.Empty || (map[x, y].type != MapCellType.Reserved && map[x, y].block == this)) {
                            if (allRelevantNeighboursAreMine(map, y, x)) {
                                var count = CountNeighbourType(map, y, x, countType);
                                if (count >= minCount && Random.Range(0f, 1f) <= chance) {
                                    map[x, y] = new MapCell(expandType, this);
                                    // A converted cell within one cell of the bounds edge pushes
                                    // that edge to four cells beyond it, so later bounds-based
                                    // scans and placement tests cover the grown area.
                                    if (x <= bounds.yMin + 1) {
                                        bounds.yMin = x - 4;
                                    }
                                    // ownRect grows by one step each time a converted cell lies
                                    // beyond its current edge.
                                    if (x < ownRect.yMin) {
                                        ownRect.yMin--;
                                    }
                                } else {
                                    done = false;
                                }
                            }
                            else {
                                done = false;
                            }
                        }
                    }
                }
                expand[0]--;
            }
            if (expand[2] > 0) {
                for (x = (int)sourceRect.yMax; x <= (int)fullRect.yMax; x++) {
                    for (y = (int)fullRect.xMin; y <= (int)fullRect.xMax; y++) {
                        if (map[x, y].type == MapCellType.Empty || (map[x, y].type != MapCellType.Reserved && map[x, y].block == this)) {
                            if (allRelevantNeighboursAreMine(map, y, x)) {
                                var count = CountNeighbourType(map, y, x, countType);
                                if (count >= minCount && Random.Range(0f, 1f) <= chance) {
                                    map[x, y] = new MapCell(expandType, this);
                                    if (x >= bounds.yMax - 1) {
                                        bounds.yMax = x + 4;
                                    }
                                    if (x > ownRect.yMax) {
                                        ownRect.yMax++;
                                    }
                                } else {
                                    done = false;
                                }
                            }
                            else {
                                done = false;
                            }
                        }
                    }
                }
                expand[2]--;
            }

            if (expand[1] > 0) {
                for (y = (int)sourceRect.xMax; y <= (int)fullRect.xMax; y++) {
                    for (x = (int)fullRect.yMin; x <= (int)fullRect.yMax; x++) {
                        if (map[x, y].type == MapCellType.Empty || (map[x, y].type != MapCellType.Reserved && map[x, y].block == this)) {
                            if (allRelevantNeighboursAreMine(map, y, x)) {
                                var count = CountNeighbourType(map, y, x, countType);
                                if (count >= minCount && Random.Range(0f, 1f) <= chance) {
                                    map[x, y] = new MapCell(expandType, this);
                                    if (y >= bounds.xMax - 1) {
                                        bounds.xMax = y + 4;
                                    }
                                    if (y > ownRect.xMax) {
                                        ownRect.xMax++;
                                    }
                                } else {
                                    done = false;
                                }
                            }
                            else {
                                done = false;
                            }
                        }
                    }
                }
                expand[1]--;
            }
            if (expand[3] > 0) {
                for (y = (int)sourceRect.xMin; y >= (int)fullRect.xMin; y--) {
                    for (x = (int)fullRect.yMin; x <= (int)fullRect.yMax; x++) {
                        if (map[x, y].type == MapCellType.Empty || (map[x, y].type != MapCellType.Reserved && map[x, y].block == this)) {
                            if (allRelevantNeighboursAreMine(map, y, x)) {
                                var count = CountNeighbourType(map, y, x, countType);
                                if (count >= minCount && Random.Range(0f, 1f) <= chance) {
                                    map[x, y] = new MapCell(expandType, this);
                                    if (y <= bounds.xMin + 1) {
                                        bounds.xMin = y - 4;
                                    }
                                    if (y < ownRect.xMin) {
                                        ownRect.xMin--;
                                    }
                                } else {
                                    done = false;
                                }
                            }
                            else {
                                done = false;
                            }
                        }
                    }
                }
                expand[3]--;
            }
            if (done) {
                break;
            }
        }
        return ownRect;
    }

    /// <summary>
    /// True when none of the eight neighbours is a non-Empty cell owned by another block. No range
    /// check is made, so the cell must lie at least one cell inside the grid.
    /// </summary>
    private bool allRelevantNeighboursAreMine(MapCell[,] map, int xpos, int ypos) {
        Vector2 p = new Vector2(xpos, ypos);
        for (int i = 0; i < dirs.Length; i++) {
            Vector2 np = p + dirs[i];
            bool empty = map[(int)np.y, (int)np.x].type == MapCellType.Empty;
            bool noBlock = map[(int)np.y, (int)np.x].block == null;
            bool isMine = map[(int)np.y, (int)np.x].block == this;
            bool isRelevant = (empty || noBlock || isMine);
            if (!isRelevant) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Adds a visible rim around hidden border cells only when the template asks for outlined
    /// deeps.
    /// </summary>
    public void OutlineOnMap(MapCell[,] map) {
        if (template.outlineDeeps) {
            OutlineDeeps(map);
        }
    }

    /// <summary>
    /// Widens bounds by one cell on each side for good. Then, with inclusive loops, it turns every
    /// Empty cell that touches a BorderHidden cell of any block into a BorderVisible cell owned by
    /// this block.
    /// </summary>
    void OutlineDeeps(MapCell[,] map) {
        bounds.x = bounds.x - 1;
        bounds.y = bounds.y - 1;
        bounds.width = bounds.width + 2;
        bounds.height = bounds.height + 2;
        for (int x = (int)bounds.xMin; x <= (int)bounds.xMax; x++) {
            for (int y = (int)bounds.yMin; y <= (int)bounds.yMax; y++) {
                if (map[y, x].type == MapCellType.Empty && CountNeighbourType(map, x, y, MapCellType.BorderHidden) > 0) {
                    map[y, x] = new MapCell(MapCellType.BorderVisible, this);
                }
            }
        }
    }

    /// <summary>
    /// Marks two cells on the door's axis as BorderVisible: the cell offsetA + 1 before connectPos
    /// and the cell offsetB + 1 after it. offsetA and offsetB are connectSize minus one, halved and
    /// rounded down and up. For side 1 or 3 the door runs along y; otherwise it runs along x.
    /// </summary>
    public void CorrectConnectPos(MapCell[,] map) {
        if (parentConnector == 1 || parentConnector == 3) {
            int offsetA = Mathf.FloorToInt((template.connectSize - 1) / 2f);
            int offsetB = Mathf.CeilToInt((template.connectSize - 1) / 2f);
            map[(int)connectPos.y - offsetA - 1, (int)connectPos.x].type = MapCellType.BorderVisible;
            map[(int)connectPos.y + offsetB + 1, (int)connectPos.x].type = MapCellType.BorderVisible;
        } else {
            int offsetA = Mathf.FloorToInt((template.connectSize - 1) / 2f);
            int offsetB = Mathf.CeilToInt((template.connectSize - 1) / 2f);
            map[(int)connectPos.y, (int)connectPos.x - offsetA - 1].type = MapCellType.BorderVisible;
            map[(int)connectPos.y, (int)connectPos.x + offsetB + 1].type = MapCellType.BorderVisible;
        }
    }

    /// <summary>
    /// Counts the eight neighbours whose type is in types, skipping any outside the grid; a type
    /// listed twice is counted twice.
    /// </summary>
    private int CountNeighbourType(MapCell[,] map, int xpos, int ypos, params MapCellType[] types) {
        int count = 0;
        Vector2 p = new Vector2(xpos, ypos);
        for (int i = 0; i < dirs.Length; i++) {
            Vector2 np = p + dirs[i];
            int x = (int)np.x;
            int y = (int)np.y;

            if (x < 0 || x >= map.GetLength(1) || y < 0 || y >= map.GetLength(0)) {
                continue;
            }

            foreach (var type in types) {
                if (map[y, x].type == type) {
                    count++;
                }
            }
        }
        return count;
    }

    private int CountProtected(MapCell[,] map, int xpos, int ypos) {
        int count = 0;
        Vector2 p = new Vector2(xpos, ypos);
        for (int i = 0; i < dirs.Length; i++) {
            Vector2 np = p + dirs[i];
            if (map[(int)np.y, (int)np.x].isProtected) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Opposite side: 0 and 2 swap, as do 1 and 3.
    /// </summary>
    private int GetCounterConnector(int c) {
        return (c + 2) % 4;
    }

    /// <summary>
    /// Middle cell of baseRect, the lower one when the size is even: xMin 3 and xMax 9 give 3 + (9
    /// - 1 - 3) / 2 = 5 by integer truncation.
    /// </summary>
    public Vector2 GridCenter {
        get {
            int x = (int)baseRect.xMin + (int)(baseRect.xMax - 1 - baseRect.xMin) / 2;
            int y = (int)baseRect.yMin + (int)(baseRect.yMax - 1 - baseRect.yMin) / 2;
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Tests the X and Z of the position against worldRect; height is ignored.
    /// </summary>
    public bool ContainsWorldPos(Vector3 pos) {
        var v = new Vector2(pos.x, pos.z);
        return worldRect.Contains(v);
    }
}
