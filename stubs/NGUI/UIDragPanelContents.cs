// Stand-in for the UI toolkit's (NGUI 2.x) UIDragPanelContents: marks an object whose drags
// scroll a UIDraggablePanel; it finds the panel in its parents when none is set.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	protected void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}
}
