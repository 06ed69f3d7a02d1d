/*
 * Builds per-level tuning values from a level id: difficulty, mob density, gold drop and emblem
 * drops, starting from the field defaults. GetParametersForLevel creates a fresh instance and
 * fills it in three passes. The difficulty and emblem passes also read the player's stats, so the
 * results depend on the player's progress as well as on the level.
 */
using UnityEngine;

public class LevelParameters
{
	/// <summary>
	/// Stays 0 for any level the loot switch does not list.
	/// </summary>
	public int goldDrop;

	/// <summary>
	/// These defaults stay for levels whose switch case sets nothing, e.g. LibraryOfStones keeps 1
	/// before the adjustments in SetDifficulty.
	/// </summary>
	public float difficulty = 1f;

	public float mobDensity = 1f;

	public float manaDrop = 1.5f;

	public float healthDrop = 2f;

	public EmblemType[] emblemTypes = new EmblemType[0];

	/// <summary>
	/// Number of emblems dropped; it is zeroed for the tutorial and for the levels listed at the
	/// end of SetEmblems.
	/// </summary>
	public int emblemDrop = 3;

	public enum EmblemType
	{
		Fire,
		Ice,
		Vampire
	}

	public static LevelParameters GetParametersForLevel(int levelId)
	{
		Level level = Level.DesertTutorial;
		try
		{
			// An int outside the defined Level values is kept as it is; it then matches no case,
			// so the defaults remain.
			level = (Level)levelId;
		}
		catch
		{
		}
        Debug.Log("DIFFICULTY FOR LEVEL: " + level.ToString());
		LevelParameters levelParameters = new LevelParameters();
		SetDifficulty(level, levelParameters);
		SetLoot(level, levelParameters);
		SetEmblems(level, levelParameters);
		return levelParameters;
	}

	private static void SetDifficulty(Level level, LevelParameters parameters)
	{
		switch (level)
		{
		case Level.DesertTutorial:
			parameters.difficulty = 0.6f;
			parameters.mobDensity = 0.9f;
			break;
		case Level.DustyPaths:
			parameters.difficulty = 0.75f;
			parameters.mobDensity = 0.8f;
			break;
		case Level.DesertCastle:
			parameters.difficulty = 0.8f;
			break;
		case Level.LibraryOfStones:
			break;
		case Level.ForestOfThorns:
			parameters.difficulty = 1.0f;
			parameters.mobDensity = 0.9f;
			break;
		case Level.TempleInTheWoods:
			parameters.difficulty = 0.8f;
			parameters.mobDensity = 0.9f;
			break;
		case Level.TheMagicFountain:
			break;
		case Level.TheCaves:
			parameters.difficulty = 0.9f;
			break;
		case Level.ForgottenStronghold:
			parameters.difficulty = 1.0f;
			break;
		case Level.SecretInTheDeep:
			break;
		case Level.IcyAbyss:
			break;
		case Level.FrozenFortress:
			break;
		case Level.TheLich:
			parameters.difficulty = 1f;
			break;
		case Level.Arena:
			break;
		}
		// Every level's value is lowered by 0.05, shifted by the player's modifier and clamped.
		// DesertTutorial with a modifier of 0 gives 0.6 - 0.05 = 0.55, while a modifier of -0.3
		// would give 0.25, which is raised to 0.4.
		parameters.difficulty -= 0.05f;
		parameters.difficulty += Main.PlayerStats.DifficultyModifier;
		parameters.difficulty = Mathf.Clamp(parameters.difficulty, 0.4f, 1.5f);
        Debug.Log("Autobalance Difficulty: " + parameters.difficulty);
	}

	private static void SetLoot(Level level, LevelParameters parameters)
	{
		switch (level)
		{
		case Level.DesertTutorial:
			parameters.goldDrop = 350;
			break;
		case Level.DustyPaths:
			parameters.goldDrop = 400;
			break;
		case Level.DesertCastle:
			parameters.goldDrop = 450;
			break;
		case Level.LibraryOfStones:
			parameters.goldDrop = 100;
			break;
		case Level.ForestOfThorns:
			parameters.goldDrop = 500;
			break;
		case Level.TempleInTheWoods:
			parameters.goldDrop = 550;
			break;
		case Level.TheMagicFountain:
			parameters.goldDrop = 0;
			break;
		case Level.TheCaves:
			parameters.goldDrop = 600;
			break;
		case Level.ForgottenStronghold:
			parameters.goldDrop = 650;
			break;
		case Level.SecretInTheDeep:
			parameters.goldDrop = 0;
			break;
		case Level.IcyAbyss:
			parameters.goldDrop = 700;
			break;
		case Level.FrozenFortress:
			parameters.goldDrop = 750;
			break;
		case Level.TheLich:
			parameters.goldDrop = 0;
			break;
		case Level.Arena:
			parameters.goldDrop = 1000;
			break;
		}
	}

	private static void SetEmblems(Level level, LevelParameters parameters)
	{
		if (level == Level.DesertTutorial)
		{
			parameters.emblemDrop = 0;
		}
		// An array of length 1 holds the default enum value, Fire. Any other unlocked level below
		// 4 gives Fire and Ice, and 4 or more gives all three.
		if (Main.PlayerStats.UnlockedLevel == 2)
		{
			parameters.emblemTypes = new EmblemType[1];
		}
		else if (Main.PlayerStats.UnlockedLevel < 4)
		{
			parameters.emblemTypes = new EmblemType[2]
			{
				EmblemType.Fire,
				EmblemType.Ice
			};
		}
		else if (Main.PlayerStats.UnlockedLevel >= 4)
		{
			parameters.emblemTypes = new EmblemType[3]
			{
				EmblemType.Fire,
				EmblemType.Ice,
				EmblemType.Vampire
			};
		}
		// These levels drop no emblems, whatever emblem types were chosen above.
		switch (level)
		{
		case Level.LibraryOfStones:
		case Level.TheMagicFountain:
		case Level.SecretInTheDeep:
		case Level.TheLich:
			parameters.emblemDrop = 0;
			break;
		}
	}
}
