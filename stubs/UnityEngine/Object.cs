// Stand-in for the engine's UnityEngine.Object (SKELETON: the object-model helper implements it).
using System;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		public static implicit operator bool(Object exists) { throw new NotImplementedException(); }
		public static bool operator ==(Object x, Object y) { throw new NotImplementedException(); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public int GetInstanceID() { throw new NotImplementedException(); }

		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
		public static void DestroyImmediate(Object obj) { throw new NotImplementedException(); }
		public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original) { throw new NotImplementedException(); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
		public static T FindObjectOfType<T>() where T : Object { throw new NotImplementedException(); }
		public static Object FindObjectOfType(Type type) { throw new NotImplementedException(); }
		public static T[] FindObjectsOfType<T>() where T : Object { throw new NotImplementedException(); }
		public static Object[] FindObjectsOfType(Type type) { throw new NotImplementedException(); }
	}
}
