using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds once one of the achievement counts has reached its target. Progress is the count up to the
/// target, Percent the same in percent of the target.
/// </summary>
public class AchievementCondition
{
	private Dictionary<string, int> counts;
	private string key;
	private int target;

	public AchievementCondition(Dictionary<string, int> counts, string key, int target)
	{
		this.counts = counts;
		this.key = key;
		this.target = target;
	}

	private int Count
	{
		get
		{
			int count;
			counts.TryGetValue(key, out count);
			return count;
		}
	}

	public bool Matches
	{
		get { return Count >= target; }
	}

	public int Progress
	{
		get { return Mathf.Min(Count, target); }
	}

	public float Percent
	{
		get { return Progress * 100f / target; }
	}
}
