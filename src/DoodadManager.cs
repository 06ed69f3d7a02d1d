/*
 * Builds a grid of DoodadTile objects, four per level map cell on each axis, and gives each one a
 * protection value that later decides where doodads may go. LevelBuilder first calls
 * CreateDoodadMap, then calls GenerateMap with steps 0 to 9 in order; each step relies on the
 * grid, the border list or the visited flags left by the steps before it. A ProtectionLevel of
 * int.MaxValue marks a tile as excluded. Border tiles start at 3 and lose 0.4 per step inward,
 * while path tiles start at 0 and gain 0.2 per step. Afterwards, blocking, reachability and a
 * DoodadInfo snapshot read the same grid, and the gizmo drawing methods use that snapshot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DoodadManager {
    /// <summary>
    /// This is the side length of the square footprint that isTileReachable tests. A value of 3
    /// gives offsets -1..1, which is a 3x3 window.
    /// </summary>
    const int minReachabilitySize = 3;
    /// <summary>
    /// This is the value given to every border tile, and the ceiling for the rise that
    /// calculateProtectionFromPath computes.
    /// </summary>
    const int maxProtection = 3;
    /// <summary>
    /// This is the number of sub-tiles per map cell along each axis. Every conversion between cell
    /// and sub-tile coordinates multiplies or divides by it.
    /// </summary>
    public const int resolution = 4;
    /// <summary>
    /// Room tiles get this value. -1 is not int.MaxValue, so these tiles count as protected, and
    /// DrawDoodadGrid skips them because their level is negative.
    /// </summary>
    const int stdProtection = -1;
    const float protectionFallPerTile = 0.4f;
    const float protectionRisePerTile = 0.2f;
    /// <summary>
    /// Grid index 0 lies one cell (four units) before world 0. For example, world (-4,-4) is grid
    /// (0,0) and world (0,0) is grid (4,4).
    /// </summary>
    Vector2 worldOffset = new Vector2(-resolution, -resolution);

    static DoodadManager instance = null;

    DoodadInfo[,] doodadInfoMap;
    DoodadTile[,] doodadMap;
    List<DoodadTile> mapTiles;
    List<DoodadTile> roomTiles;
    List<DoodadTile> border;
    /// <summary>
    /// These are the eight surrounding offsets, clockwise from the top left. Diagonals have a
    /// magnitude of about 1.414, so the protection changes grow with real distance.
    /// </summary>
    Vector2[] neighbours = new Vector2[]{
        new Vector2(-1, 1),
        new Vector2(0, 1),
        new Vector2(1, 1),
        
        new Vector2(1, 0),
        new Vector2(1, -1),
        new Vector2(0, -1),
        
        new Vector2(-1, -1),
        new Vector2(-1, 0)};

    /// <summary>
    /// The path is copied into an array so that DrawDoodadTypes still has it after Deconstruct sets
    /// level to null.
    /// </summary>
    Vector2[] levelPath;
    LevelAbstract level;

    int levelWidth;
    int levelHeight;

    public DoodadManager() {

    }

    /// <summary>
    /// The one shared manager is created on first access and reused for every later level.
    /// </summary>
    public static DoodadManager Instance {
        get {
            if (instance == null) {
                instance = new DoodadManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// buildDataInfoMap has to run first because it reads doodadMap, which is cleared right after.
    /// The info map and levelPath stay alive so the gizmo drawing still works.
    /// </summary>
    public static void Deconstruct() {
        instance.buildDataInfoMap();
        instance.doodadMap = null;
        instance.mapTiles = null;
        instance.roomTiles = null;
        instance.border = null;
        instance.level = null;
    }


    /// <summary>
    /// This must be called before GenerateMap(0), because createNewMap reads level.map.
    /// </summary>
    public void CreateDoodadMap(LevelAbstract level) {
        this.level = level;
        this.levelPath = level.path.ToArray();
    }

    /// <summary>
    /// Only one step runs per call, so the caller can spread the work over frames. The steps are
    /// meant to run 0 to 9 in order; any other value does nothing. Steps 2 and 6 run the same pass.
    /// </summary>
    public void GenerateMap(int generationStep) {
        if (generationStep == 0) {
            createNewMap();
        } else if (generationStep == 1) {
            collectRoomArea();
        } else if (generationStep == 2) {
            excludeCliffs();
        } else if (generationStep == 3) {
            searchBorder();
        } else if (generationStep == 4) {
            calculateProtectionFromBorder();
        } else if (generationStep == 5) {
            calculateProtectionFromPath();
        } else if (generationStep == 6) {
            excludeCliffs();
        } else if (generationStep == 7) {
            excludeDeepBorders();
        } else if (generationStep == 8) {
            resolveBorderErrors();
        } else if (generationStep == 9) {
            collectPlacableTiles();
        }
    }

    void createNewMap() {
        // The grid covers one cell fewer than the map on each axis. For example, a map with 11
        // columns gives 10*4 = 40 sub-tiles across. level.map is indexed [row, column], but
        // doodadMap is indexed [x, y].
        levelWidth = (level.map.GetLength(1) - 1) * resolution;
        levelHeight = (level.map.GetLength(0) - 1) * resolution;

        doodadMap = new DoodadTile[levelWidth, levelHeight];

        for (int y = 0; y < levelHeight; y++) {
            for (int x = 0; x < levelWidth; x++) {
                // Each sub-tile shares the MapCell of its parent cell. For example, sub-tile (9,2)
                // reads map[0,2], since floor(2/4)=0 and floor(9/4)=2.
                doodadMap[x, y] = new DoodadTile(new Vector2(x + worldOffset.x, y + worldOffset.y), new Vector2(x, y), level.map[(int)System.Math.Floor((double)y / resolution), (int)System.Math.Floor((double)x / resolution)]);
            }
        }
    }

    /// <summary>
    /// The flood fill starts from the centre of the first block of the first section. Its
    /// coordinates are truncated to whole cells.
    /// </summary>
    void collectRoomArea() {        
        roomTiles = new List<DoodadTile>();

        Vector2 roomCenter = level.sections[0].blocks[0].baseRect.center;
        roomCenter.x = (int)roomCenter.x;
        roomCenter.y = (int)roomCenter.y;

        tryAddPosition(roomCenter);
    }

    /// <summary>
    /// testPos is in map-cell units, and the tile that gets added is the corner sub-tile (x*4,
    /// y*4). The method recurses into each Reserved neighbour cell whose corner sub-tile is not yet
    /// visited. If at least one neighbour is valid, all 16 sub-tiles of the cell get protection -1.
    /// The recursion depth grows with the size of the room.
    /// </summary>
    void tryAddPosition(Vector2 testPos) {
        roomTiles.Add(doodadMap[(int)testPos.x * resolution, (int)testPos.y * resolution]);

        bool hasNeighbour = false;

        for (int i = 0; i < neighbours.Length; i++) {
            if (isValidPosition(testPos + neighbours[i])) {
                hasNeighbour = true;
                doodadMap[(int)testPos.x * resolution, (int)testPos.y * resolution].visited = true;
                // The neighbour is scaled into sub-tile units so its corner tile's visited flag
                // can be checked, then divided back down for the recursive call.
                Vector2 newPos = (testPos + neighbours[i]) * resolution;
                if (isInGrid(newPos)) {
                    if (!doodadMap[(int)newPos.x, (int)newPos.y].visited) {
                        tryAddPosition(newPos / resolution);
                    }
                }
            }
        }

        if (hasNeighbour) {
            for (int y = 0; y < resolution; y++) {
                for (int x = 0; x < resolution; x++) {
                    DoodadTile tile = doodadMap[(int)testPos.x * resolution + x, (int)testPos.y * resolution + y];
                    tile.Protection = stdProtection;
                    tile.actProtectionLevelNormal();
                }
            }
        }
    }

    /// <summary>
    /// Because of the strict &gt; 0 test, row 0 and column 0 never count as valid.
    /// </summary>
    bool isValidPosition(Vector2 pos) {
        return (pos.x > 0 && pos.y > 0 && pos.x < levelWidth && pos.y < levelHeight && level.map[(int)pos.y, (int)pos.x].type == MapCellType.Reserved);
    }

    /// <summary>
    /// A Reserved sub-tile that touches any sub-tile of a BorderHidden cell is excluded by setting
    /// it to int.MaxValue, so doodads are never placed there.
    /// </summary>
    void excludeCliffs() {
        Vector2 newPos = new Vector2();
        Vector2 findPos = new Vector2();
        for (int x = 0; x < doodadMap.GetLength(0); x++) {
            for (int y = 0; y < doodadMap.GetLength(1); y++) {
                if (doodadMap[x, y].cell.type == MapCellType.Reserved) {
                    newPos.x = x;
                    newPos.y = y;

                    for (int i = 0; i < neighbours.Length; i++) {
                        findPos.x = newPos.x + neighbours[i].x;
                        findPos.y = newPos.y + neighbours[i].y;

                        if (isInGrid(findPos) && doodadMap[(int)findPos.x, (int)findPos.y].cell.type == MapCellType.BorderHidden) {
                            doodadMap[x, y].Protection = int.MaxValue;
                            doodadMap[x, y].actProtectionLevelNormal();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A protected tile counts as border if any neighbour is excluded or outside the grid. Such a
    /// tile is set to 3 and collected once; the break stops the duplicate adds. Setting it to 3
    /// keeps it protected, so the order of the scan does not change which tiles are found.
    /// </summary>
    void searchBorder() {
        Vector2 testPos = new Vector2();
        border = new List<DoodadTile>();

        for (int x = 0; x < doodadMap.GetLength(0); x++) {
            for (int y = 0; y < doodadMap.GetLength(1); y++) {
                if (doodadMap[x, y].IsProtected) {
                    //check all neighbours
                    for (int i = 0; i < neighbours.Length; i++) {
                        testPos.x = x + neighbours[i].x;
                        testPos.y = y + neighbours[i].y;

                        if (!isInGrid(testPos) || !doodadMap[(int)testPos.x, (int)testPos.y].IsProtected) {
                            doodadMap[x, y].Protection = maxProtection;
                            doodadMap[x, y].actProtectionLevelNormal();
                            border.Add(doodadMap[x, y]);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The coordinates are cast to int before the strict &gt; 0 test, so column 0 and row 0 are
    /// treated as outside the grid. A value such as -0.5 truncates to 0 and also falls outside.
    /// </summary>
    public bool isInGrid(Vector2 newPos) {
        return ((int)newPos.x > 0 && (int)newPos.y > 0 && (int)newPos.x < doodadMap.GetLength(0) && (int)newPos.y < doodadMap.GetLength(1));
    }

    /// <summary>
    /// This is a breadth-first wave from the border tiles. Each protected tile is visited only once
    /// and takes its value from the first tile that reaches it: the parent's value minus 0.4 times
    /// the step length, never below 0, and applied only if it raises the current value. For
    /// example, 3 becomes 2.6 one orthogonal step in, which rounds up to level 3; 1.8 rounds up to
    /// level 2.
    /// </summary>
    void calculateProtectionFromBorder() {
        List<DoodadTile> processTiles = new List<DoodadTile>();
        List<DoodadTile> addTiles = new List<DoodadTile>();
        processTiles.AddRange(border);

        Vector2 neighourPos = new Vector2();

        //reset visited
        for (int y = 0; y < levelHeight; y++) {
            for (int x = 0; x < levelWidth; x++) {
                doodadMap[x, y].visited = false;
            }
        }

        // Each pass processes the tiles that the previous pass raised. The loop ends when a pass
        // raises nothing.
        while (processTiles.Count > 0) {
            for (int i = 0; i < processTiles.Count; i++) {
                DoodadTile actTile = processTiles[i];

                for (int j = 0; j < neighbours.Length; j++) {
                    neighourPos = actTile.gridPos + neighbours[j];

                    if (isInGrid(neighourPos)) {
                        DoodadTile neighbour = doodadMap[(int)neighourPos.x, (int)neighourPos.y];
                        if (!neighbour.visited && neighbour.IsProtected) {
                            neighbour.visited = true;

                            float decrease = protectionFallPerTile * neighbours[j].magnitude;

                            float newProtection = actTile.Protection - decrease;
                            if (newProtection < 0) {
                                newProtection = 0;
                            }

                            if (newProtection > neighbour.Protection) {
                                neighbour.Protection = newProtection;
                                neighbour.actProtectionLevelHigh();
                                addTiles.Add(neighbour);
                            }
                        }
                    }
                }
            }
            processTiles = addTiles;
            addTiles = new List<DoodadTile>();
        }
    }

    /// <summary>
    /// The wave is seeded with the border tiles at their current values and with the path tiles
    /// forced to 0. The path positions index doodadMap directly, so they are sub-tile coordinates.
    /// There is no visited flag, so a tile is queued again whenever a smaller value reaches it. The
    /// result is the lowest value from any seed, rising 0.2 per step up to a cap of 3. For example,
    /// five orthogonal steps give 1.0, which floors to level 1.
    /// </summary>
    void calculateProtectionFromPath() {
        List<DoodadTile> processTiles = new List<DoodadTile>();
        List<DoodadTile> addTiles = new List<DoodadTile>();
        processTiles.AddRange(border);

        Vector2 neighourPos = new Vector2();

        DoodadTile tile;
        DoodadTile actTile;

        foreach (Vector2 pos in level.path) {
            tile = doodadMap[(int)pos.x, (int)pos.y];
            // This is set even if the tile was excluded before, so every path tile ends up
            // protected at level 0.
            tile.Protection = 0;
            tile.actProtectionLevelNormal();
            processTiles.Add(tile);
        }

        while (processTiles.Count > 0) {
            for (int i = 0; i < processTiles.Count; i++) {
                actTile = processTiles[i];

                for (int j = 0; j < neighbours.Length; j++) {
                    neighourPos = actTile.gridPos + neighbours[j];

                    if (isInGrid(neighourPos)) {
                        DoodadTile neighbour = doodadMap[(int)neighourPos.x, (int)neighourPos.y];
                        if (neighbour.IsProtected) {
                            float increase = protectionRisePerTile * neighbours[j].magnitude;

                            float newProtection = actTile.Protection + increase;
                            if (newProtection > maxProtection) {
                                newProtection = maxProtection;
                            }

                            if (newProtection < neighbour.Protection) {
                                neighbour.Protection = newProtection;
                                neighbour.actProtectionLevelLow();
                                addTiles.Add(neighbour);
                            }
                        }
                    }
                }
            }
            processTiles = addTiles;
            addTiles = new List<DoodadTile>();
        }
    }

    /// <summary>
    /// This is the same check as excludeCliffs, but it applies to every protected tile, whatever
    /// its cell type.
    /// </summary>
    void excludeDeepBorders() {
        Vector2 newPos = new Vector2();
        for (int x = 0; x < doodadMap.GetLength(0); x++) {
            for (int y = 0; y < doodadMap.GetLength(1); y++) {
                if (doodadMap[x, y].IsProtected) {
                    for (int i = 0; i < neighbours.Length; i++) {
                        newPos.x = x + neighbours[i].x;
                        newPos.y = y + neighbours[i].y;

                        if (isInGrid(newPos) && doodadMap[(int)newPos.x, (int)newPos.y].cell.type == MapCellType.BorderHidden) {
                            doodadMap[x, y].Protection = int.MaxValue;
                            doodadMap[x, y].actProtectionLevelNormal();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// After this pass, only tiles whose cell is Reserved can still be protected.
    /// </summary>
    void resolveBorderErrors() {
        int width = doodadMap.GetLength(0);
        int height = doodadMap.GetLength(1);
        DoodadTile tile;

        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                tile = doodadMap[x, y];
                if (tile.cell.type != MapCellType.Reserved && tile.IsProtected) {
                    tile.Protection = int.MaxValue;
                    tile.actProtectionLevelNormal();
                }
            }
        }
    }


    /// <summary>
    /// This builds the final list of usable tiles, filled column by column.
    /// </summary>
    void collectPlacableTiles() {
        mapTiles = new List<DoodadTile>();
        int width = doodadMap.GetLength(0);
        int height = doodadMap.GetLength(1);
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                if (doodadMap[x, y].IsProtected) {
                    mapTiles.Add(doodadMap[x, y]);
                }
            }
        }
    }


    /// <summary>
    /// pos is in sub-tile grid units and is shifted by resolution-1 = 3. The size is reduced by one
    /// and then spans floor(-n/2)..floor(n/2). For example, 12 becomes 11, giving -6..5, which is
    /// 12 tiles; 8 becomes 7, giving -4..3, which is 8 tiles. When a texture is given, the node of
    /// the cell containing each sub-tile is painted with it.
    /// </summary>
    public void BlockArea(Vector2 pos, int areaSize, TerrainTexture groundTexture = null) {
        int centerY = (int)(pos.y + DoodadManager.resolution - 1);
        int centerX = (int)(pos.x + DoodadManager.resolution - 1);
        areaSize--;
        int start = (int)Mathf.Floor(-areaSize / 2.0f);
        int end = (int)Mathf.Floor(areaSize / 2.0f);
        for (int i = start; i <= end; i++) {
            for (int j = start; j <= end; j++) {
                doodadMap[centerX - i, centerY - j].blockAllDoodads = true;
                if (groundTexture != null) {
                    level.nodes[(centerY - j) / DoodadManager.resolution, (centerX - i) / DoodadManager.resolution].texture = groundTexture;
                }
            }
        }
    }

    /// <summary>
    /// A flood starts from each path tile that an earlier flood has not already covered.
    /// </summary>
    public void CalculateReachability() {
        int count = level.path.Count;
        for (int i = 0; i < count; i++) {
            var tile = level.path[i];

            var doodadTile = doodadMap[(int)tile.x, (int)tile.y];
            if (!doodadTile.reachabilityChecked) {
                startReachabilityCheck(doodadTile);
            }
        }
    }

    /// <summary>
    /// A tile that fails the footprint test is not marked as checked, so a flood coming from
    /// another side can test it again. A tile that passes spreads to its protected neighbours that
    /// hold no doodad and are not yet checked.
    /// </summary>
    void startReachabilityCheck(DoodadTile tile) {
        if (tile == null) {
            return;
        }

        tile.reachable = isTileReachable(tile);
        if (!tile.reachable) {
            return;
        }

        Vector2 pos = tile.gridPos;
        doodadMap[(int)pos.x, (int)pos.y].reachabilityChecked = true;

        for (int i = 0; i < neighbours.Length; i++) {
            Vector2 newPos = pos + neighbours[i];
            DoodadTile newTile = doodadMap[(int)newPos.x, (int)newPos.y];
            if (isInGrid(newPos) && newTile.IsProtected && !newTile.doodadPlaced && !doodadMap[(int)newPos.x, (int)newPos.y].reachabilityChecked) {
                startReachabilityCheck(doodadMap[(int)newPos.x, (int)newPos.y]);
            }
        }
    }

    /// <summary>
    /// The window spans -1..1 around the tile. Every tile in it must be inside the grid, have a
    /// block and be protected. It must also hold no doodad, unless the placed group is marked as
    /// reachable.
    /// </summary>
    bool isTileReachable(DoodadTile tile) {
        Vector2 pos = tile.gridPos;
        float size = Mathf.Max(minReachabilitySize - 1, 0);

        int start = (int)Mathf.Ceil(size / -2.0f);
        int end = (int)Mathf.Ceil(size / 2.0f);

        for (int i = start; i <= end; i++) {
            for (int j = start; j <= end; j++) {
                Vector2 checkPos = new Vector2(pos.x + i, pos.y + j);
                if (!Instance.isInGrid(checkPos)) {
                    return false;
                }

                DoodadTile checkTile = Instance.DoodadMap[(int)checkPos.x, (int)checkPos.y];
                if (checkTile.cell.block == null || !checkTile.IsProtected || (checkTile.doodadPlaced && !checkTile.placedGroup.markedAsReachable)) {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Tiles whose cell is Empty stay null in the info map, and every draw method skips null
    /// entries.
    /// </summary>
    public void buildDataInfoMap() {
        int width = doodadMap.GetLength(0);
        int height = doodadMap.GetLength(1);

        doodadInfoMap = new DoodadInfo[width, height];
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                if (doodadMap[x, y].cell.type == MapCellType.Empty) {
                    continue;
                }
                doodadInfoMap[x, y] = new DoodadInfo();

                doodadInfoMap[x, y].cellType = doodadMap[x, y].cell.type;
                doodadInfoMap[x, y].doodadPlaced = doodadMap[x, y].doodadPlaced;
                doodadInfoMap[x, y].position = doodadMap[x, y].position;
                doodadInfoMap[x, y].protectionLevel = doodadMap[x, y].ProtectionLevel;
                doodadInfoMap[x, y].reachable = doodadMap[x, y].reachable;

                doodadInfoMap[x, y].blockAllDoodads = doodadMap[x, y].blockAllDoodads;
            }
        }
    }

    /// <summary>
    /// The offset is removed first and the result is truncated toward zero. For example, world
    /// (-2.7, 5.3) becomes (1.3, 9.3) and then (1, 9).
    /// </summary>
    public Vector2 WorldToGridInt(Vector2 worldPos) {
        int x = (int)(worldPos.x - worldOffset.x);
        int y = (int)(worldPos.y - worldOffset.y);

        return new Vector2(x, y);
    }

    public Vector2 WorldToGrid(Vector2 worldPos) {
        float x = worldPos.x - worldOffset.x;
        float y = worldPos.y - worldOffset.y;

        return new Vector2(x, y);
    }

    /// <summary>
    /// This needs the info map built by buildDataInfoMap. Excluded tiles and room tiles (negative
    /// levels) are skipped. A tile is drawn red if it holds a doodad, blue if it is blocked, and
    /// otherwise gray at level/3, so level 0 is black and level 3 is white. Grid y is drawn along
    /// world z, at height 8.
    /// </summary>
    public void DrawDoodadGrid() {
        int width = doodadInfoMap.GetLength(0);
        int height = doodadInfoMap.GetLength(1);
        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {
                if (doodadInfoMap[x, y] != null && doodadInfoMap[x, y].protectionLevel != int.MaxValue && doodadInfoMap[x, y].protectionLevel >= 0) {
                    if (doodadInfoMap[x, y].doodadPlaced) {
                       Gizmos.color = Color.red;
                    } else if (doodadInfoMap[x, y].blockAllDoodads) { 
                       Gizmos.color = Color.blue;
                    } else {
                        float graycolorFragment = 1f / 3f * doodadInfoMap[x, y].protectionLevel;
                       Gizmos.color = new Color(graycolorFragment, graycolorFragment, graycolorFragment, 1);
                    }
                    var pos = doodadInfoMap[x, y].position;
                    Gizmos.DrawCube(new Vector3(pos.x + .5f, 8f,  pos.y + .5f), Vector3.one * .7f);
                }
            }
        }
    }

    /// <summary>
    /// The cell-type colours override the gray of the protection level. Path tiles are drawn white
    /// afterwards, on top.
    /// </summary>
    public void DrawDoodadTypes() {
        int width = doodadInfoMap.GetLength(0);
        int height = doodadInfoMap.GetLength(1);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (doodadInfoMap[x, y] == null)
                {
                    continue;
                }
                if (doodadInfoMap[x, y].doodadPlaced)
                {
                    Gizmos.color = Color.red;
                }
                else
                {
                    float graycolorFragment = 1f / 3f * doodadInfoMap[x, y].protectionLevel;
                    Gizmos.color = new Color(graycolorFragment, graycolorFragment, graycolorFragment, 1);
                    if (doodadInfoMap[x, y].cellType == MapCellType.Border)
                    {
                        Gizmos.color = Color.blue;
                    }
                    else if (doodadInfoMap[x, y].cellType == MapCellType.BorderVisible)
                    {
                        Gizmos.color = Color.green;
                    }
                    else if (doodadInfoMap[x, y].cellType == MapCellType.BorderHidden)
                    {
                        Gizmos.color = Color.yellow;
                    }
                    else if (doodadInfoMap[x, y].cellType == MapCellType.Reserved)
                    {
                        Gizmos.color = Color.black;
                    }
                }
                
                var pos = doodadInfoMap[x, y].position;
                Gizmos.DrawCube(new Vector3(pos.x + .5f, 8f, pos.y + .5f), Vector3.one * .7f);
            }
        }

        foreach (Vector2 vec in levelPath)
        {
            var pos = doodadInfoMap[(int)vec.x, (int)vec.y].position;
            Gizmos.color = Color.white;
            Gizmos.DrawCube(new Vector3(pos.x + .5f, 8f, pos.y + .5f), Vector3.one * .7f);
        }
    }

    /// <summary>
    /// Reachable tiles are drawn white and unreachable ones black; excluded tiles are not drawn.
    /// </summary>
    public void DrawDoodadReachability() {
        int width = doodadInfoMap.GetLength(0);
        int height = doodadInfoMap.GetLength(1);
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                if (doodadInfoMap[x, y] != null)
                {
                    Gizmos.color = doodadInfoMap[x, y].reachable ? Color.white : Color.black;
                    var pos = doodadInfoMap[x, y].position;
                    if (doodadInfoMap[x, y].protectionLevel != int.MaxValue)
                    {
                        Gizmos.DrawCube(new Vector3(pos.x + .5f, 8f, pos.y + .5f), Vector3.one * .7f);
                    }
                }
            }
        }
    }

    public List<DoodadTile> RoomTiles {
        get {
            return roomTiles;
        }
    }

    public List<DoodadTile> MapTiles {
        get {
            return mapTiles;
        }
    }

    public DoodadTile[,] DoodadMap {
        get {
            return doodadMap;
        }
    }

    public DoodadInfo[,] DoodadInfoMap {
        get {
            return doodadInfoMap;
        }
    }
}
