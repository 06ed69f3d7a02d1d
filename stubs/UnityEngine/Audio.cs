// Stand-in for the engine's AudioSource and AudioRolloffMode. No sound is made: the source keeps
// the values it is given, Play sets isPlaying and Stop clears it (a clip never ends by itself).
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

	public class AudioSource : Behaviour
	{
		public AudioSource()
		{
			volume = 1f;
			minDistance = 1f;
			maxDistance = 500f;
			rolloffMode = AudioRolloffMode.Logarithmic;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool loop { get; set; }
		/// <summary>0 is 2D, 1 is 3D.</summary>
		public float spatialBlend { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
