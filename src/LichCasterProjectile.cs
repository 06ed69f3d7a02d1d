using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a timed strike on the player. init switches off all effects and the collider, places the
/// object on the player and starts Targeting. While targeting, updates drift the object toward the
/// player. After targetingTime the targeting particles stop and the cast particles play; the
/// collider turns on 0.1 s later and stays on for 0.5 s, then Deactivate switches everything off.
/// </summary>
public class LichCasterProjectile : Projectile
{
	public GameObject targetFXContainer;
	public GameObject castFXContainer;
	public float targetingTime = 3f;
	
	private ParticleSystem[] targetingParticleSystems;
	private ParticleSystem[] castingParticleSystems;
	private float[] particleAlphas;
	private float maxFadeTime;
	private bool isTargeting;
	
	/// <summary>
	/// Caches the child particle systems of both containers for init and the effect helpers. Both
	/// containers must be assigned.
	/// </summary>
	private void Awake()
	{
		this.targetingParticleSystems = targetFXContainer.GetComponentsInChildren<ParticleSystem>();
		this.castingParticleSystems = castFXContainer.GetComponentsInChildren<ParticleSystem>();
	}
	
	protected override void init()
	{
		this.DeactivateFX();
		this.isTargeting = true;
		base.GetComponent<Collider>().enabled = false;
		trans.position = Game.UnitManager.Player.transform.position;
		StartCoroutine(Targeting());
	}
	
	private IEnumerator Targeting()
	{
		this.ActivateFX();
		yield return new WaitForSeconds(this.targetingTime);
		this.isTargeting = false;

		foreach(var targetFX in targetingParticleSystems) {
			targetFX.Stop();
		}
		
		foreach(var castFX in castingParticleSystems) {
			castFX.Play();
		}

		yield return new WaitForSeconds(0.1f);
		
		base.GetComponent<Collider>().enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		
		this.Deactivate();
		
		yield break;
	}
	
	protected override void updatePosition()
	{
		if (!this.IsActivated) {
			return;
		}
		
		if (this.isTargeting) {
			Vector3 target = Game.UnitManager.Player.transform.position;
			// A Lerp factor of 2 × deltaTime closes 2% of the gap per frame at 100 fps, so the
			// marker trails the player.
			trans.position = Vector3.Lerp(trans.position, target, 2f * Time.deltaTime);
		}
	}
	
	protected override void HandleHitUnit()
	{
		// The collider goes off at the first hit, so one cast does not keep hitting after that.
		base.GetComponent<Collider>().enabled = false;
	}
	
	public void Deactivate()
	{
		base.GetComponent<Collider>().enabled = false;
		this.DeactivateFX();
	}
	
	private void ActivateFX()
	{
		foreach(var targetFX in targetingParticleSystems) {
			targetFX.Play();
		}
	}
	
	private void DeactivateFX()
	{
		foreach (var targetFX in targetingParticleSystems) {
			targetFX.Stop();
		}
		
		foreach(var castFX in castingParticleSystems) {
			castFX.Stop();
		}
	}
	
	protected override void Activate(bool nowActive)
	{
		GetComponent<Collider>().enabled = nowActive;
		
		if (nowActive) {
			this.ActivateFX();
		} else {
			this.DeactivateFX();
		}
	}
}
