using UnityEngine;

/// <summary>
/// Carries fire along an arc from start to targetPos. When progress reaches 1, it takes a fireSpawn
/// ground effect from the asset pool, places it at the terrain height under the projectile, and
/// deactivates.
/// </summary>
public class FireProjectile : Projectile
{
	public GroundEffect fireSpawn;
	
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
			// The spawn happens only while the projectile is still active, so a deactivated
			// projectile that keeps getting updates spawns no more fire.
			if(IsActivated) {
				//Get Y Position of the terrain
				float terrainY = TerrainManager.Instance.HeightAt(this.trans.position);
				
				Vector3 groundPos = new Vector3(trans.position.x, terrainY, trans.position.z);
				
				Game.AssetLibrary.GetPrefabFromPool(this.fireSpawn.gameObject, groundPos);
			}
			
			this.IsActivated = false;
			return;
		}
		
		Vector3 prevPosition = trans.position;
		
		this.process = Mathf.Clamp(this.process + this.speed / this.totalDistance * Time.deltaTime, 0f, 1f);
		
		Vector2 start = Vector2.zero;
		Vector2 control = new Vector2(this.totalDistance / 2f, this.height);
		Vector2 end = new Vector2(this.totalDistance, 0f);
		
		Vector2 point2D = GeneralHelper.QuadricBezier(start, control, end, this.process);
		
		Vector3 point3D = Vector3.Lerp(this.start, this.targetPos, point2D.x / this.totalDistance);
		
		point3D.y += point2D.y;
		
		trans.position = point3D;
		
		// Facing the previous position makes the model's orientation follow the slope of the arc.
		// The 180 degrees added on x below adjusts that for the model.
		trans.LookAt(prevPosition);
		
		Vector3 tmpAngle = trans.localEulerAngles;
		
		tmpAngle.x += 180f;
		
		trans.localEulerAngles = tmpAngle;
	}
	
	protected override void Activate(bool nowActive)
	{
	}
}
