/*
 * Flies a spear from start to targetPos along an arc that is computed in a plane of ground
 * distance against height. When the arc is finished, the spear deactivates.
 */
using UnityEngine;

public class SpearProjectile:Projectile {

	private float totalDistance;
	private float process;

	protected override void init()
	{
		base.init ();
		totalDistance = Vector3.Distance (start, targetPos);
		process = 0.0f;
	}

	protected override void HandleHitUnit()
	{
		base.HandleHitUnit ();
		PlayHitSound ();
	}

	protected override void updatePosition ()
	{
		if (process == 1.0f) {
			IsActivated = false;
		} else {
			Vector3 previousPos = transform.position;
			// Clamping lets process reach exactly 1, so the check above ends the flight. For
			// example, distance 10 and speed 5 add 0.5 per second, giving two seconds of flight.
			process = Mathf.Clamp (process + speed/totalDistance * Time.deltaTime,0.0f,1.0f);

			Vector2 p0 = Vector2.zero;
			Vector2 p1 = new Vector2(totalDistance/2.0f,height);
			Vector2 p2 = new Vector2(totalDistance,0.0f);

			Vector2 pos = GeneralHelper.QuadricBezier(p0,p1,p2,process);

			// The arc's x value picks a point on the straight ground line, and its y value is
			// added as height.
			Vector3 trueIsometricPosition = Vector3.Lerp(start, targetPos, pos.x/totalDistance);
			trueIsometricPosition.y += pos.y;

			transform.position = trueIsometricPosition;
			// Facing last frame's position and then adding 90 degrees about x keeps the spear
			// turned along the arc.
			transform.LookAt(previousPos);
			Vector3 eulerAngles = transform.localEulerAngles;
			eulerAngles.x += 90.0f;
			transform.localEulerAngles = eulerAngles;
		}
	}

	protected override void Activate (bool nowActive)
	{
		gameObject.SetActive (nowActive);
	}

}
