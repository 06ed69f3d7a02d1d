/*
 * Makes the object drift between random points near its start position, either by moving itself or
 * by sliding a look-at point while it stays put. Start records the start pose and launches a
 * coroutine that picks a new target each interval and resets the shared timer. Update then eases
 * from the previous target to the current one and turns to face the look-at point.
 */
using UnityEngine;
using System.Collections;

public class CameraMover : MonoBehaviour {

    public enum MovementType { Camera, LookAt };

    public MovementType type = MovementType.LookAt;
    [Range(0, 1)]
    public float offset = 0.5f;
    public bool x = true, y = true, z = true;
    [Range(0.1f, 5)]
    public float intervals = 2.0f;
    [Range(1, 20)]
    public float lookAtDistance = 5.0f;

    private Vector3 initialPosition;
    private Vector3 lastPosition;
    private Vector3 targetPosition;
    private Vector3 lookAtPosition;
    private float timer;

    private void Start() {
        initialPosition = targetPosition = lastPosition = transform.position;
        StartCoroutine(PickAnotherPosition());
    }
    private void Update() {
        timer += Time.deltaTime;

        // SmoothStep clamps the ratio to 0..1 and eases it; with intervals 2 and timer 1, t is
        // 0.5, so the blend is halfway.
        float t = Mathf.SmoothStep(0.0f, 1.0f, timer / intervals);

        lookAtPosition = initialPosition + Vector3.forward * lookAtDistance;

        if (type == MovementType.Camera) {
            transform.position = Vector3.Lerp(lastPosition, targetPosition, t);
        } else {
            // In LookAt mode the transform stays put; only the point lookAtDistance units ahead
            // along world +Z moves.
            lookAtPosition = Vector3.Lerp(lastPosition + Vector3.forward * lookAtDistance, targetPosition + Vector3.forward * lookAtDistance, t);
        }

        transform.LookAt(lookAtPosition);
    }
    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(lookAtPosition, 0.5f);
    }
    private IEnumerator PickAnotherPosition() {
        while (enabled) {
            Vector3 pos = Random.insideUnitSphere;

            pos.x = x ? pos.x : 0;
            pos.y = y ? pos.y : 0;
            pos.z = z ? pos.z : 0;

            // offset scales the unit-sphere sample, so with 0.5 the target stays within half a
            // unit of the start.
            targetPosition = initialPosition + pos * offset;

            yield return new WaitForSeconds(intervals);
            // The timer resets only after the wait, and the next loop pass picks a new target, so
            // each blend begins where the last one ended.
            timer = 0;
            lastPosition = targetPosition;
        }
    }
}
