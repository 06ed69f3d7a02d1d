using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a screen's scene or a slot prefab would hold, built for the tests, and the clicks and texts
/// read from it. A button is a ButtonHandler with its collider, image button (with its sprite) and
/// child label; a click is the toolkit's OnClick. Fill gives each empty public field of a game
/// component that names a GameObject, Transform or component an object of its own, inside a holder
/// under the component (so hiding a field's parent hides that field only); arrays get six. The
/// game's own components are filled in turn (buttons keep their defaults).
/// </summary>
internal static class Ui
{
	/// <summary>A new object (named after the component if no name is given) with the component.</summary>
	public static T Add<T>(string name = null, Component parent = null) where T : Component
	{
		GameObject go = new GameObject(name ?? typeof(T).Name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static ButtonHandler Button(string name, Component parent = null)
	{
		ButtonHandler button = Add<ButtonHandler>(name, parent);
		ButtonParts(button.gameObject);
		return button;
	}

	public static T Fill<T>(T c) where T : Component
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType;
			if (t.IsArray && IsObject(t.GetElementType()) && (f.GetValue(c) == null || ((Array)f.GetValue(c)).Length == 0))
			{
				Array a = Array.CreateInstance(t.GetElementType(), 6);
				for (int i = 0; i < a.Length; i++) a.SetValue(Make(t.GetElementType(), c.transform, f.Name + i), i);
				f.SetValue(c, a);
			}
			else if (IsObject(t) && (f.GetValue(c) as UnityEngine.Object) == null)
				f.SetValue(c, Make(t, c.transform, f.Name));
		}
		return c;
	}

	/// <summary>A slot prefab: the slot with its marker, collider and drag contents.</summary>
	public static GameObject Template<T>() where T : ItemSlot
	{
		GameObject prefab = EngineLoop.CreatePrefab(typeof(T).Name);
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<UIDragPanelContents>();
		Fill(prefab.AddComponent<Exclamation>());
		Fill(prefab.AddComponent<T>());
		return prefab;
	}

	/// <summary>A panel of the Forge: the manager, its draggable panel holding the slots.</summary>
	public static T Panel<T>(Transform parent, GameObject template) where T : ItemSlotManager
	{
		T manager = new GameObject(typeof(T).Name).AddComponent<T>();
		manager.transform.parent = parent;
		GameObject panel = new GameObject("Panel");
		panel.transform.parent = manager.transform;
		manager.ItemContainer = panel.AddComponent<UIPanel>();
		manager.draggablePanel = panel.AddComponent<UIDraggablePanel>();
		manager.container = panel.transform;
		manager.itemSlotTemplate = template;
		return manager;
	}

	/// <summary>The UI camera the scene holds (the "!" markers look through it).</summary>
	public static void Camera()
	{
		new GameObject("UICamera", typeof(Camera), typeof(UICamera));
	}

	public static void Click(Component button)
	{
		UICamera.Notify(button.gameObject, "OnClick", null);
	}

	/// <summary>The button's label.</summary>
	public static string Text(ButtonHandler button)
	{
		return button.GetComponentInChildren<UILabel>().text;
	}

	/// <summary>The text at the path in the current language.</summary>
	public static string Text(string path, params object[] args)
	{
		return Main.XPath.GetLangRoot(path, args);
	}

	private static void ButtonParts(GameObject go)
	{
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIImageButton>().target = Add<UISprite>("Background", go.transform);
		Add<UILabel>("Label", go.transform);
	}

	private static bool IsObject(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	/// <summary>A field's object, inside a holder under the parent.</summary>
	private static object Make(Type t, Transform parent, string name)
	{
		GameObject holder = new GameObject(name + "Holder");
		holder.transform.parent = parent;
		GameObject go = new GameObject(name);
		go.transform.parent = holder.transform;
		if (t == typeof(GameObject)) return go;
		if (t == typeof(Transform)) return go.transform;
		if (typeof(ButtonHandler).IsAssignableFrom(t))
			ButtonParts(go);
		Component c = go.AddComponent(t);
		if (t.Assembly == typeof(Main).Assembly && !(c is ButtonHandler)) Fill(c);
		return c;
	}
}
