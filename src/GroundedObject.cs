/*
 * Snaps the object onto the terrain height at start, then removes this component.
 */
using UnityEngine;

public class GroundedObject : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float height = TerrainManager.Instance.HeightAt(transform.position);
		transform.position = new Vector3(transform.position.x, height, transform.position.z);
		DestroyImmediate(this);
	}
}
