/*
 * Unpacks a group on Start: the Destructable and ShadowFX components found in its hierarchy are
 * moved under the scene's Doodads object, then this wrapper is destroyed.
 */
using UnityEngine;

public class DestructableSet : MonoBehaviour {
	void Start() {
		// move doodads to parent and destroy parent
		Transform parent = GameObject.Find ("Doodads").GetComponent<Transform>();
		Destructable[] doodads = transform.GetComponentsInChildren<Destructable>();
		ShadowFX[] shadowfx = transform.GetComponentsInChildren<ShadowFX>();
		
		// Reparenting must come first, because destroying this object would otherwise also destroy
		// its children.
		foreach (Destructable d in doodads) {
			d.transform.parent = parent;
		}
		foreach (ShadowFX s in shadowfx) {
			s.transform.parent = parent;
		}
		
		Destroy (gameObject);
	}
}
