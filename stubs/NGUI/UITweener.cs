// Stand-in for the UI toolkit's (NGUI 2.x) UITweener: the base of the Tween* components. Enabled,
// it waits `delay` seconds, then moves its factor from 0 to 1 (or back, played in reverse) over
// `duration` seconds, eased by `method`, and hands each sampled factor to the tween. It runs on the
// real-time clock, as the toolkit's tweens do by default, so menus tween while the game is paused.
// When done it disables itself and sends callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public Method method = Method.Linear;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private UIWidget mWidget;
	private bool mStarted = false;
	private float mStartTime = 0f;
	private float mLastTime = 0f;
	private float mFactor = 0f;
	private bool mForward = true;

	/// <summary>The widget on the tween's object, for the tweens that change a widget.</summary>
	protected UIWidget Widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	/// <summary>Starts the tween over from the beginning, in the given direction.</summary>
	public void Play(bool forward)
	{
		mForward = forward;
		Reset();
		enabled = true;
	}

	/// <summary>Back to the start of the current direction; the delay is waited again.</summary>
	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
	}

	protected void OnEnable()
	{
		// Time spent disabled does not count.
		mLastTime = Time.realtimeSinceStartup;
	}

	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = now + delay;
			mLastTime = now;
		}
		if (now < mStartTime)
		{
			mLastTime = now;
			return;
		}

		float elapsed = now - Mathf.Max(mLastTime, mStartTime);
		mLastTime = now;
		float step = duration > 0f ? elapsed / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));

		bool done = mForward ? mFactor >= 1f : mFactor <= 0f;
		OnUpdate(Ease(mFactor), done);

		if (done)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	private float Ease(float f)
	{
		switch (method)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
			case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * f);
			case Method.EaseInOut: return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
			default: return f;
		}
	}

	/// <summary>Applies the eased factor (0 is from, 1 is to) to what the tween animates.</summary>
	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds a T on go, ready to run from the start over duration seconds.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mForward = true;
		comp.Reset();
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}
