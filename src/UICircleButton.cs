using UnityEngine;

/// <summary>
/// The on-screen stick of the in-game overlay, on the object whose collider takes the touches. A
/// press puts the stick's centre, and the tip, where the finger is; dragging moves the tip after
/// the finger, at most radius away from the centre, and CurPosition is the tip's offset from the
/// centre divided by radius (length 0 to 1). Releasing puts the tip back where it rested and
/// CurPosition to zero. OnStartDrag gets the world position of the press.
/// </summary>
public class UICircleButton : MonoBehaviour
{
	public delegate void StartDragDelegate(Vector3 pos);
	public delegate void EndDragDelegate();

	public Transform joystickTip;
	/// <summary>
	/// Farthest the tip moves from the centre, in the tip's local units.
	/// </summary>
	public float radius = 50f;

	public StartDragDelegate OnStartDrag;
	public EndDragDelegate OnEndDrag;

	private Vector2 curPosition;
	private Vector3 restPosition;
	private Vector3 centre;

	public Vector2 CurPosition
	{
		get { return curPosition; }
	}

	void Start()
	{
		restPosition = joystickTip.localPosition;
	}

	void OnPress(bool pressed)
	{
		curPosition = Vector2.zero;
		if (pressed)
		{
			Vector3 touch = TouchPoint();
			centre = joystickTip.parent.InverseTransformPoint(touch);
			centre.z = restPosition.z;
			joystickTip.localPosition = centre;
			if (OnStartDrag != null)
			{
				OnStartDrag(touch);
			}
		}
		else
		{
			joystickTip.localPosition = restPosition;
			if (OnEndDrag != null)
			{
				OnEndDrag();
			}
		}
	}

	void OnDrag(Vector2 delta)
	{
		Vector3 offset = joystickTip.parent.InverseTransformPoint(TouchPoint()) - centre;
		offset.z = 0f;
		if (offset.magnitude > radius)
		{
			offset = offset.normalized * radius;
		}
		joystickTip.localPosition = centre + offset;
		curPosition = offset / radius;
	}

	/// <summary>
	/// Where the last touch meets the plane of this widget, in world space.
	/// </summary>
	private Vector3 TouchPoint()
	{
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
		Plane plane = new Plane(transform.rotation * Vector3.back, transform.position);
		float distance;
		plane.Raycast(ray, out distance);
		return ray.GetPoint(distance);
	}
}
