// Stand-in for the UI toolkit's (NGUI 2.x) UIAnchor: keeps the offset, relative to the screen,
// at which it would place its object. There is no screen here, so nothing is moved.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
