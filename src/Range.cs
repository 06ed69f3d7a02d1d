using UnityEngine;

/// <summary>
/// A min/max pair to draw random values from.
/// </summary>
public class Range
{
	public float min;
	public float max;

	public Range(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	public Range(int min, int max) : this((float)min, (float)max)
	{
	}

	/// <summary>
	/// A whole number from min to max, both included.
	/// </summary>
	public int randomInt()
	{
		return Mathf.RoundToInt(Random.Range(min, max));
	}
}
