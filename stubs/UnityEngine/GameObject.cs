// Stand-in for the engine's UnityEngine.GameObject: a named object in the stand-in's scene with an
// ordered list of components (its Transform first), active state, layer and tag; AddComponent,
// the GetComponent family (by class and by interface), SendMessage and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Only read on a root: whether its hierarchy is in the scene (prefab placeholders are not).
		internal bool m_InScene;
		// Only read on a root: kept across Application.LoadLevel (DontDestroyOnLoad).
		internal bool m_KeptOnLoad;
		private string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			Init(name, true);
		}

		public GameObject(string name, params Type[] components)
		{
			Init(name, true);
			if (components == null)
				return;
			foreach (Type type in components)
			{
				if (m_Destroyed)
					break;
				AddComponent(type);
			}
		}

		private GameObject(string name, bool inScene, bool register)
		{
			Init(name, inScene);
			if (register)
				EngineScene.RegisterOutsideScene(this);
		}

		/// <summary>A GameObject outside the scene (a prefab): finds don't see it and its scripts don't run.</summary>
		internal static GameObject CreateOutsideScene(string name)
		{
			return new GameObject(name, false, true);
		}

		/// <summary>A GameObject not yet registered anywhere (a copy that Instantiate is building).</summary>
		internal static GameObject CreateUnregistered(string name)
		{
			return new GameObject(name, false, false);
		}

		private void Init(string name, bool inScene)
		{
			m_Name = name;
			m_InScene = inScene;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (inScene)
				EngineScene.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept as the layer in this stub, unlike Unity, which accepts only layers 0 to
		/// 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is taken as the tag in this stub, unlike Unity, which rejects a tag that is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return EngineScene.IsLive(this); }
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value)
				return;
			bool wasLive = EngineScene.IsLive(this);
			m_ActiveSelf = value;
			EngineScene.LiveChanged(this, wasLive);
		}

		public T AddComponent<T>() where T : Component
		{
			return AddComponent(typeof(T)) as T;
		}

		public Component AddComponent(Type componentType)
		{
			return EngineScene.AddComponent(this, componentType, 0);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			if (type == null)
				return null;
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			if (type == null)
				return null;
			foreach (Component c in m_Components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type || t.FullName == type)
						return c;
				foreach (Type i in c.GetType().GetInterfaces())
					if (i.Name == type || i.FullName == type)
						return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			List<GameObject> tree = new List<GameObject>();
			EngineScene.CollectTree(this, tree, true);
			foreach (GameObject g in tree)
			{
				T found = g.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}


		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T)
					found.Add((T)(object)c);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<GameObject> tree = new List<GameObject>();
			EngineScene.CollectTree(this, tree, !includeInactive);
			List<T> found = new List<T>();
			foreach (GameObject g in tree)
				foreach (Component c in g.m_Components)
					if (c is T)
						found.Add((T)(object)c);
			return found.ToArray();
		}

		public void SendMessage(string methodName)
		{
			EngineMessages.SendToObject(this, methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			EngineMessages.SendToObject(this, methodName, true, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineMessages.SendToObject(this, methodName, true, value, options);
		}

		public static GameObject Find(string name)
		{
			return EngineScene.FindByPath(name);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
