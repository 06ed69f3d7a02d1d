/*
 * Grows a ring outward at speed. When the ring's radius reaches minRadius, it spawns
 * objectsToSpawn copies of spawnedObject at the projectile, each turned evenly around the vertical
 * axis. On later updates every copy moves forward at the same speed until maxLifeTime has passed.
 * If setupObjects was called before the copies appear, each copy's buff of the chosen type gets
 * the stored value and, optionally, a lifetime.
 */
using UnityEngine;

public class CircleSpawnProjectile : Projectile
{
	public GameObject spawnedObject;
	public float maxLifeTime = 4f;
	public float minRadius = 2f;
	public int objectsToSpawn = 8;
	
	private float curLifeTime;
	private BuffType objectBuff;
	private float objectValue;
	private float objectLifeTime;
	private bool setup;
	private float curRadius;
	private float totalRadius;
	private Transform[] spawnedTrans;
	private bool objectsSpawned;
	
	protected override void init()
	{
		this.curLifeTime = 0f;
		this.curRadius = 0f;
		this.spawnedTrans = new Transform[this.objectsToSpawn];
		objectsSpawned = false;
	}
	
	/// <summary>
	/// Stores buff settings that are applied when the copies spawn. The default objectLifeTime of
	/// -1 leaves each buff's own maxLifeTime unchanged.
	/// </summary>
	public void setupObjects(BuffType objectBuff, float objectValue, float objectLifeTime = -1)
	{
		this.objectBuff = objectBuff;
		this.objectValue = objectValue;
		this.objectLifeTime = objectLifeTime;
		this.setup = true;
	}
	
	protected override void HandleHitUnit()
	{
		// Turning the collider off at the first hit stops further hits; Activate(true) turns it
		// back on at the next activation.
		base.GetComponent<Collider>().enabled = false;
		this.FadeOutFX();
	}
	
	protected override void updatePosition()
	{
		if (!this.IsActivated) {
			return;
		}
		
		if (this.curLifeTime > this.maxLifeTime) {
			this.setup = false;
			this.IsActivated = false;
			return;
		}
		
		this.curLifeTime += Time.deltaTime;
		this.curRadius += this.speed * Time.deltaTime;
		
		if(objectsSpawned) {
			for (int i = 0; i < this.objectsToSpawn; i++) {
				if(spawnedTrans[i] != null) {
					spawnedTrans[i].Translate(Vector3.forward * speed * Time.deltaTime);
				}
			}
		}
		
		if(!objectsSpawned && curRadius >= minRadius) {
			for(int i = 0; i < this.objectsToSpawn; i++) {
				// With 8 objects the copies face 0, 45, 90 and so on up to 315 degrees.
				var deg = (360f / this.objectsToSpawn) * i;
				Quaternion rota = Quaternion.AngleAxis(deg, Vector3.up);
				GameObject go = (GameObject) Instantiate(this.spawnedObject, trans.position, rota);
				if(setup) {
					SourceBuff buff = go.GetComponent<BuffableObject>().GetSourceBuff(objectBuff);
					if(buff != null) {
						buff.value = this.objectValue;
						if(objectLifeTime != -1f){
							buff.maxLifeTime = this.objectLifeTime;
						}
					}
				}
				spawnedTrans[i] = go.transform;
				// Pushing a new copy forward by speed × curLifeTime puts it on the ring's current
				// radius instead of at the centre.
				spawnedTrans[i].Translate(Vector3.forward * speed * curLifeTime);
			}
			objectsSpawned = true;
		} 
	}
	
	private void ActivateFX()
	{
	}
	
	private void FadeOutFX()
	{
	}
	
	private void DeactivateFX()
	{
	}
	
	protected override void Activate(bool nowActive)
	{
		base.GetComponent<Collider>().enabled = nowActive;
		if (nowActive) {
			this.ActivateFX();
		} else {
			this.DeactivateFX();
		}
	}
	
}
