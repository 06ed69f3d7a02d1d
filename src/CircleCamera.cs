/*
 * Orbits the camera around the player at radius and yOffset above, turning rotPerSec degrees per
 * second and looking at a point lookOffset above the player.
 */
using UnityEngine;

public class CircleCamera : MonoBehaviour {
    /// <summary>
    /// Angle in degrees that grows without bound; Sin and Cos wrap it.
    /// </summary>
    float rota = 0.0f;
    public float radius = 4.0f;
    public float rotPerSec = 180.0f;
    public float yOffset = 2.0f;
    public float lookOffset = 0.5f;

    void LateUpdate() {
        rota += rotPerSec * Time.deltaTime;
        Vector2 camOffset = new Vector2(Mathf.Sin(rota * Mathf.Deg2Rad), Mathf.Cos(rota * Mathf.Deg2Rad));
        camOffset *= radius;

        Vector3 target = Game.UnitManager.Player.transform.position;
        target.x += camOffset.x;
        target.y += yOffset;
        target.z += camOffset.y;

        transform.position = target;

        Vector3 lookAhead = Game.UnitManager.Player.transform.position;
        lookAhead.y += lookOffset;
        transform.LookAt(lookAhead);
    }
}
