/*
 * Each frame, projects two world transforms through the source camera into a normalized viewport
 * rect for this camera, with orthographic size proportional to that rect's height. For example,
 * corners at screen (100,500) and (300,200) on a 1000×1000 screen give a rect of (0.1, 0.2, 0.2,
 * 0.3) and a size of 0.3 when fullSize is 1.
 */
using UnityEngine;

/// <summary>
/// Camera used for rendering the viewport.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// The bottom edge comes from br.y because screen y grows upward.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			float screenSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != screenSize) mCam.orthographicSize = screenSize;
		}
	}
}
