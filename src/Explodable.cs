/*
 * Pooled explosion. Turning it on resets the effect and damages and pushes back every attackable
 * in range once, with a flat amount regardless of distance. It then plays a hit sound and shakes
 * the camera. Update fades the child light to zero over lightDuration and returns the object to
 * the pool through NotifyDisabled once explosionDuration has passed.
 */
using UnityEngine;

public class Explodable : ParticlesPooledObject
{
	public float range = 3;
	public float damage = 50;
	public float pushBack = 10;
	public float explosionDuration = 1.1f;
	public float lightDuration = 1.1f;

	private float curExplosionTime = 0;
	private Light lightRef;
	private float lightStartIntensity;
	private AudioHandler audioHandler;

	protected override void Awake()
	{
		audioHandler = GetComponent<AudioHandler>();
		lightRef = GetComponentInChildren<Light>();
		lightStartIntensity = lightRef.intensity;
        // The light and its intensity are read before base.Awake runs.
        base.Awake();
	}

	protected override void Update()
	{
		base.Update();

		if (isActive)
		{
			curExplosionTime += Time.deltaTime;
			// Linear fade, for example after 0.55 s of a 1.1 s duration t is 0.5 and the light is
			// at half intensity.
			float t = 1f - (curExplosionTime / lightDuration);
			t = Mathf.Clamp01(t);

			lightRef.intensity = lightStartIntensity * t;

			if (curExplosionTime >= explosionDuration)
				RemoveExplosion();
		}
	}

	void Explode()
	{
		curExplosionTime = 0;
		// The starting intensity is read once and restored on each explosion, so a pooled
		// instance starts every explosion at full light.
		lightRef.intensity = lightStartIntensity;

		var attackables = Game.UnitManager.getAllAttackablesInArea(gameObject, range);
		foreach (Attackable attackable in attackables)
		{
			attackable.applyDamage(damage);
			MovingObject movingObject = attackable.GetComponent<MovingObject>();
			if (movingObject != null)
				movingObject.pushBack(transform, pushBack);
		}

		PlayExplosionSound();

		Game.CameraShaker.Shake(CameraShaker.LOW_INTENSITY, 0.007f);
	}

    void RemoveExplosion()
    {
		NotifyDisabled();
	}

	public override void ToggleOn()
	{
		base.ToggleOn();
		Explode();
	}

	void PlayExplosionSound()
	{
		if (audioHandler != null)
		{
			audioHandler.Play(SoundType.ProjectileHit, transform.position);
		}
	}
}
