/*
 * Moves and tilts this object's parent to follow a MovingObject, which StartUnit sets to the
 * player. Each LateUpdate eases a direction blend toward the target's running direction, scales it
 * into a side and depth offset, and pitches the parent. It then places the parent at the followed
 * point plus that offset and the fixed offset.
 */
using UnityEngine;

public class MovableCam : MonoBehaviour {
    private MovingObject target;
    public MovingObject Target {
        get { return target; }
        set { target = value; }
    }

    private Vector3 camOffset;
    // position to look at
    private Vector3 targetPosition;
    private Vector3 curPosition;

    public float generalSpeed = 1;
    public float offsetSpeed = .2f;
    public Vector3 offset = new Vector3(0, 7, -5);
    public Vector3 stdRotation = new Vector3(45, 0, 0);
    public float maxZOffset = 1.2f;
    public float maxXOffset = 5f;
    public float rotationSpeed = 3;
    public float maxMovementAngleX = 8f;
    /// <summary>
    /// Eased blend of the target's direction, which returns toward zero at rest. Once fully caught
    /// up on direction (1,0,0), it gives camOffset.x = 5 with the default maxXOffset.
    /// </summary>
    Vector3 process;

    public void StartUnit() {
        try {
            target = Game.UnitManager.Player.gameObject.GetComponent<MovingObject>();
            Game.ControllManager.camRotationOffset = new Vector2(1, -1).normalized;
        } catch {
            Debug.LogWarning("Found no target for Cam!");
        }
    }

    void LateUpdate() {
        if (target != null) {
            // This uses last frame's process, so the offset trails the blend by one frame.
            camOffset.x = maxXOffset * process.x;
            camOffset.z = maxZOffset * process.z;
            if (target.IsRunning) {
                process = Vector3.Lerp(process, target.CurrentDirection, Time.deltaTime * offsetSpeed);
            }
            else {
                process = Vector3.Lerp(process, Vector3.zero, Time.deltaTime * offsetSpeed);
            }

            Vector3 currentRotation = stdRotation;
            if (target.IsRunning) {
                // Running along +z with the defaults pitches the parent to 45 - 8 = 37 degrees.
                currentRotation.x += maxMovementAngleX * -target.CurrentDirection.z;
            }
            if (Vector3.Distance(transform.parent.eulerAngles, currentRotation) > 1f) {
                transform.parent.eulerAngles = Vector3.Lerp(transform.parent.eulerAngles , currentRotation, (rotationSpeed) * Time.deltaTime);
            }

            TargetPosition = target.transform.position;
        }
        // generalSpeed is a fixed fraction, not scaled by frame time, and the default of 1 snaps
        // to targetPosition. With no target, the parent keeps following the last value set through
        // TargetPosition.
        curPosition = Vector3.Lerp(curPosition, targetPosition, generalSpeed);

        transform.parent.position = curPosition + camOffset + offset;
    }

    public Vector3 TargetPosition {
        get { return targetPosition; }
        set { targetPosition = value; }
    }

    /// <summary>
    /// Distance between center of camera-holder and target.
    /// </summary>
    public float DistanceToTarget {
        get { return Vector3.Distance(transform.position - offset, targetPosition); }
    }

    public void ClearTarget() {
        target = null;
    }
}
