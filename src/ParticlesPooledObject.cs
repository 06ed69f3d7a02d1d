using UnityEngine;

/// <summary>
/// A pooled effect whose particle systems (its own and its children's) play each time the pool
/// hands it out and stop when it goes back.
/// </summary>
public class ParticlesPooledObject : PooledObject
{
	private ParticleSystem[] particleSystems;

	protected override void Awake()
	{
		base.Awake();
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	public override void ToggleOn()
	{
		base.ToggleOn();
		foreach (ParticleSystem particles in particleSystems)
			particles.Play();
	}

	public override void ToggleOff()
	{
		base.ToggleOff();
		foreach (ParticleSystem particles in particleSystems)
			particles.Stop();
	}
}
