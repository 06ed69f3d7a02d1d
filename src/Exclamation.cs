/*
 * Shows an exclamation marker while any of its viewables is unviewed. Once the marker sits inside
 * a band of the UI camera's viewport, every viewable is viewed and the marker fades out. Start and
 * Init set visibility instantly, and the viewed flag stops later checks.
 */
using UnityEngine;

public class Exclamation : MonoBehaviour {
	public UISprite exclamationMarker;
	private IViewable[] viewable = new IViewable[0];
	private Camera uiCam;
	private bool viewed;

	void Start() {
		uiCam = FindObjectOfType<UICamera>().GetComponent<Camera>();
		UpdateMarker(true);
	}
	
	void Update() {
		if (uiCam != null && viewable.Length > 0 && !viewed) {
			Vector3 pos = uiCam.WorldToViewportPoint(exclamationMarker.transform.position);
			// The band is x strictly between 0 and 1 and y between 0.1 and 0.8.
			if (pos.y > 0.1f && pos.y < 0.8f && pos.x > 0.0f && pos.x < 1.0f) {
				foreach (IViewable view in viewable) {
					view.View();
				}
				UpdateMarker();
			}
		}
	}

	public void Init(params IViewable[] viewables) {
		viewable = viewables;
		UpdateMarker(true);
	}
	public void UpdateMarker(bool instant = false) {
		if (viewable.Length == 0) {
			NGUITools.SetActive(exclamationMarker.gameObject, false);
		} else {
			bool notAllViewed = false;
			foreach (IViewable view in viewable) {
				if (!view.Viewed) {
					notAllViewed = true;
					break;
				}
			}
			if (instant) {
				NGUITools.SetActive(exclamationMarker.gameObject, notAllViewed);
			} else {
				if (notAllViewed == false) {
					viewed = true;
					HideMarker();
				}
			}
		}
	}

	void HideMarker () {
		// Fades alpha to zero over one second after a one-second delay.
		TweenAlpha tw = exclamationMarker.gameObject.AddComponent<TweenAlpha>();
		tw.to = 0.0f;
		tw.duration = 1.0f;
		tw.delay = 1.0f;
	}
}
