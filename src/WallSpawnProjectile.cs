/*
 * Spawns a row of objects in front of the projectile and drives them forward each frame until the
 * lifetime passes maxLifeTime. setupObjects sets the row size and a buff value for each spawned
 * object. Without it, objectsToSpawn keeps its previous value, which starts at 0. On expiry the
 * count resets to spawnObjectsNum and setup is cleared.
 */
using UnityEngine;

public class WallSpawnProjectile : Projectile {

	public float maxLifeTime = 4.0f;
	private float curLifeTime;
	private float minDistance = 0.2f;
	private int objectsToSpawn;
	public int spawnObjectsNum = 5;
	private float offset = 1.5f;
	public GameObject spawnedObject;
	private BuffType objectBuff;
	private float objectValue;

	private bool setup;

	private float curDistance;
	private float totalRange;
	private Transform[] spawnedTrans;
	private bool objectsSpawned;

	public void setupObjects(int objectsToSpawn, BuffType objectBuff, float objectValue){
		this.objectsToSpawn = objectsToSpawn;
		spawnedTrans = new Transform[objectsToSpawn];
		this.objectBuff = objectBuff;
		this.objectValue = objectValue;
		setup = true;
	}

	protected override void init()
	{
		Debug.Log ("inited");
		curLifeTime = 0.0f;
		curDistance = minDistance;
		spawnedTrans = new Transform[objectsToSpawn];
		objectsSpawned = false;
	}

	protected override void HandleHitUnit()
	{
		GetComponent<Collider> ().enabled = false;
		FadeOutFX ();
	}

	protected override void updatePosition ()
	{
		if(IsActivated){
			if (curLifeTime > maxLifeTime) {
				// The next launch spawns spawnObjectsNum objects unless setupObjects runs again
				// first.
				objectsToSpawn = spawnObjectsNum;
				setup = false;
				IsActivated = false;
			} else {

				curLifeTime += Time.deltaTime;
				curDistance += speed * Time.deltaTime;

				if (objectsSpawned) {

					// Each object moves along its own forward axis, which is fixed from direction
					// when it spawns.
					for (int i = 0; i < objectsToSpawn; i++) {
						if (spawnedTrans [i] != null) {
							spawnedTrans [i].Translate (Vector3.forward * speed * Time.deltaTime);
						}
					}

				}
				if (!objectsSpawned) {

					// curDistance starts at minDistance and only grows, so spawning happens on the
					// first active update.
					if (curDistance >= minDistance) {

						for (int i = 0; i < objectsToSpawn; i++) {

							GameObject go =  (GameObject)Instantiate (spawnedObject, trans.position, Quaternion.LookRotation (direction));
							if(setup){
								SourceBuff sb = go.GetComponent<BuffableObject>().GetSourceBuff(objectBuff);
								if(sb != null)
									sb.value = objectValue;
								else
									Debug.LogError("Cant find buff : "+objectBuff);
							}
							spawnedTrans [i] = go.transform;

							spawnedTrans [i].Translate (Vector3.forward * curDistance);
							// This centers the row: with 5 objects, Floor(2.5) is 2, so i minus 2
							// runs from -2 to 2, and times 1.5 the sideways shifts run from -3 to
							// 3.
							spawnedTrans [i].Translate (Vector3.left * (i - Mathf.Floor (objectsToSpawn / 2.0f)) * offset);

						}
						objectsSpawned = true;
					}

				}


			}
		}
	}

	private void ActivateFX(){
		
	}

	private void FadeOutFX(){
		
	}

	private void DeactivateFX(){
		
	}

	protected override void Activate (bool nowActive)
	{
		// The collider is live only while the projectile is active; HandleHitUnit turns it off
		// after a hit.
		GetComponent<Collider> ().enabled = nowActive;
		if (nowActive) {
			ActivateFX ();
		} else {
			DeactivateFX ();
		}
	}

}
