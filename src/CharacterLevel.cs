/*
 * Tracks total experience and derives from it the level and the fraction of the way to the next
 * level. The gap between levels grows by 500 each level, so level 2 starts at 1000, level 3 at
 * 2500 and level 4 at 4500. Add raises levelUp with the number of levels crossed and then
 * experienceGained, while SetExperience recomputes without raising either event.
 */
using UnityEngine;
using System;

public class CharacterLevel
{
	const int RISINGEXP_PER_LEVEL = 500;
	const int EXP_FOR_FIRST_LEVEL = 1000;

	public event Action<int> levelUp;
	public event Action experienceGained;

	private int experience;
	private int level = 1;
	private float progress;

	public CharacterLevel(int experience)
	{
		this.experience = experience;
		level = GetLevelForExperience(experience);
		progress = CalculateProgress();
	}

	public int Experience {
		get {
			return experience;
		}
	}

	public int Level {
		get {
			return level;
		}
	}

	public float Progress {
		get {
			return progress;
		}
	}

	public void SetExperience(int amount) {
		experience = amount;
		level = GetLevelForExperience(experience);
		progress = CalculateProgress();
	}
	
	public void Add(int newExperience)
	{
		experience += newExperience;

		int newLevel = GetLevelForExperience(experience);

		if (newLevel != level) {
			LevelUp(newLevel);
		}

		progress = CalculateProgress();

		if (experienceGained != null) {
			experienceGained();
		}
	}
	
	private void LevelUp(int newLevel)
	{
		// One Add can cross several thresholds, so listeners receive the count of levels gained.
		int levels = newLevel - level;
		level = newLevel;
		
		if (levelUp != null) {
			this.levelUp(levels);
		}
	}
	
	protected virtual int GetLevelForExperience(int exp)
	{
		int level = 0;
		int nextExp = 0;
		int nextDiffExp = RISINGEXP_PER_LEVEL;
		
		// Trace for exp 1500: after level 1 the next threshold is 1000, and after level 2 it is
		// 2500, so the loop stops at 2.
		while (nextExp <= exp) {
			level++;
			nextDiffExp += RISINGEXP_PER_LEVEL;
			nextExp += nextDiffExp;
		}

		return level;
	}

	protected virtual int GetExperienceForLevel(int level)
	{
		if (level <= 1) {
			return 0;
		}
		
		int expToNextForCurrentLevel = EXP_FOR_FIRST_LEVEL;
		int exp = 0;
		int currentLevel = 1;

		while (currentLevel < level) {
			currentLevel++;
			exp += expToNextForCurrentLevel;
			expToNextForCurrentLevel += RISINGEXP_PER_LEVEL;
		}

		return exp;
	}

	private float CalculateProgress()
	{
		int exp = GetExperienceForLevel(level);
		int nextLevelExp = GetExperienceForLevel(level + 1);

		int diffExpNow = experience - exp;
		int diffExpMax = nextLevelExp - exp;

		// For example, 1500 experience at level 2 gives (1500 - 1000) / (2500 - 1000) = 0.33.
		return (float)diffExpNow / (float)diffExpMax;
	}

	public override string ToString() {
		return this.Level.ToString();
	}	
}
