// Stand-ins for the engine's Screen, SleepTimeout and SystemInfo. There is no display: the screen
// is a fixed 1280x720 at 320 dpi, as a phone reports it (a 4.6 inch diagonal; the game takes
// itself for a phone), and the device model names no console.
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
		public static float dpi { get { return 320f; } }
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
