// Stand-in for the engine's UnityEngine.Object: name, identity and a destroyed flag. A destroyed
// Object (or a real null) compares equal to null and converts to false, as the game expects.
// Destroy, Instantiate and the finds work on the stand-in's scene (EngineScene, EngineClone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_Destroying;

		public string name
		{
			get
			{
				Component component = this as Component;
				if (component != null && (object)component.m_GameObject != null)
					return component.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				Component component = this as Component;
				if (component != null && (object)component.m_GameObject != null)
					component.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		internal static bool IsDead(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return !IsDead(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsDead(x);
			bool yNull = IsDead(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		/// <summary>
		/// Equals here is plain reference equality, so a destroyed Object's Equals(null) is false
		/// even though == null is true. The engine's Object.Equals compares the way == does, so
		/// there it is true.
		/// </summary>
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object CloneMembers()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			copy.m_Destroying = false;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			EngineScene.QueueDestroy(obj, 0f, false);
		}

		public static void Destroy(Object obj, float t)
		{
			EngineScene.QueueDestroy(obj, t, true);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineScene.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			Component component = target as Component;
			if (component != null)
				go = component.m_GameObject;
			if (IsDead(go))
				return;
			go.transform.root.m_GameObject.m_KeptOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return EngineClone.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineClone.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineClone.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			List<object> found = EngineScene.FindObjects(typeof(T), true);
			return found.Count == 0 ? null : (T)found[0];
		}

		public static Object FindObjectOfType(Type type)
		{
			List<object> found = EngineScene.FindObjects(type, true);
			return found.Count == 0 ? null : (Object)found[0];
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<object> found = EngineScene.FindObjects(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
				result[i] = (T)found[i];
			return result;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<object> found = EngineScene.FindObjects(type, false);
			// Typed like the engine's answer, so the caller may cast it to an array of that type.
			Object[] result;
			if (type != null && typeof(Object).IsAssignableFrom(type))
				result = (Object[])Array.CreateInstance(type, found.Count);
			else
				result = new Object[found.Count];
			for (int i = 0; i < found.Count; i++)
				result[i] = (Object)found[i];
			return result;
		}
	}
}
