// Stand-ins for the engine's Time, Application, Debug, Resources and TextAsset, and the frame loop
// (SKELETON: the object-model helper implements it).
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; set; }
		public static float deltaTime { get; set; }
		public static float timeScale { get; set; }
		public static float realtimeSinceStartup { get; set; }
		public static int frameCount { get; set; }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, OSXDashboardPlayer, LinuxPlayer, Android }

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; set; }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath { get; set; }
		public static void LoadLevel(string name) { throw new NotImplementedException(); }
		public static void Quit() { throw new NotImplementedException(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DebugBreak() { }
	}

	public class TextAsset : Object
	{
		public string text { get; set; }
	}

	public static class Resources
	{
		public static Object Load(string path) { throw new NotImplementedException(); }
		public static Object Load(string path, Type systemTypeInstance) { throw new NotImplementedException(); }
		public static T Load<T>(string path) where T : Object { throw new NotImplementedException(); }
	}

	/// <summary>The stand-in's own frame loop (not an engine name): host/ and the tests drive frames only through it.</summary>
	public static class EngineLoop
	{
		public static void RunFrames(int count) { throw new NotImplementedException(); }
		public static void EndRun() { throw new NotImplementedException(); }
	}
}
