/*
 * Groups a GameObject with its rotation, collider type and pattern name into one value.
 */
using UnityEngine;

/// <summary>
/// As a struct it is copied on assignment, but the copies still refer to the same GameObject.
/// </summary>
public struct TerrainObject
{
    public GameObject gameObject;
    public int rotation;
    public TerrainObjectColliderType collider;
    public string patternName;

    /// <summary>
    /// Constructs TerrainObject
    /// </summary>
    public TerrainObject(GameObject gameObject, int rotation, TerrainObjectColliderType collider, string patternName) {
        this.gameObject = gameObject;
        this.rotation = rotation;
        this.collider = collider;
        this.patternName = patternName;
    }
}
