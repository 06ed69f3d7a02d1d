using System.Collections;
using UnityEngine;

/// <summary>
/// Time that keeps running while the game's time is slowed down or paused (real time), and the
/// game's time scale, which SetTimeScale can blend to a new value over real seconds.
/// </summary>
public class CustomTime : MonoBehaviour
{
	private static CustomTime instance;

	private float fromScale;
	private float targetScale;
	private float blendStart;
	private float blendDuration;
	private bool blending;

	public static CustomTime Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject holder = new GameObject("CustomTime");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<CustomTime>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Real seconds since the last frame, whatever the time scale.
	/// </summary>
	public static float DeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	public static float RealtimeSinceStartup
	{
		get { return Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// Waits the given real seconds, also while the game's time stands still.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float seconds)
	{
		float end = RealtimeSinceStartup + seconds;
		while (RealtimeSinceStartup < end)
		{
			yield return null;
		}
	}

	public void SetTimeScale(float scale)
	{
		SetTimeScale(scale, 0f);
	}

	/// <summary>
	/// Blends the time scale to the given value over the given real seconds (at once for 0).
	/// </summary>
	public void SetTimeScale(float scale, float duration)
	{
		blending = duration > 0f;
		if (!blending)
		{
			Time.timeScale = scale;
			return;
		}
		fromScale = Time.timeScale;
		targetScale = scale;
		blendStart = RealtimeSinceStartup;
		blendDuration = duration;
	}

	private void Update()
	{
		if (!blending)
		{
			return;
		}
		float t = Mathf.Clamp01((RealtimeSinceStartup - blendStart) / blendDuration);
		Time.timeScale = Mathf.Lerp(fromScale, targetScale, t);
		if (t >= 1f)
		{
			blending = false;
		}
	}
}
