// Stand-ins for the engine's ParticleSystem (with its EmissionModule, VelocityOverLifetimeModule and
// MinMaxCurve) and the legacy ParticleEmitter. No particle is ever emitted or simulated: the
// systems keep the values they are given, Play and Stop only switch isPlaying, and there are never
// live particles (particleCount 0, IsAlive false).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private MinMaxCurve velocityY;

		public ParticleSystem()
		{
			duration = 5f;
			emissionRate = 10f;
			enableEmission = true;
			startColor = Color.white;
			startSpeed = 5f;
		}

		public float duration { get; set; }
		public float emissionRate { get; set; }
		public bool enableEmission { get; set; }
		public Color startColor { get; set; }
		public float startSpeed { get; set; }
		public int particleCount { get { return 0; } }

		/// <summary>A handle on this system's emission settings (enabled is enableEmission).</summary>
		public EmissionModule emission { get { return new EmissionModule(this); } }

		public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }

		/// <summary>Nothing is emitted: playing and stopping only switch isPlaying.</summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>There are no particles to remove.</summary>
		public void Clear() { }
		/// <summary>No particle is ever alive here.</summary>
		public bool IsAlive() { return false; }

		public struct EmissionModule
		{
			private ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled
			{
				get { return system.enableEmission; }
				set { system.enableEmission = value; }
			}
		}

		public struct VelocityOverLifetimeModule
		{
			private ParticleSystem system;

			internal VelocityOverLifetimeModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve y
			{
				get { return system.velocityY; }
				set { system.velocityY = value; }
			}
		}

		public struct MinMaxCurve
		{
			private float curveConstant;

			public MinMaxCurve(float constant) { curveConstant = constant; }
		}
	}

	public class ParticleEmitter : Component
	{
		public ParticleEmitter()
		{
			emit = true;
		}

		public bool emit { get; set; }
		public int particleCount { get { return 0; } }
	}
}
