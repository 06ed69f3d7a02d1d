/*
 * Drives a spawned object that, after it starts, repeatedly instantiates spawnPrefab at a random
 * point on a circle of spawnRadius around itself. Each wait is drawn between minDuration and
 * maxDuration, and the timer only advances while the player is alive. Death stops spawning and
 * turns off emission on every child particle emitter.
 */
using UnityEngine;


public class DarkClawBehaviour : SpawnedObjectBehaviour
{

	public float spawnRadius = 1;

	public float minDuration = 3f;
	public float maxDuration = 6f;
	[Range(0, 1)]
	public float firstSpawnStartProgress = 0.5f;
	
	public GameObject spawnPrefab;
	

	private float maxTime = 3f;
	private bool spawningIsActive;
	
	private float time;
	
	public override void StartUnit ()
	{
		base.StartUnit ();

		AddHitState();

		StartSpawning();
	}
	
	
	public override void UpdateUnit()
	{
		base.UpdateUnit();
		
		
		if (spawningIsActive && Game.PlayerIsAlive) {
			time += Time.deltaTime;
			
			if (time >= maxTime) {
				Spawn();
			}
		}
	}

	
	protected override void enterDeath ()
	{
		base.enterDeath ();

		StopSpawning();

		ParticleEmitter[] pes = transform.GetComponentsInChildren<ParticleEmitter>();

		foreach (ParticleEmitter pe in pes) {
			pe.emit = false;
		}
	}


	private void StartSpawning ()
	{
		maxTime = GetNewMaxTime();
		// The first wait is shortened. With progress 0.5 and a drawn interval of 4 s, time starts
		// at 2, so the first spawn comes after 2 s.
		time = firstSpawnStartProgress * maxTime;
		
		spawningIsActive = true;
	}

	
	private void StopSpawning ()
	{
		spawningIsActive = false;
	}


	private void Spawn ()
	{
		maxTime = GetNewMaxTime();
		time = 0;
		
		Vector2 randPoint = GeneralHelper.GetPointOnUnitCircle() * spawnRadius;
		
		Vector3 pos = transform.position;
		pos.x += randPoint.x;
		// The circle point's y goes to world z, so spawns lie on the horizontal plane at the
		// claw's own height.
		pos.z += randPoint.y;
		
		Object.Instantiate( spawnPrefab, pos, Quaternion.identity );
	}


	private float GetNewMaxTime ()
	{
		return Random.Range(minDuration, maxDuration);
	}
}
