// Stand-in for the engine's Input, Touch, TouchPhase and KeyCode. There is no input device: no
// button, mouse button or touch is ever down, and no joystick is connected. Only keys can be
// pressed and axes held, by a test through Input.PressKey and Input.SetAxis, the stand-in's own hooks.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Hash = 35,
		C = 99,
		F = 102,
		G = 103,
		H = 104,
		F1 = 282,
		F2 = 283,
		F9 = 290,
	}

	public enum TouchPhase { Began = 0 }

	public struct Touch
	{
		private TouchPhase touchPhase;

		public TouchPhase phase { get { return touchPhase; } }
	}

	public static class Input
	{
		// Key -> Time.frameCount when the test pressed it.
		private static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The stand-in's own test hook (not an engine member): presses the key for one
		/// frame. Called while Time.frameCount is n, GetKeyDown reports it while
		/// frameCount is n+1 (the next frame the loop runs) and GetKeyUp while it is n+2.</summary>
		public static void PressKey(KeyCode key)
		{
			pressedAt[key] = Time.frameCount;
		}

		/// <summary>The stand-in's own test hook (not an engine member): holds the named axis at the
		/// value; GetAxis and GetAxisRaw return it until it is set back to 0.</summary>
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		/// <summary>Forgets every press and axis; a new run (EngineLoop.EndRun) starts with none.</summary>
		internal static void Reset()
		{
			pressedAt.Clear();
			axes.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return PressFrame(key) + 1 == Time.frameCount; }

		public static bool GetKeyUp(KeyCode key) { return PressFrame(key) + 2 == Time.frameCount; }

		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
		public static float GetAxisRaw(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static string[] GetJoystickNames() { return new string[0]; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		// The frame the key was pressed at, or a value that matches no frame. Presses that are over,
		// or that lie ahead of the frame counter (left from an earlier run whose counter has
		// started again), are forgotten on every look-up, whichever key is asked for.
		private static int PressFrame(KeyCode key)
		{
			int now = Time.frameCount;
			if (pressedAt.Count > 0)
			{
				List<KeyCode> stale = null;
				foreach (KeyValuePair<KeyCode, int> press in pressedAt)
				{
					if (press.Value + 2 < now || press.Value > now)
					{
						if (stale == null)
							stale = new List<KeyCode>();
						stale.Add(press.Key);
					}
				}
				if (stale != null)
					foreach (KeyCode k in stale)
						pressedAt.Remove(k);
			}
			int frame;
			return pressedAt.TryGetValue(key, out frame) ? frame : int.MinValue;
		}
	}
}
