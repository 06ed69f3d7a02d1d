using UnityEngine;

/// <summary>
/// Moves the projectile along an arc from start to targetPos, facing along its path, and
/// deactivates it on the update after it lands. init must run first to set the distance.
/// </summary>
public class LichWizardProjectile : Projectile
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
		
		// At speed 8 over 16 units, progress rises 0.5 per second, so the flight lasts 2 s.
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
		
		tmpAngle.x += 180f;
		
		trans.localEulerAngles = tmpAngle;
	}
	
	protected override void Activate(bool nowActive)
	{
	}
}
