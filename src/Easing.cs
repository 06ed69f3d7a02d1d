using UnityEngine;

/// <summary>
/// Easing curves with the arguments time, begin, change and duration.
/// </summary>
public static class Easing
{
	public static float OutSine(float t, float b, float c, float d)
	{
		return c * Mathf.Sin(t / d * (Mathf.PI / 2f)) + b;
	}
}
