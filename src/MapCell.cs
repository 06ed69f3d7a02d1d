using UnityEngine;

/// <summary>
/// A value type: edit cells in place through the array element, as in map[y, x].type = …, or write
/// the whole struct back.
/// </summary>
public struct MapCell {
    public MapCellType type;
    public MapBlock block;
    public bool isProtected;

    // store mapHeight in grid. needed for features
    public float height;

    /// <summary>
    /// New cells start unprotected at height 0.
    /// </summary>
    public MapCell(MapCellType type, MapBlock block) {
        this.type = type;
        this.block = block;
        this.isProtected = false;
        this.height = 0;
    }
}
