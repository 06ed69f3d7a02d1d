// Stand-in for the UI toolkit's (NGUI 2.x) UICamera: the component on the UI camera that turns
// touches into messages (OnClick, OnPress...). No input reaches it here; Notify is how a message
// is sent to a UI object, the way the toolkit does on a click.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The camera that saw the last touch; set by whoever sends a touch here.</summary>
	public static Camera currentCamera;

	/// <summary>Screen position of the last touch, in pixels.</summary>
	public static Vector2 lastTouchPosition;

	/// <summary>Sends funcName(obj) to go's scripts, if go is there and active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
