/*
 * Holds one sub-tile of the doodad grid: its world and grid position, its map cell, and its
 * placement and reachability flags. It keeps a float Protection and an integer ProtectionLevel.
 * The integer only changes when one of the act methods runs, and IsProtected reads only that
 * integer.
 */
using UnityEngine;

public class DoodadTile {
    public bool visited;
    public Vector2 position;
    public Vector2 gridPos;
    public Vector2 Center {
        get {
            return new Vector2(position.x + 0.5f, position.y + 0.5f);
        }
    }
    public MapCell cell;
    public bool doodadPlaced;
    public bool blockAllDoodads;
    public bool reachable;
    public bool reachabilityChecked;
    public DoodadGroup placedGroup;

    public bool IsProtected {
        get {
            return !(protectionLevel == int.MaxValue);
        }
    }

    /// <summary>
    /// This value is stale until actProtectionLevelNormal, Low or High is called after Protection
    /// changes.
    /// </summary>
    int protectionLevel;
    public int ProtectionLevel {
        get {
            return protectionLevel;
        }
    }

    float protection;
    public float Protection {
        set {
            protection = value;
        }
        get {
            return protection;
        }
    }

    /// <summary>
    /// Every tile starts out excluded, with both values at int.MaxValue.
    /// </summary>
    public DoodadTile(Vector2 position, Vector2 gridPos, MapCell cell)
    {
        this.position = position;
        this.gridPos = gridPos;
        this.cell = cell;
        this.protection = int.MaxValue;
        this.protectionLevel = int.MaxValue;
        visited = false;
        doodadPlaced = false;
        blockAllDoodads = false;
        placedGroup = null;
        reachable = false;
        reachabilityChecked = false;
    }

    /// <summary>
    /// Normal rounds, Low floors and High ceils. For example, 2.4 gives 2, 2 and 3. Anything at or
    /// above int.MaxValue stays int.MaxValue, so an excluded tile stays excluded.
    /// </summary>
    public void actProtectionLevelNormal() {
	    protectionLevel = protection >= int.MaxValue ? int.MaxValue : Mathf.RoundToInt(protection);
    }

    public void actProtectionLevelLow() {
	    protectionLevel = protection >= int.MaxValue ? int.MaxValue : Mathf.FloorToInt(protection);
    }

    public void actProtectionLevelHigh() {
	    protectionLevel = protection >= int.MaxValue ? int.MaxValue : Mathf.CeilToInt(protection);
    }
}
