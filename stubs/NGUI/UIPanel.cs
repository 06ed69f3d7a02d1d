// Stand-in for the UI toolkit's (NGUI 2.x) UIPanel: keeps its clip range (centre x, y and size z, w
// in panel space); nothing is drawn or clipped, so it keeps no list of its widgets.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	private Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public Transform cachedTransform { get { return transform; } }

	public void AddWidget(UIWidget w) { }

	public void RemoveWidget(UIWidget w) { }
}
