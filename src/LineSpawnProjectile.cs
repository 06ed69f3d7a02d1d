using UnityEngine;

/// <summary>
/// Slides along the ground in direction at speed for up to maxLifeTime seconds. About every
/// spawnInterval seconds it drops a pooled spawnedObject, as long as the grid cell below is
/// reachable; an unreachable cell at a spawn check ends the projectile. When fired with an audio
/// handler, it plays a looping sound centred on its path for the whole trail.
/// </summary>
public class LineSpawnProjectile : Projectile
{
	public GameObject spawnedObject;
	public float maxLifeTime = 4f;
	public float spawnInterval = 0.4f;
	[HideInInspector]
	public float spawnedLifeTime;
	
	private float curLifeTime;
	private float lastSpawned;
	private float totalDistance;
	
	protected override void init()
	{
		base.init();
		this.curLifeTime = 0f;
		this.lastSpawned = 0f;
	}
	
	protected override void HandleHitUnit()
	{
	}
	
	protected override void WasFired()
	{
		base.WasFired();
		if (this.audioHandler != null) {
			this.PlayEffectLoopSound();
		}
	}
	
	protected override void updatePosition()
	{
		if (!this.IsActivated) {
			return;
		}
		
		if (this.curLifeTime > this.maxLifeTime) {
			this.IsActivated = false;
			return;
		}
		
		this.curLifeTime += Time.deltaTime;
		Vector3 nextPosition = trans.position + direction * speed * Time.deltaTime;
		// Height is sampled at the old position, so the new position takes the ground height of
		// the spot it left.
		nextPosition.y = TerrainManager.Instance.HeightAt (trans.position);
		trans.position = nextPosition;
		
		// Because lastSpawned starts at 0, an interval of 0.4 s gives the first drop on the first
		// frame after 0.4 s has passed.
		if (this.lastSpawned + this.spawnInterval < this.curLifeTime) {
			Vector2 curGridPosition = DoodadManager.Instance.WorldToGrid (new Vector2 (nextPosition.x, nextPosition.z));
			if (DoodadManager.Instance.DoodadInfoMap[(int)curGridPosition.x, (int)curGridPosition.y].reachable) {
				this.lastSpawned = this.curLifeTime;
				GameObject go = ((Component)Game.AssetLibrary.GetPrefabFromPool(this.spawnedObject, trans.position)).gameObject;
				// A positive spawnedLifeTime overrides the ground effect's lifetime; zero or less
				// keeps the prefab's own value.
				if ((go.GetComponent<GroundEffect> () != null) && (this.spawnedLifeTime > 0f)) {
					go.GetComponent<GroundEffect> ().maxLifeTime = this.spawnedLifeTime;
				}
				go.transform.LookAt (nextPosition + direction);
			}
			else {
				this.IsActivated = false;
				return;
			}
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
		if (nowActive)
		{
			this.ActivateFX();
		}
		else
		{
			this.DeactivateFX();
		}
	}
	
	private Vector3 GetCenterPos() {
		Vector3 curPostion = this.transform.position;
		// With speed 5 and maxLifeTime 4, this point lies 10 units ahead. That is the path's
		// midpoint when it is measured at launch, as WasFired does.
		Vector3 moveMent = direction * speed * (maxLifeTime * 0.5f);
		return curPostion + moveMent;
	}
	
	private void PlayEffectLoopSound() {
		float duration = this.maxLifeTime;
		GroundEffect effect = this.spawnedObject.GetComponent<GroundEffect> ();
		if (effect != null) {
			// The loop lasts for the trail plus the prefab's GroundEffect lifetime; for example, 4
			// s + 3 s gives 7 s.
			duration += effect.maxLifeTime;
		}
		
		this.audioHandler.PlayLoop(SoundType.Custom, this.GetCenterPos(), duration);
	}
}
