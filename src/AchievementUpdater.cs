using UnityEngine;

/// <summary>
/// Reports the achievements every few seconds, so the many small counts of play (steps, hits) go
/// out together rather than one report per count.
/// </summary>
public class AchievementUpdater : MonoBehaviour
{
	private const float REPORT_INTERVAL = 10f;

	private float nextReport;

	void Update()
	{
		if (CustomTime.RealtimeSinceStartup >= nextReport)
		{
			nextReport = CustomTime.RealtimeSinceStartup + REPORT_INTERVAL;
			Main.AchievementManager.ReportAchievements();
		}
	}
}
