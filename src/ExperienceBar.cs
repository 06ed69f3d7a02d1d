/*
 * Keeps a fill bar and a label in step with the character's level progress, redrawing whenever
 * experience is gained.
 */
using UnityEngine;

public class ExperienceBar : MonoBehaviour
{
	public UIFilledSprite bar;
	public UILabel levelText;
	
	void Awake()
	{
		// Draws once right away so the bar is correct before the first experience event.
		Main.CharacterStatsManager.Level.experienceGained += UpdateDisplay;
		UpdateDisplay();
	}

	void OnDestroy()
	{
		// The checks let teardown go ahead when the stats manager or its level is already gone.
		if (Main.CharacterStatsManager != null && Main.CharacterStatsManager.Level != null) {
			Main.CharacterStatsManager.Level.experienceGained -= UpdateDisplay;
		}
	}
	
	void UpdateDisplay()
	{
		bar.fillAmount = Main.CharacterStatsManager.Level.Progress;
		levelText.text = Main.CharacterStatsManager.Level.ToString();
	}
}
