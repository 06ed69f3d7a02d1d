/*
 * Describes one doodad to spawn: its prefab, category and group flags, its centre tile, and a
 * position and rotation worked out from the group's settings. The template is built once, and
 * assignCustomValues lets subclasses adjust the spawned object.
 */
using UnityEngine;

public class DoodadTemplate {
    public GameObject gameObject;
    public DoodadCategory category;
    public bool markedAsReachable;

    public float x;
    public float y;
    public float scale;
    public Vector3 rotation;

    public DoodadTile center;

    public LevelSection section;

    float maxRandomOffset;

    public DoodadTemplate(GameObject gameObject, DoodadGroup group, DoodadTile tile, float scale = 1f) {
        // This is 0.5 for an even sizeInGrid and 0 for an odd one. For example, size 2 gives 3 % 2
        // / 2 = 0.5, and size 3 gives 0; size 0 is forced to 0.
        float halfTileDiff = (group.sizeInGrid + 1) % 2 / 2.0f;
        Vector2 randomOffset = Random.insideUnitCircle * maxRandomOffset;
        if (group.sizeInGrid == 0)
        {
            halfTileDiff = 0;
        }

        this.gameObject = gameObject;
        category = group.category;
        markedAsReachable = group.markedAsReachable;
        center = tile;

        this.scale = scale;
        x = tile.position.x + randomOffset.x + halfTileDiff;
        y = tile.position.y + randomOffset.y + halfTileDiff;
        rotation = gameObject.transform.rotation.eulerAngles + group.rotationRange.random();
	    if (group.rotationSteps == 0) {
		    rotation.y = Random.Range(0, 360); //free rotation
	    } else {
            // Integer division snaps the angle down to a multiple of 360/steps. For example, with
            // 4 steps and a roll of 250, 250/90 = 2, which gives 180.
            rotation.y = Random.Range(0, 360) / (360 / (group.rotationSteps)) * (360 / group.rotationSteps); //random increased by rotSteps
	    }
    }

    public virtual void assignCustomValues(GameObject instance) {}
}
