using UnityEngine;

/// <summary>
/// A min/max pair of vectors to draw random vectors from, each component on its own.
/// </summary>
public class Range3
{
	public Vector3 min;
	public Vector3 max;

	public Range3(Vector3 min, Vector3 max)
	{
		this.min = min;
		this.max = max;
	}

	public Vector3 random()
	{
		return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
	}
}
