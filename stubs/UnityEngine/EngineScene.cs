// The stand-in's scene (not an engine name): the GameObjects in the scene, the behaviours that have
// woken, and the engine's object-model rules: Awake and OnEnable when an object becomes active,
// OnDisable when it stops being active, Destroy at the end of the frame with OnDisable/OnDestroy,
// AddComponent with [RequireComponent], the finds, and the per-frame calls of the loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineScene
	{
		// Scene GameObjects in creation order (destroyed ones are dropped at the end of each frame).
		private static readonly List<GameObject> objects = new List<GameObject>();
		// Behaviours whose Awake has run, in that order: the order of Start, Update and the rest.
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		private static List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		// GameObjects made outside the scene (prefab placeholders), destroyed by EndRun.
		private static readonly List<GameObject> outsideScene = new List<GameObject>();
		private static readonly Dictionary<Type, Type[]> requiredComponents = new Dictionary<Type, Type[]>();

		private struct PendingDestroy
		{
			public Object Target;
			public double Due;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void RegisterOutsideScene(GameObject go)
		{
			outsideScene.Add(go);
		}

		// ---- Activity -------------------------------------------------------------------------

		/// <summary>Active itself and all its parents (whether or not in the scene).</summary>
		internal static bool ActiveChain(GameObject go)
		{
			if (Object.IsDead(go))
				return false;
			for (Transform t = go.m_Transform; (object)t != null; t = t.m_Parent)
			{
				GameObject g = t.m_GameObject;
				if (!g.m_ActiveSelf)
					return false;
			}
			return true;
		}

		/// <summary>In the scene and active in the hierarchy: its scripts run.</summary>
		internal static bool IsLive(GameObject go)
		{
			if (Object.IsDead(go))
				return false;
			Transform t = go.m_Transform;
			while (true)
			{
				if (!t.m_GameObject.m_ActiveSelf)
					return false;
				if ((object)t.m_Parent == null)
					return t.m_GameObject.m_InScene;
				t = t.m_Parent;
			}
		}

		/// <summary>After a change that may have made the object (and its hierarchy) start or stop running.</summary>
		internal static void LiveChanged(GameObject go, bool wasLive)
		{
			bool nowLive = IsLive(go);
			if (wasLive == nowLive)
				return;
			if (nowLive)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		private static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!IsLive(go))
					return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed)
					Activate(mb);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				GameObject g = child.m_GameObject;
				if (!g.m_Destroyed && g.m_ActiveSelf && IsLive(g))
					ActivateTree(g);
			}
		}

		/// <summary>OnDisable on the object's behaviours, and their coroutines stopped.</summary>
		private static void DisableBehaviours(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				Disable(mb);
				EngineCoroutines.StopAll(mb);
			}
		}

		private static void DeactivateTree(GameObject go)
		{
			DisableBehaviours(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				GameObject g = child.m_GameObject;
				if (!g.m_Destroyed && g.m_ActiveSelf && !IsLive(g))
					DeactivateTree(g);
			}
		}

		/// <summary>The behaviour's object is running: Awake once, then OnEnable if enabled.</summary>
		private static void Activate(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				behaviours.Add(mb);
				pendingStart.Add(mb);
				Call(mb, EngineMessages.Of(mb.GetType()).Awake);
				if (mb.m_Destroyed || !IsLive(mb.m_GameObject))
					return;
			}
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				Call(mb, EngineMessages.Of(mb.GetType()).OnEnable);
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled)
				return;
			mb.m_EnableCalled = false;
			Call(mb, EngineMessages.Of(mb.GetType()).OnDisable);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken || mb.m_Destroyed || mb.m_Destroying)
				return;
			if (mb.m_Enabled)
			{
				if (!mb.m_EnableCalled && IsLive(mb.m_GameObject))
				{
					mb.m_EnableCalled = true;
					Call(mb, EngineMessages.Of(mb.GetType()).OnEnable);
				}
			}
			else
			{
				Disable(mb);
			}
		}

		private static object Call(MonoBehaviour mb, MethodInfo method)
		{
			if (method == null)
				return null;
			return EngineMessages.Invoke(method, mb, null);
		}

		// ---- Components -----------------------------------------------------------------------

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (Object.IsDead(go))
			{
				Debug.LogError("AddComponent(" + type.Name + ") on a destroyed GameObject");
				return null;
			}
			if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
			{
				Debug.LogError("AddComponent: cannot add abstract type " + type.Name);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: '" + go.name + "' already has a Transform");
				return null;
			}
			if (depth < 16)
			{
				foreach (Type required in RequiredComponents(type))
				{
					if (go.GetComponent(required) == null && !required.IsAbstract && !required.IsInterface)
						AddComponent(go, required, depth + 1);
				}
			}
			Component component = CreateComponent(type);
			if ((object)component == null || go.m_Destroyed)
				return component;
			component.m_GameObject = go;
			go.m_Components.Add(component);
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null)
				EngineClone.SetSerializedDefaults(mb, 0);
			if (mb != null && IsLive(go))
				Activate(mb);
			return component;
		}

		/// <summary>A new component of the type, made even with a non-public constructor.</summary>
		internal static Component CreateComponent(Type type)
		{
			try
			{
				return (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (MissingMethodException e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		// The types named by [RequireComponent(typeof(X))] on the class or its bases, found by name so
		// as not to depend on the attribute's exact shape.
		private static Type[] RequiredComponents(Type type)
		{
			Type[] found;
			if (requiredComponents.TryGetValue(type, out found))
				return found;
			List<Type> list = new List<Type>();
			foreach (object attribute in type.GetCustomAttributes(true))
			{
				Type at = attribute.GetType();
				if (at.FullName != "UnityEngine.RequireComponent" && at.FullName != "UnityEngine.RequireComponentAttribute")
					continue;
				List<Type> named = new List<Type>();
				foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(Type))
						named.Add((Type)f.GetValue(attribute));
				if (named.Count == 0)
				{
					foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.CanRead)
							named.Add((Type)p.GetValue(attribute, null));
				}
				foreach (Type t in named)
					if (t != null && !list.Contains(t))
						list.Add(t);
			}
			found = list.ToArray();
			requiredComponents[type] = found;
			return found;
		}

		/// <summary>The object and its descendants, depth first (only active ones when activeOnly).</summary>
		internal static void CollectTree(GameObject go, List<GameObject> into, bool activeOnly)
		{
			if (Object.IsDead(go))
				return;
			if (activeOnly && !ActiveChain(go))
				return;
			into.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				GameObject g = child.m_GameObject;
				if (g.m_Destroyed || (activeOnly && !g.m_ActiveSelf))
					continue;
				CollectTree(g, into, activeOnly);
			}
		}

		// ---- Finds ----------------------------------------------------------------------------

		/// <summary>
		/// Components of the type (class, base class or interface) on active scene objects, or the
		/// objects themselves when GameObject is asked for; the most recently created object first.
		/// </summary>
		internal static List<object> FindObjects(Type type, bool firstOnly)
		{
			List<object> found = new List<object>();
			if (type == null)
				return found;
			bool gameObjects = type == typeof(GameObject) || type == typeof(Object);
			for (int i = objects.Count - 1; i >= 0; i--)
			{
				GameObject go = objects[i];
				if (!IsLive(go))
					continue;
				if (gameObjects && type.IsInstanceOfType(go))
				{
					found.Add(go);
					if (firstOnly)
						return found;
				}
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
						if (firstOnly)
							return found;
					}
				}
			}
			return found;
		}

		/// <summary>GameObject.Find: an active scene object by name, or by a "a/b/c" path ("/a/b" from a root).</summary>
		internal static GameObject FindByPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			bool fromRoot = path[0] == '/';
			string[] parts = (fromRoot ? path.Substring(1) : path).Split('/');
			string last = parts[parts.Length - 1];
			for (int i = objects.Count - 1; i >= 0; i--)
			{
				GameObject go = objects[i];
				if (go.m_Destroyed || go.m_Name != last || !IsLive(go))
					continue;
				Transform t = go.m_Transform.m_Parent;
				bool match = true;
				for (int j = parts.Length - 2; j >= 0; j--)
				{
					if ((object)t == null || t.m_GameObject.m_Name != parts[j])
					{
						match = false;
						break;
					}
					t = t.m_Parent;
				}
				if (match && fromRoot && (object)t != null)
					match = false;
				if (match)
					return go;
			}
			return null;
		}

		// ---- Destroy --------------------------------------------------------------------------

		internal static void QueueDestroy(Object target, float delay, bool delayed)
		{
			if (Object.IsDead(target))
				return;
			PendingDestroy p;
			p.Target = target;
			p.Due = delayed ? Time.s_Time + delay : double.NegativeInfinity;
			pendingDestroys.Add(p);
		}

		/// <summary>At the end of the frame: carries out the Destroy calls that are due.</summary>
		internal static void ProcessDestroys()
		{
			for (int pass = 0; pass < 32 && pendingDestroys.Count > 0; pass++)
			{
				List<PendingDestroy> waiting = pendingDestroys;
				pendingDestroys = new List<PendingDestroy>();
				List<Object> due = new List<Object>();
				foreach (PendingDestroy p in waiting)
				{
					if (p.Target.m_Destroyed)
						continue;
					if (p.Due <= Time.s_Time + 1e-6)
						due.Add(p.Target);
					else
						pendingDestroys.Add(p);
				}
				if (due.Count == 0)
					break;
				foreach (Object o in due)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (Object.IsDead(target) || target.m_Destroying)
				return;
			GameObject go = target as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Transform t = target as Transform;
			if (t != null)
			{
				if (!Object.IsDead(t.m_GameObject))
				{
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the GameObject instead.");
					return;
				}
				t.m_Destroyed = true;
				return;
			}
			Component component = target as Component;
			if (component != null)
			{
				DestroyComponent(component);
				return;
			}
			target.m_Destroyed = true;
		}

		private static void DestroyComponent(Component component)
		{
			component.m_Destroying = true;
			MonoBehaviour mb = component as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				EngineCoroutines.StopAll(mb);
				if (mb.m_Awoken)
					Call(mb, EngineMessages.Of(mb.GetType()).OnDestroy);
			}
			if ((object)component.m_GameObject != null)
				component.m_GameObject.m_Components.Remove(component);
			component.m_Destroyed = true;
		}

		private static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(go, tree, false);
			foreach (GameObject g in tree)
			{
				g.m_Destroying = true;
				foreach (Component c in g.m_Components)
					c.m_Destroying = true;
			}
			foreach (GameObject g in tree)
				DisableBehaviours(g);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
						Call(mb, EngineMessages.Of(mb.GetType()).OnDestroy);
				}
			}
			Transform t = go.m_Transform;
			if ((object)t.m_Parent != null)
			{
				t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
						EngineCoroutines.StopAll(mb);
					c.m_Destroyed = true;
				}
				g.m_Destroyed = true;
			}
		}

		// ---- Scene loads ----------------------------------------------------------------------

		/// <summary>Application.LoadLevel: destroys at once every scene root not kept, then tells the kept ones.</summary>
		internal static void LoadLevel(int index)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.m_Destroyed || (object)go.m_Transform.m_Parent != null || !go.m_InScene || go.m_KeptOnLoad)
					continue;
				DestroyNow(go);
			}
			object[] args = new object[] { index };
			foreach (GameObject go in objects.ToArray())
			{
				if (!IsLive(go) || !go.m_Transform.root.m_GameObject.m_KeptOnLoad)
					continue;
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || !mb.m_Awoken || mb.m_Destroyed)
						continue;
					MethodInfo m = EngineMessages.Find(mb.GetType(), "OnLevelWasLoaded", 1);
					if (m != null && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(int)))
						EngineMessages.Invoke(m, mb, args);
				}
			}
		}

		/// <summary>Sends a one-argument message to every running behaviour (OnApplicationPause and the like).</summary>
		internal static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_Destroyed || !IsLive(mb.m_GameObject))
					continue;
				MethodInfo m = EngineMessages.Find(mb.GetType(), message, 1);
				if (m != null)
					EngineMessages.Invoke(m, mb, new object[] { value });
			}
		}

		// ---- Frame phases ---------------------------------------------------------------------

		private static void CallStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			object result = Call(mb, EngineMessages.Of(mb.GetType()).Start);
			System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
			if (routine != null && !mb.m_Destroyed)
				EngineCoroutines.Start(mb, routine);
		}

		/// <summary>Start on every enabled, running behaviour that has not started.</summary>
		internal static void RunStarts()
		{
			if (pendingStart.Count == 0)
				return;
			foreach (MonoBehaviour mb in pendingStart.ToArray())
			{
				if (!mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && IsLive(mb.m_GameObject))
					CallStart(mb);
			}
			pendingStart.RemoveAll(StartedOrGone);
		}

		private static bool StartedOrGone(MonoBehaviour mb) { return mb.m_Started || mb.m_Destroyed; }

		internal enum Phase { Update, LateUpdate, OnGUI }

		/// <summary>Calls one per-frame message on the enabled behaviours of running objects.</summary>
		internal static void RunPhase(Phase phase)
		{
			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				MonoBehaviour mb = behaviours[i];
				if (mb.m_Destroyed || !mb.m_Enabled || !IsLive(mb.m_GameObject))
					continue;
				if (!mb.m_Started)
				{
					if (phase != Phase.Update)
						continue;
					CallStart(mb);
					if (mb.m_Destroyed || !mb.m_Enabled || !IsLive(mb.m_GameObject))
						continue;
				}
				EngineMessages.Lifecycle l = EngineMessages.Of(mb.GetType());
				MethodInfo m = phase == Phase.Update ? l.Update : phase == Phase.LateUpdate ? l.LateUpdate : l.OnGUI;
				if (m != null)
					EngineMessages.Invoke(m, mb, null);
			}
		}

		/// <summary>Drops what has been destroyed from the lists.</summary>
		internal static void Compact()
		{
			objects.RemoveAll(IsGone);
			outsideScene.RemoveAll(IsGone);
			behaviours.RemoveAll(IsGoneBehaviour);
			pendingStart.RemoveAll(IsGoneBehaviour);
		}

		private static bool IsGone(GameObject go) { return go.m_Destroyed; }
		private static bool IsGoneBehaviour(MonoBehaviour mb) { return mb.m_Destroyed; }

		/// <summary>EngineLoop.EndRun: destroys every object, kept ones and placeholders too, and forgets them.</summary>
		internal static void DestroyAll()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				List<GameObject> roots = new List<GameObject>();
				foreach (GameObject go in objects)
					if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
						roots.Add(go);
				foreach (GameObject go in outsideScene)
					if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
						roots.Add(go);
				if (roots.Count == 0)
					break;
				foreach (GameObject go in roots)
					DestroyNow(go);
				Compact();
			}
			foreach (GameObject go in objects)
				go.m_Destroyed = true;
			foreach (GameObject go in outsideScene)
				go.m_Destroyed = true;
			objects.Clear();
			outsideScene.Clear();
			behaviours.Clear();
			pendingStart.Clear();
			pendingDestroys.Clear();
		}
	}
}
