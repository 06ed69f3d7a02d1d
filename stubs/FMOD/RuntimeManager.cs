// Stand-in for the sound middleware's FMODUnity.RuntimeManager: creates event instances by event
// path. With no banks here, every path gives a new, silent instance.
using FMOD.Studio;

namespace FMODUnity
{
	public static class RuntimeManager
	{
		public static EventInstance CreateInstance(string path)
		{
			return new EventInstance();
		}
	}
}
