// Stand-ins for the engine's Java bridge (AndroidJavaClass, AndroidJavaObject). There is no Java
// here and the platform is not Android, so every use throws, as the engine's bridge fails off
// Android.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal AndroidJavaObject() { }

		public T GetStatic<T>(string fieldName) { throw NoJava(); }
		public T Call<T>(string methodName, params object[] args) { throw NoJava(); }
		public void Call(string methodName, params object[] args) { throw NoJava(); }

		internal static Exception NoJava()
		{
			return new NotSupportedException("There is no Java VM here (the platform is " + Application.platform + ", not Android): AndroidJavaClass/AndroidJavaObject can't be used.");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			throw NoJava();
		}
	}
}
