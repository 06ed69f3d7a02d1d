/*
 * Flies the axe along an arc from start to targetPos and deactivates it on the update after it
 * lands. init must run first, because it sets the distance that paces every step.
 */
using UnityEngine;

public class AxeProjectile : Projectile
{
	private float totalDistance;
	private float process;
		
	protected override void init()
	{
		this.totalDistance = Vector3.Distance(this.start, this.targetPos);
		this.process = 0f;
	}
	
	protected override void updatePosition()
	{
		if (this.process == 1f) {
			IsActivated = false;
			return;
		}
		
		Vector3 prevPosition = trans.position;
		
		// Progress grows by speed/totalDistance per second, so at speed 10 over 20 units the
		// flight takes 2 s. Clamp pins progress to exactly 1f, which lets the equality check above
		// fire.
		this.process = Mathf.Clamp(this.process + this.speed / this.totalDistance * Time.deltaTime, 0f, 1f);
		
		Vector2 start = Vector2.zero;
		Vector2 control = new Vector2(this.totalDistance / 2f, this.height);
		Vector2 end = new Vector2(this.totalDistance, 0f);
		
		Vector2 point2D = GeneralHelper.QuadricBezier(start, control, end, this.process);
		
		Vector3 point3D = Vector3.Lerp(this.start, this.targetPos, point2D.x / this.totalDistance);
		
		point3D.y += point2D.y;
		
		trans.position = point3D;
		
		trans.LookAt(prevPosition);
		
		Vector3 tmpAngle = trans.localEulerAngles;
		
		tmpAngle.x += 90f;
		
		// LookAt faced the previous position, so the model points back along its path; the extra
		// 90 degrees on x tilts it to match.
		trans.localEulerAngles = tmpAngle;
	}
	
	protected override void Activate(bool nowActive)
	{
	}
}
