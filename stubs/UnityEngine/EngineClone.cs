// The stand-in's Object.Instantiate (not an engine name). A GameObject (or a component's GameObject)
// is copied with its whole hierarchy: every component is a new instance of the same type with its
// serialized fields copied (the rest keep the new instance's initial values, as in the engine), and
// every reference inside the copy to an object of the original hierarchy
// (GameObject, Transform, component) is pointed at its copy; references to outside objects and
// assets stay. Arrays and List<T> are copied (and their elements remapped); classes marked
// [Serializable] that are not the runtime's own are copied too; delegates are not copied (the
// engine does not keep them either); any other reference a stand-in's own component holds is shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineClone
	{
		private const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 10;

		private static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, bool> plainTypes = new Dictionary<Type, bool>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (Object.IsDead(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if (sourceComponent != null)
				source = sourceComponent.m_GameObject;
			if ((object)source == null)
			{
				Object copy = original.CloneMembers();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			List<GameObject> created = new List<GameObject>();
			GameObject root = BuildShell(source, null, map, originals, created);
			foreach (Component c in originals)
				CopyFields(c, (Component)map[c], map);

			root.m_Name = source.m_Name + "(Clone)";
			Transform t = root.m_Transform;
			if (placed)
			{
				t.localPosition = position;
				t.localRotation = rotation;
			}
			else
			{
				t.localPosition = source.m_Transform.position;
				t.localRotation = source.m_Transform.rotation;
			}
			t.localScale = source.m_Transform.localScale;

			root.m_InScene = true;
			foreach (GameObject g in created)
				EngineScene.Register(g);
			EngineScene.LiveChanged(root, false);
			if (sourceComponent != null)
				return (Object)map[sourceComponent];
			return root;
		}

		private static GameObject BuildShell(GameObject source, GameObject parentCopy, Dictionary<object, object> map, List<Component> originals, List<GameObject> created)
		{
			GameObject copy = GameObject.CreateUnregistered(source.m_Name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.isStatic = source.isStatic;
			created.Add(copy);
			map[source] = copy;

			Transform from = source.m_Transform;
			Transform to = copy.m_Transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if ((object)parentCopy != null)
			{
				to.m_Parent = parentCopy.m_Transform;
				parentCopy.m_Transform.m_Children.Add(to);
			}

			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component made = EngineScene.CreateComponent(c.GetType());
				if ((object)made == null)
					continue;
				made.m_GameObject = copy;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)made).m_Enabled = b.m_Enabled;
				copy.m_Components.Add(made);
				map[c] = made;
				originals.Add(c);
			}

			foreach (Transform child in from.m_Children)
				if (!child.m_GameObject.m_Destroyed)
					BuildShell(child.m_GameObject, copy, map, originals, created);
			return copy;
		}

		/// <summary>
		/// A game script added with AddComponent, as the engine makes it: each serialized field
		/// holding null gets an empty array, list or string, or a new instance of its [Serializable]
		/// class (filled the same way). The stand-ins' own classes keep what they hold.
		/// </summary>
		internal static void SetSerializedDefaults(object o, int depth)
		{
			for (Type t = o.GetType(); !IsCore(t) && t.Assembly != typeof(EngineClone).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in FieldsOf(t))
				{
					Type ft = f.FieldType;
					if (f.GetValue(o) != null)
						continue;
					if (ft == typeof(string))
						f.SetValue(o, string.Empty);
					else if (ft.IsArray)
						f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < MaxDepth && IsOwnSerializable(ft) && !ft.IsAbstract)
					{
						object made = ft.GetConstructor(DeclaredFields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
						SetSerializedDefaults(made, depth + 1);
						f.SetValue(o, made);
					}
				}
			}
		}

		// The engine's own classes keep their state in fields set above, not copied here.
		private static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
		}

		private static FieldInfo[] FieldsOf(Type t)
		{
			FieldInfo[] fields;
			if (!fieldsByType.TryGetValue(t, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo f in t.GetFields(DeclaredFields))
				{
					if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType) || !IsSerialized(f))
						continue;
					list.Add(f);
				}
				fields = list.ToArray();
				fieldsByType[t] = fields;
			}
			return fields;
		}

		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && !IsCore(t); t = t.BaseType)
				foreach (FieldInfo f in FieldsOf(t))
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}

		/// <summary>
		/// The engine copies what it serializes: a script's public or [SerializeField] fields, not
		/// [NonSerialized] or readonly, of a type it can serialize; the copy keeps its own initial
		/// values in the rest. The stand-ins' own classes keep their serialized state in their fields.
		/// </summary>
		private static bool IsSerialized(FieldInfo f)
		{
			if (f.DeclaringType.Assembly == typeof(EngineClone).Assembly)
				return true;
			if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
				return false;
			return CanSerialize(f.FieldType);
		}

		private static bool CanSerialize(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return CanSerialize(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsValueType && t.Namespace == "UnityEngine")
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		/// <summary>Primitives, enums, strings and structs holding nothing else: copied as they are.</summary>
		private static bool IsPlain(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
				return true;
			if (!t.IsValueType)
				return false;
			bool plain;
			if (plainTypes.TryGetValue(t, out plain))
				return plain;
			plainTypes[t] = true;
			plain = true;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.FieldType != t && !IsPlain(f.FieldType))
				{
					plain = false;
					break;
				}
			}
			plainTypes[t] = plain;
			return plain;
		}

		private static bool IsOwnSerializable(Type t)
		{
			if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false))
				return false;
			if (t.Assembly == typeof(object).Assembly)
				return false;
			string ns = t.Namespace;
			return ns == null || !(ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal));
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type type = value.GetType();
			if (IsPlain(type) || value is Delegate || value is Type || value is MemberInfo)
				return value;
			if (type.IsValueType)
			{
				object box = RuntimeHelpers.GetUninitializedObject(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(box, CopyValue(f.GetValue(value), map, depth + 1));
				return box;
			}
			object done;
			if (map.TryGetValue(value, out done))
				return done;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				if (array.Rank == 1 && !IsPlain(type.GetElementType()))
				{
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type, source.Count);
				map[value] = copy;
				bool plain = IsPlain(type.GetGenericArguments()[0]);
				foreach (object element in source)
					copy.Add(plain ? element : CopyValue(element, map, depth + 1));
				return copy;
			}
			if (depth < MaxDepth && IsOwnSerializable(type))
			{
				// Made as the engine makes it, by its constructor: fields it doesn't serialize keep their initial values.
				object copy = type.GetConstructor(DeclaredFields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in FieldsOf(t))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
