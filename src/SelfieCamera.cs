using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the camera to the position used for taking a selfie with multiple enemies in range.
/// </summary>
public class SelfieCamera : MonoBehaviour {

    public Transform cameraDist;
    public Camera cam;

    Vector3 debugLookAt;
    Vector3 debugFocus;

	// Use this for initialization
	void Start () {
        cam.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// When called, the camera will "instantly" move to the calculated position.
    /// </summary>
    /// <param name="focusPoint"></param>
    public void TakeSelfie(Vector3 focusPoint) {
        // average distance between enemies and player
        float radius = 8;

        // minimum distance between player and selfie-target
        float minDistance = 2;

        // cancel camera-moving when there is no player
        if(Game.UnitManager.Player == null) {
            return;
        }

        Vector3 playerPos = Game.UnitManager.Player.transform.position;
        Vector3 playerMovDir = Game.UnitManager.Player.GetComponent<MovingObject>().CurrentDirection;

        Vector3 selfiePos = playerPos;
        Vector3 lookTarget = Vector3.zero;

        // find attackables in radius
        List<Attackable> attackables = Game.UnitManager.getAllAttackablesInArea(Game.UnitManager.Player.gameObject, radius);

        // only using attackables of type enemy
        List<Attackable> enemyAttackables = new List<Attackable>();
        foreach(Attackable att in attackables) {
            if (att.GetComponent<Enemy>() != null) {
                enemyAttackables.Add(att);
            }
        }

        // find center of attackables
        foreach (Attackable att in enemyAttackables) {
            // Averaged relative to the player, then moved back to world space after the division.
            lookTarget += att.transform.position - playerPos;
        }

        if (enemyAttackables.Count > 0)
            lookTarget = lookTarget / enemyAttackables.Count;
        else
            lookTarget = playerMovDir;
        lookTarget += playerPos;

        // find distance to radius
        float furtherPoint = minDistance;
        foreach(Attackable att in enemyAttackables) {
            // The farthest enemy's distance (at least 2) is kept.
            furtherPoint = Mathf.Max(furtherPoint, Vector3.Distance(att.transform.position, lookTarget));
        }
        minDistance = furtherPoint;
        // Half that distance, directed away from the look target.
        selfiePos = playerPos + (lookTarget - playerPos).normalized * -1 * minDistance * .5f;

        // move camera
        transform.position = selfiePos;

        debugLookAt = lookTarget;
        debugFocus = focusPoint;
    }

    void OnDrawGizmos () {
        // draw the lookat position
        Gizmos.color = Color.red;
        // Both gizmos stay at the origin until TakeSelfie has run once.
        Gizmos.DrawSphere(debugLookAt, 1f);

        // drawing debug positon of interest
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(debugFocus, 1f);
    }
}
