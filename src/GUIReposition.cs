/*
 * Moves an element to a fixed local position on setups without touch controls, then initializes
 * any ButtonTweener on it.
 */
using UnityEngine;

public class GUIReposition : MonoBehaviour
{
	public bool repositionOnStandalone;
	public Vector3 repositionPos = Vector3.zero;
	
	void Awake()
	{
		if (!Options.HasTouchControls && repositionOnStandalone) {
			transform.localPosition = repositionPos;
		}
		// The tweener is initialized after the optional move.
		ButtonTweener tween = GetComponent<ButtonTweener>();
		if (tween != null) tween.Init();
	}
}
