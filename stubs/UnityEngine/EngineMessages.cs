// The stand-in's message calls (not an engine name): finds a behaviour's methods by name the way the
// engine does (public, protected or private, declared in the class or inherited, the most-derived
// declaration first), caches the lookups per type, and calls them catching and logging what they
// throw, so one failing script does not stop the others.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineMessages
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> byName = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		private static readonly Dictionary<Type, Lifecycle> lifecycles = new Dictionary<Type, Lifecycle>();

		/// <summary>The engine's fixed messages of one behaviour type (null where the type has none).</summary>
		internal sealed class Lifecycle
		{
			internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
		}

		internal static Lifecycle Of(Type type)
		{
			Lifecycle l;
			if (!lifecycles.TryGetValue(type, out l))
			{
				l = new Lifecycle();
				l.Awake = Find(type, "Awake", 0);
				l.OnEnable = Find(type, "OnEnable", 0);
				l.Start = Find(type, "Start", 0);
				l.Update = Find(type, "Update", 0);
				l.LateUpdate = Find(type, "LateUpdate", 0);
				l.OnGUI = Find(type, "OnGUI", 0);
				l.OnDisable = Find(type, "OnDisable", 0);
				l.OnDestroy = Find(type, "OnDestroy", 0);
				lifecycles[type] = l;
			}
			return l;
		}

		/// <summary>Every instance method of that name from the type up to (not including) MonoBehaviour, most-derived first.</summary>
		internal static MethodInfo[] Lookup(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> methods;
			if (!byName.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo[]>();
				byName[type] = methods;
			}
			MethodInfo[] found;
			if (name == null)
				return new MethodInfo[0];
			if (!methods.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract)
							list.Add(m);
					}
				}
				found = list.ToArray();
				methods[name] = found;
			}
			return found;
		}

		internal static MethodInfo Find(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo m in Lookup(type, name))
				if (m.GetParameters().Length == parameterCount)
					return m;
			return null;
		}

		/// <summary>The method a message with (or without) a value reaches: one taking the value, else one taking nothing.</summary>
		internal static MethodInfo ForMessage(Type type, string name, bool hasValue, object value)
		{
			MethodInfo[] methods = Lookup(type, name);
			if (hasValue)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && Accepts(ps[0].ParameterType, value))
						return m;
				}
			}
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}

		private static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			return parameterType.IsInstanceOfType(value);
		}

		/// <summary>Calls the method, logging (not throwing) what it throws; returns its result.</summary>
		internal static object Invoke(MethodInfo method, object target, object[] args)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>Calls a message on one behaviour; true if it has a method that took it.</summary>
		internal static bool Send(MonoBehaviour target, string name, bool hasValue, object value)
		{
			MethodInfo m = ForMessage(target.GetType(), name, hasValue, value);
			if (m == null)
				return false;
			Invoke(m, target, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return true;
		}

		/// <summary>SendMessage: every MonoBehaviour of the object.</summary>
		internal static void SendToObject(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			// Like the engine, nothing reaches an inactive object (and nothing is reported for it).
			if (!EngineScene.IsLive(go))
				return;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				if (Send(mb, name, hasValue, value))
					received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
