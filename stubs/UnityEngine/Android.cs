// Stand-ins for the engine's Java bridge (AndroidJavaClass, AndroidJavaObject). There is no Java VM
// and no Android device here; the bridge answers as a plain phone would: an object field or call
// gives another stand-in object, the UI mode is the normal (phone) one and not a television's, and
// any other int the game asks for is 0.
using System.Collections.Generic;

namespace UnityEngine
{
	// A Java Runnable made from a C# delegate.
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		// Android's UI mode types: a phone reports the normal one.
		private const int UI_MODE_TYPE_NORMAL = 1;
		private static readonly Dictionary<string, int> staticInts = new Dictionary<string, int>
		{
			{ "UI_MODE_TYPE_TELEVISION", 4 },
		};

		internal AndroidJavaObject() { }

		public T GetStatic<T>(string fieldName)
		{
			return (T)Answer(typeof(T), fieldName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return (T)Answer(typeof(T), methodName);
		}

		public void Call(string methodName, params object[] args) { }

		private static object Answer(System.Type type, string name)
		{
			if (type == typeof(int))
			{
				int value;
				if (name == "getCurrentModeType")
					return UI_MODE_TYPE_NORMAL;
				return staticInts.TryGetValue(name, out value) ? value : 0;
			}
			return new AndroidJavaObject();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
