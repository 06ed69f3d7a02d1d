// Stand-in for the UI toolkit's (NGUI 2.x) NGUITools: the helpers the game calls to show and hide
// objects, add sprites, destroy objects and find components in parents.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>
	/// Adds a child object to go with a UISprite of the given atlas and sprite name, drawn above
	/// every widget already under go.
	/// </summary>
	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			if (w.depth > depth) depth = w.depth;

		GameObject child = new GameObject("Sprite");
		Transform t = child.transform;
		t.parent = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		child.layer = go.layer;

		UISprite sprite = child.AddComponent<UISprite>();
		sprite.depth = depth + 1;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>Destroys obj; a GameObject is taken out of its parent at once.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>The first T on go or on one of its parents, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	/// <summary>Moves a panel's transform to localPos; its clip range moves the other way, so the
	/// clipped window stays where it was on screen (how a draggable panel scrolls).</summary>
	internal static void MovePanel(GameObject go, Vector3 localPos)
	{
		Transform t = go.transform;
		Vector3 offset = localPos - t.localPosition;
		t.localPosition = localPos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
	}
}
