// Stand-in for the UI toolkit's (NGUI 2.x) SpringPanel: moves a panel's localPosition towards a
// target along an exponential spring, on the real-time clock (it runs while the game is paused),
// and calls onFinished on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	// Closer than this to the target, the panel snaps onto it and the spring ends.
	private const float Threshold = 0.01f;

	private float mLastTime = -1f;

	/// <summary>Starts (or redirects) the spring on go towards pos; returns it so that the caller
	/// can set onFinished.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mLastTime = Time.realtimeSinceStartup;
		sp.enabled = true;
		return sp;
	}

	protected void OnEnable() { mLastTime = Time.realtimeSinceStartup; }

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastTime < 0f ? 0f : now - mLastTime;
		mLastTime = now;

		Vector3 pos = transform.localPosition;
		Vector3 next = Vector3.Lerp(pos, target, 1f - (float)System.Math.Exp(-strength * delta));
		bool arrived = (next - target).magnitude <= Threshold;
		if (arrived) next = target;
		NGUITools.MovePanel(gameObject, next);

		if (arrived)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}
