// Stand-in for the UI toolkit's (NGUI 2.x) UIScrollBar: keeps the delegate called when a drag on
// the bar ends. Nothing is dragged here.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
}
