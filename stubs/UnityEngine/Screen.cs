// Stand-ins for the engine's Screen, SleepTimeout and SystemInfo. There is no display: the screen
// is a fixed 1280x720 that does not report its dpi (0, as a device that doesn't know it), and the
// device is a plain PC.
namespace UnityEngine
{
	public static class Screen
	{
		static Screen()
		{
			// The system's own setting, the engine's default.
			sleepTimeout = -2;
		}

		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 0f; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "PC"; } }
	}
}
