/*
 * Keeps terrain colliders enabled only near the player. StartUnit snapshots the colliders under
 * the Terrain object with their positions and enabled states, and each CheckCollider call compares
 * them with the player's position. Positions are cached once, so a collider is judged by where it
 * was at startup.
 */
using UnityEngine;

public class ColliderManager {
	const float maxDistanceToPlayer = 15.0f;
	const float maxManhattanDistance = 25.0f;
	Collider [] colliders;
	Holder [] holders;

	struct Holder {
		public Vector3 pos;
		public Collider collider;
		public bool isEnabled;
	}

	public void StartUnit() {
		GameObject terrain = GameObject.Find( "Terrain");
		if (terrain != null ) {
			colliders = terrain.GetComponentsInChildren<Collider> ();
			holders = new Holder[colliders.Length];
			
			for(int i = 0; i < colliders.Length ; i++) {
				holders[i].pos = colliders[i].transform.position;
				holders[i].collider = colliders[i];
				holders[i].isEnabled = colliders[i].enabled;
			}
		}
	}

	public void CheckCollider() {
		// Nothing is done if StartUnit found no terrain or never ran.
		if (holders == null)
			return;

		float distance = 0.0f;
		Vector3 pos = Game.UnitManager.Player.transform.position;
		Vector3 manhattanDistance = new Vector3();
		for(int i = 0; i < holders.Length; i++) {
			Vector3 p = holders[i].pos;
			manhattanDistance.x = p.x > pos.x ? p.x-pos.x : pos.x-p.x;
			manhattanDistance.y = p.y > pos.y ? p.y-pos.y : pos.y-p.y;
			manhattanDistance.z = p.z > pos.z ? p.z-pos.z : pos.z-p.z;
			distance = manhattanDistance.x + manhattanDistance.y + manhattanDistance.z;
			// The cheap Manhattan sum is checked first, and the Euclidean distance is computed
			// only below 25. An offset of (10,10,10) sums to 30, so that collider is disabled even
			// though it is only about 17.3 away.
			if ( distance < maxManhattanDistance ) {
				distance = Vector3.Distance(holders[i].pos, pos);
				// When the Manhattan sum is below 25 but the distance is 15 or more, the state is
				// left as is. A collider turns on only within 15 and off only past a Manhattan sum
				// of 25.
				if (distance < maxDistanceToPlayer) {
					// The cached flag lets unchanged colliders skip writing collider.enabled.
					if (holders[i].isEnabled == false) {
						holders[i].collider.enabled = true;
						holders[i].isEnabled = true;
					}
				}
			} else if (holders[i].isEnabled == true) {
				holders[i].collider.enabled = false;
				holders[i].isEnabled = false;
			}
		}	
	}
}
