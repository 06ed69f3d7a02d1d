using UnityEngine;

/// <summary>
/// Throws a fireball along an arc from start to targetPos while spinning it. On the update after
/// progress reaches 1, it spawns the explosion prefab at its position and deactivates.
/// </summary>
public class FireBallProjectile : Projectile
{	
	public GameObject explosion;
	public float rotationSpeed = 300f;
	
	private float totalDistance;
	private float process;
	private Vector3 dir; 
	
	protected override void init()
	{
		this.totalDistance = Vector3.Distance(this.start, this.targetPos);
		this.process = 0f;
		trans.LookAt(targetPos);
		
		Vector3 tmpAngle = trans.localEulerAngles;
		tmpAngle.z += 90f;
		trans.localEulerAngles = tmpAngle;
		
		dir = (targetPos - start).normalized;
		// Crossing the flight direction with world up gives the horizontal side axis used for the
		// spin. That axis is zero if start and target lie on one vertical line.
		dir = Vector3.Cross(dir, Vector3.up).normalized;		
	}
	
	protected override void updatePosition()
	{
		if (this.process == 1f)
		{
			//spawn explosion
			GameObject o = Instantiate(explosion);
			o.transform.position = trans.position;
			//deactivate particle that should now be gone
			IsActivated = false;
			return;
		}
		
		// Progress is clamped to exactly 1f, so the landing check above runs on the following
		// update.
		this.process = Mathf.Clamp(this.process + this.speed / this.totalDistance * Time.deltaTime, 0f, 1f);
		
		Vector2 start = Vector2.zero;
		Vector2 control = new Vector2(this.totalDistance / 2f, this.height);
		Vector2 end = new Vector2(this.totalDistance, 0f);
		
		Vector2 point2D = GeneralHelper.QuadricBezier(start, control, end, this.process);
		
		Vector3 point3D = Vector3.Lerp(this.start, this.targetPos, point2D.x / this.totalDistance);
		
		point3D.y += point2D.y;
		
		trans.position = point3D;

		//flames rotating
		trans.RotateAround(dir, -rotationSpeed * Time.deltaTime);
	}
	
	protected override void Activate(bool nowActive)
	{
		gameObject.SetActive(nowActive);
	}
}
