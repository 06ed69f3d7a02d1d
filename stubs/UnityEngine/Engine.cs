// Stand-ins for the engine's Time, Application, Debug, Resources and TextAsset. Time is advanced by
// the stand-in's frame loop (EngineLoop) by a fixed step; Application.LoadLevel unloads the scene
// synchronously (no scene files: nothing is created for the loaded scene) and reports a desktop
// platform unless a test sets a phone's through Application.SetPlatform; Resources gives text
// files under the output's Resources/ folder and blank placeholders for the missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		// Kept in double so that long runs add up the fixed steps exactly enough; read as float.
		internal static double s_Time;
		internal static double s_Realtime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static int s_FrameCount;
		private static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		/// <summary>One step of the loop: 1/targetFrameRate (30 when unset), scaled by timeScale for game time.</summary>
		internal static void Advance()
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			double step = 1.0 / rate;
			double scaled = step * s_TimeScale;
			s_DeltaTime = (float)scaled;
			s_UnscaledDeltaTime = (float)step;
			s_Time += scaled;
			s_Realtime += step;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_Time = 0.0;
			s_Realtime = 0.0;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
		}
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, OSXDashboardPlayer, LinuxPlayer, Android }

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Italian, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

	public static class Application
	{
		private static readonly Dictionary<string, int> levelIndices = new Dictionary<string, int>();
		private static string dataPath;
		private static int frameRate = -1;
		private static RuntimePlatform runtimePlatform = RuntimePlatform.LinuxPlayer;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; set; }
		public static RuntimePlatform platform { get { return runtimePlatform; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get { return frameRate; } set { frameRate = value; } }

		/// <summary>A writable folder (made on demand); a test may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (string.IsNullOrEmpty(dataPath))
					dataPath = Path.Combine(Path.GetTempPath(), "engine-standin", "persistentData");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		/// <summary>
		/// Loads a scene at once: every scene object not kept by DontDestroyOnLoad is destroyed now
		/// (OnDisable/OnDestroy), then the kept ones get OnLevelWasLoaded(index). The caller goes on.
		/// </summary>
		public static void LoadLevel(string name)
		{
			int index;
			if (name == null)
				name = "";
			if (!levelIndices.TryGetValue(name, out index))
			{
				index = levelIndices.Count;
				levelIndices[name] = index;
			}
			loadedLevelName = name;
			EngineScene.LoadLevel(index);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit()");
			EngineLoop.QuitRequested = true;
		}

		/// <summary>The stand-in's own test hook (not an engine member): the platform reported for the
		/// rest of the run; a new run (EngineLoop.EndRun) reports LinuxPlayer again.</summary>
		public static void SetPlatform(RuntimePlatform value)
		{
			runtimePlatform = value;
		}

		internal static void Reset()
		{
			loadedLevelName = null;
			frameRate = -1;
			runtimePlatform = RuntimePlatform.LinuxPlayer;
			levelIndices.Clear();
		}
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
		public static void DebugBreak() { }
	}

	public class TextAsset : Object
	{
		public string text { get; set; }
	}

	public static class Resources
	{
		// The asset a file under Resources/ stands for, by its extension, in the order looked for.
		private static readonly Dictionary<string, Type> typeByExtension = new Dictionary<string, Type>
		{
			{ ".xml", typeof(TextAsset) }, { ".txt", typeof(TextAsset) }, { ".json", typeof(TextAsset) }, { ".bytes", typeof(TextAsset) },
			{ ".wav", typeof(AudioClip) }, { ".ogg", typeof(AudioClip) }, { ".png", typeof(Texture2D) },
			{ ".mat", typeof(Material) }, { ".shader", typeof(Shader) },
		};
		// The file found for each path asked for (null: none), so each path is looked up once.
		private static readonly Dictionary<string, string> files = new Dictionary<string, string>();
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		/// <summary>
		/// A text file under the output's Resources/ folder as a TextAsset (asked for no type, Object
		/// or TextAsset), a sound, image (.png), material (.mat) or shader file there as an AudioClip,
		/// Texture2D (of the image's size), Material or Shader (asked for no type); for the missing
		/// art a blank placeholder named after the path's last part: Texture/Texture2D, AudioClip,
		/// Material, Shader, or a GameObject outside the scene (asked for GameObject, or for no type
		/// when no such file is there). Any other type: null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance;
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FileAt(path);
				Type found = file != null ? typeByExtension[Path.GetExtension(file)] : typeof(GameObject);
				if (found == typeof(TextAsset))
					return LoadText(path, file);
				if (type == typeof(TextAsset))
					return null;
				return Placeholder(path, found);
			}
			if (type == typeof(GameObject) || type == typeof(Texture) || type == typeof(Texture2D)
				|| type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Shader))
				return Placeholder(path, type);
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		private static string LastPart(string path)
		{
			string trimmed = path.TrimEnd('/');
			int slash = trimmed.LastIndexOf('/');
			return slash < 0 ? trimmed : trimmed.Substring(slash + 1);
		}

		private static string FileAt(string path)
		{
			string file;
			if (files.TryGetValue(path, out file))
				return file;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string extension in typeByExtension.Keys)
			{
				string candidate = Path.Combine(folder, path + extension);
				if (File.Exists(candidate))
				{
					file = candidate;
					break;
				}
			}
			files[path] = file;
			return file;
		}

		/// <summary>A blank texture of the size a PNG file's header gives; 1x1 when no file is there.</summary>
		private static Texture2D LoadImageSize(string path)
		{
			string file = FileAt(path);
			if (file == null || Path.GetExtension(file) != ".png")
				return new Texture2D(1, 1);
			byte[] png = File.ReadAllBytes(file);
			int width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
			int height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
			return new Texture2D(width, height);
		}

		private static TextAsset LoadText(string path, string file)
		{
			string key = "text:" + path;
			Object cached;
			if (cache.TryGetValue(key, out cached) && !cached.m_Destroyed)
				return (TextAsset)cached;
			TextAsset asset = new TextAsset();
			asset.text = File.ReadAllText(file);
			asset.name = LastPart(path);
			cache[key] = asset;
			return asset;
		}

		private static Object Placeholder(string path, Type type)
		{
			if (type == typeof(Texture))
				type = typeof(Texture2D);
			string key = type.Name + ":" + path;
			Object cached;
			if (cache.TryGetValue(key, out cached) && !cached.m_Destroyed)
				return cached;
			string name = LastPart(path);
			Object made;
			if (type == typeof(GameObject))
				made = GameObject.CreateOutsideScene(name);
			else if (type == typeof(Texture2D))
				made = LoadImageSize(path);
			else if (type == typeof(AudioClip))
				made = new AudioClip();
			else if (type == typeof(Material))
				made = new Material((Shader)null);
			else
				made = new Shader();
			made.name = name;
			cache[key] = made;
			return made;
		}

		/// <summary>EngineLoop.EndRun: forgets the loaded files and placeholders.</summary>
		internal static void ClearCache()
		{
			foreach (Object o in cache.Values)
				o.m_Destroyed = true;
			cache.Clear();
			files.Clear();
		}
	}
}
