// Stand-in for the UI toolkit's (NGUI 2.x) UIPanel: keeps the list of its widgets and its clip
// range (centre x, y and size z, w in panel space); nothing is drawn or clipped.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	private List<UIWidget> mWidgets = new List<UIWidget>();
	private Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);

	/// <summary>The widgets drawn by this panel.</summary>
	public List<UIWidget> widgets { get { return mWidgets; } }

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public Transform cachedTransform { get { return transform; } }

	public void AddWidget(UIWidget w)
	{
		if (w != null && !mWidgets.Contains(w)) mWidgets.Add(w);
	}

	public void RemoveWidget(UIWidget w)
	{
		if (w != null) mWidgets.Remove(w);
	}
}
