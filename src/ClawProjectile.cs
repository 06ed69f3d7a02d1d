using UnityEngine;

/// <summary>
/// Homes in on the player. init aims at the player's position raised by yOffset. Each update turns
/// the claw at most maxRotaInDeg toward that point, speeds it up from rest toward speed and moves
/// it, and the claw deactivates after maxTravelTime seconds. The model carries a -90 degree x tilt,
/// so its negative local up axis points along the heading and is the axis used for movement.
/// </summary>
public class ClawProjectile : Projectile
{
	public float maxRotaInDeg;
	public float accelerationPerSec = 10f;
	
	private const float yOffset = 1.2f;
	
	private float traveledTime;
	
	private float curSpeed;
	
	private float maxTravelTime = 2f;
	
	protected override void init()
	{
		Vector3 targetPos = Game.UnitManager.Player.transform.position;
		
		targetPos.y += yOffset;
		
		Vector3 vecToTarget = (targetPos - trans.position).normalized;
		
		trans.rotation = Quaternion.LookRotation(vecToTarget);
		
		Vector3 tmpAngle = trans.localEulerAngles;
		tmpAngle.x -= 90f;
		trans.localEulerAngles = tmpAngle;
	}

	protected override void updatePosition()
	{
		if (this.traveledTime >= this.maxTravelTime) {
			this.IsActivated = false;
			return;
		}
		
		this.traveledTime += Time.deltaTime;
		
		//rotating towards enemy
		Vector3 targetPos = Game.UnitManager.Player.transform.position;
		targetPos.y += yOffset;
		var bonusAngle = trans.localEulerAngles;
		bonusAngle.x += 90f;
		Vector3 vecToTarget = (targetPos - trans.position).normalized;
		// Adding 90 back removes the model tilt so that RotateTowards compares true headings.
		// maxRotaInDeg is applied per frame, not per second.
		trans.rotation = Quaternion.RotateTowards(Quaternion.Euler(bonusAngle), Quaternion.LookRotation(vecToTarget, Vector3.up), maxRotaInDeg);
		
		var tmpAngle = trans.localEulerAngles; 
		tmpAngle.x -= 90f;
		trans.localEulerAngles = tmpAngle;		
		
		// With accelerationPerSec 10 and speed 20, the claw reaches full speed after 2 s.
		curSpeed = Mathf.Min(curSpeed + this.accelerationPerSec * Time.deltaTime, this.speed);
		
		Vector3 dir = trans.rotation * Vector3.up;
		
		trans.position = trans.position + dir * -curSpeed * Time.deltaTime;
	}

	protected override void Activate(bool nowActive)
	{
		// Reactivation resets travel time and speed, so every flight starts from rest and lasts
		// maxTravelTime.
		if(nowActive){
			gameObject.SetActive(nowActive);
			GetComponentInChildren<ParticleSystem>().enableEmission = nowActive;
			traveledTime = 0f;
			curSpeed = 0f;
		} else {
			GetComponentInChildren<ParticleSystem>().enableEmission = nowActive;
			gameObject.SetActive(nowActive);
		}
	}
}
