/*
 * Holds the player's campaign progress and resources: per-level win counts, the highest unlocked
 * and solved level, act unlocks, gold, skill points, keys, rune fragments and learned combos, plus
 * a difficulty modifier driven by win and loss streaks. The constructor registers the object with
 * Main.SaveGame, which calls WriteToXml and ReadFromXml to store everything as attributes of one
 * XML element. SolveLevel is the main progress path: it records a win, may advance unlockedLevel
 * through UnlockNextLevel, and then saves at once. Other game systems read and change the state
 * through the properties and the money, key and act helpers.
 */
using UnityEngine;
using System.Globalization;
using System.Xml;
using System;

public class PlayerStats : Writable
{
	private const string KEY_FIRSTSTART = "firstStart";
	private int levelProgress = 0;
	private int runeFragments = 0;
	/// <summary>
	/// Snapshot used by RuneFragments_anim. It is not saved, so it starts at 0 in each session.
	/// </summary>
	private int runeFragments_anim = 0;

	private const string KEY_LEVELPROGRESS = "levelProgress";
	private const string KEY_WINSPERLEVEL = "winsPerLevel";
	private const string KEY_RUNEFRAGMENTS = "runeFragments";
	private const string KEY_UNLOCKEDLEVEL = "unlockedLevel";
	private const string KEY_SOLVEDLEVEL = "solvedLevel";
	private const string KEY_ACTSUNLOCKED = "actsUnlocked";
	private const string KEY_GOLD = "gold";
	private const string KEY_EXPERIENCE = "experience";
	private const string KEY_SKILLPOINTS = "skillPoints";
	private const string KEY_SECRETKEYS = "secretKeys";
	private const string KEY_COMBO_HEAVYATTACK = "comboHeavyAttack";
	private const string KEY_COMBO_JUMPATTACK = "comboJumpAttack";
	private const string KEY_COMBO_UPPERCUT = "comboUppercut";
	private const string KEY_COMBO_CIRCLEATTACK = "comboCircleAttack";
	private const string KEY_TUTORIAL_CHEST = "tutorialChest";
	private const string KEY_WINS_IN_ROW = "winsInRow";
	private const string KEY_LOSSES_IN_ROW = "lossesInRow";
	private const string KEY_DIFFICULTY_MODIFIER = "difficultyMod";
	private const string KEY_DEBUG_LASTLEVELSEED = "DEBUG_LastLevelSeed";

	private float damage = Props.PLAYER_DAMAGE;
	private float health = Props.PLAYER_HEALTH;

	/// <summary>
	/// Holds one win counter for each level number from 0 to 13. SolveLevel and UnlockNextLevel
	/// index it directly by level number, so its length caps the level range.
	/// </summary>
	private int[] winsPerLevel = new int[14];

	/// <summary>
	/// -1 means no level has been recorded yet. This value is not written to the save, so it resets
	/// each session.
	/// </summary>
	private int lastPlayedLevel = -1;
	private int solvedLevel = -1; // Used for stats of solved levels

	private int unlockedLevel= 0;
	private bool[] actUnlocked= new bool[4];

	private int money = 0;
	private int skillPoints = 0;
	private int keys = 0;

	private int winsInRow = 0;
	private int lossesInRow = 0;
	private float difficultyModifier = 0.0f;

	public int debug_LastLevelSeed;

	public bool comboHeavyAttackLearned = true;
	public bool comboJumpAttackLearned = true;
	public bool comboUppercutLearned = true;
	public bool comboCircleAttackLearned = true;

	public bool chestTutorialCompleted = false;

	public bool cheatModeActive = false;

	public bool firstStart = true;

	public PlayerStats() : base()
	{
		Main.SaveGame.AddToSaves (this); // so the object gets written and loaded from the global savegame storage
	}

	public void Cheat()
	{
		// The guard makes Cheat run once per object. A second call leaves any changes made since
		// the first untouched.
		if (cheatModeActive)
		{
			return;
		}

		cheatModeActive = true;

		money = 50000;
		skillPoints = 40;
		// Replaces all 14 win counters, so wins recorded so far are overwritten rather than added
		// to.
		winsPerLevel = new int[14] { 1, 1, 3, 3, 1,
										3, 3, 1, 3, 3,
										1, 3, 3, 0 };
		runeFragments = Props.LEVELRUNES_MAX - 1;
		unlockedLevel = 12;
		Main.CharacterStatsManager.Level.SetExperience(100000);
		actUnlocked = new bool[4] { true, true, true, true };

		chestTutorialCompleted = true;

		comboHeavyAttackLearned = true;
		comboJumpAttackLearned = true;
		comboUppercutLearned = true;
		comboCircleAttackLearned = true;

		// Discovers every skill and completes every set collection through their managers.
		foreach (Skill item in Main.SkillManager.Skills)
		{
			item.Discover(false);
		}

		foreach (var setItem in Main.SetCollectionManager.Collections)
		{
			setItem.Complete();
		}
	}

	public void LevelStart()
	{

	}
	
	public float DifficultyModifier
	{
		get { return difficultyModifier; }
	}

	/// <summary>
	/// A single win or loss only resets the opposite streak and starts a new one; each further
	/// result in the same direction shifts the modifier. Starting from 0, three wins give 0.05 and
	/// then 0.10. A loss then resets winsInRow and keeps 0.10, and a second loss brings it to 0.03.
	/// The value has no bounds here.
	/// </summary>
	public void RebalanceDifficultyModifier(bool won)
	{
		if (won)
		{
			winsInRow++;
			lossesInRow = 0;
		}
		else
		{
			winsInRow = 0;
			lossesInRow++;
		}

		if (winsInRow > 1)
		{
			difficultyModifier += 0.05f;
		}

		if (lossesInRow > 1)
		{
			difficultyModifier -= 0.07f;
		}
	}

	/// <summary>
	/// Solves the level.
	/// </summary>
	/// <returns>returns true if the win unlocked a new level</returns>
	public bool SolveLevel(int levelNum)
	{
		// Levels above 13 return early without counting the win or saving, which keeps
		// winsPerLevel indexing in range.
		if (levelNum > 13)
		{
			return false;
		}

		winsPerLevel[levelNum]++;

		// levelProgress counts only wins on the current frontier, that is, the highest unlocked
		// level.
		if (levelNum == unlockedLevel)
		{
			levelProgress++;
		}

		lastPlayedLevel = levelNum;

		// solvedLevel is a high-water mark and never moves down here.
		if (solvedLevel < levelNum)
		{
			solvedLevel = levelNum;
		}

		// Special case for the tutorial:
		bool unlockedNewLevel = false;
		if (levelNum == Props.LEVEL_TUTORIAL) // Tutorial was won -> Skip Tutorial 2 and unlock 3
		{
			unlockedNewLevel = UnlockNextLevel(Props.LEVEL_ACT1_LEVEL1);
		}
		else // Normal win -> unlock next level
		{
			unlockedNewLevel = UnlockNextLevel(levelNum + 1);
		}

		// The save runs after the counters and unlockedLevel are updated, so the stored state
		// includes any newly unlocked level.
		Main.SaveGame.Save();
		return unlockedNewLevel;
	}

	private bool UnlockNextLevel(int levelNum)
	{
		// The short-circuit order matters. levelNum > unlockedLevel, with unlockedLevel starting
		// at 0, makes levelNum at least 1 before winsPerLevel[levelNum - 1] is read. The level
		// before the target must have reached its win count in Props.LEVELWINS, and unlockedLevel
		// only grows. For a tutorial win, the level checked is the one before
		// Props.LEVEL_ACT1_LEVEL1, not the tutorial itself.
		if (levelNum > unlockedLevel && levelNum <= 13 && winsPerLevel[levelNum - 1] >= Props.LEVELWINS[levelNum - 1])
		{
			unlockedLevel = levelNum;
			return true;
		}
		return false;

	}



	#region loading&saving
	public override void WriteToXml(XmlWriter xmlWriter)
	{
		// Every value goes out as an attribute on a single element named by GetWritableType().
		// ReadFromXml reads these attributes back before it consumes the start tag.
		xmlWriter.WriteStartElement(GetWritableType()); 

		xmlWriter.WriteStartAttribute(KEY_FIRSTSTART); xmlWriter.WriteValue(firstStart); xmlWriter.WriteEndAttribute();
		// Arrays are stored as comma-joined strings, for example "1,0,0" for the first three
		// counters.
		string[] winsPerLevelStrings = new string[winsPerLevel.Length];
		for (int i = 0; i < winsPerLevel.Length; i++)
		{
			winsPerLevelStrings[i] = winsPerLevel[i].ToString();
		}
		xmlWriter.WriteStartAttribute(KEY_WINSPERLEVEL); xmlWriter.WriteValue(String.Join(",", winsPerLevelStrings)); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_LEVELPROGRESS); xmlWriter.WriteValue(levelProgress); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_RUNEFRAGMENTS); xmlWriter.WriteValue(runeFragments); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_UNLOCKEDLEVEL); xmlWriter.WriteValue(unlockedLevel); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_SOLVEDLEVEL); xmlWriter.WriteValue(solvedLevel); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_ACTSUNLOCKED);
		string[] actUnlockedStrings = new string[actUnlocked.Length];
			for (int i = 0; i < actUnlocked.Length; i++)
			{
			// bool.ToString yields "True" and "False", while the WriteValue(bool) attributes are
			// lowercase. bool.Parse on load accepts both.
			actUnlockedStrings[i] = actUnlocked[i].ToString();
		}
		xmlWriter.WriteValue(String.Join(",", actUnlockedStrings)); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_GOLD); xmlWriter.WriteValue(money); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_SKILLPOINTS); xmlWriter.WriteValue(skillPoints); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_SECRETKEYS); xmlWriter.WriteValue(keys); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_COMBO_HEAVYATTACK); xmlWriter.WriteValue(comboHeavyAttackLearned); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_COMBO_JUMPATTACK); xmlWriter.WriteValue(comboJumpAttackLearned); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_COMBO_UPPERCUT); xmlWriter.WriteValue(comboUppercutLearned); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_COMBO_CIRCLEATTACK); xmlWriter.WriteValue(comboCircleAttackLearned); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_TUTORIAL_CHEST); xmlWriter.WriteValue(chestTutorialCompleted); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_DEBUG_LASTLEVELSEED); xmlWriter.WriteValue(debug_LastLevelSeed); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_WINS_IN_ROW); xmlWriter.WriteValue(winsInRow); xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_LOSSES_IN_ROW); xmlWriter.WriteValue(lossesInRow); xmlWriter.WriteEndAttribute();
		// XmlWriter writes the float in invariant XML format, which matches the InvariantCulture
		// parse on load.
		xmlWriter.WriteStartAttribute(KEY_DIFFICULTY_MODIFIER); xmlWriter.WriteValue(difficultyModifier); xmlWriter.WriteEndAttribute();

		xmlWriter.WriteEndElement();
	}

	public override void ReadFromXml(XmlReader xmlReader)
	{
		// Attributes are read while the reader is still on the start element. GetAttribute returns
		// null for a missing attribute, so each one parsed here without a null check must exist or
		// loading throws.
		firstStart = bool.Parse(xmlReader.GetAttribute(KEY_FIRSTSTART));
		levelProgress = int.Parse(xmlReader.GetAttribute(KEY_LEVELPROGRESS));
		runeFragments = int.Parse(xmlReader.GetAttribute(KEY_RUNEFRAGMENTS));
		string[] temp = xmlReader.GetAttribute(KEY_WINSPERLEVEL).Split(',');
		// Loops over the stored entries. A save with fewer than 14 values leaves the remaining
		// counters unchanged, and one with more throws an index error.
		for (int i = 0; i < temp.Length; i++)
		{
			winsPerLevel[i] = int.Parse(temp[i]);
		}
		unlockedLevel = int.Parse(xmlReader.GetAttribute(KEY_UNLOCKEDLEVEL));
		solvedLevel = int.Parse(xmlReader.GetAttribute(KEY_SOLVEDLEVEL));
		temp = xmlReader.GetAttribute(KEY_ACTSUNLOCKED).Split(',');
		// This loop runs over actUnlocked instead, so the stored list must hold at least 4
		// entries.
		for (int i = 0; i < actUnlocked.Length; i++)
		{
			actUnlocked[i] = bool.Parse(temp[i]);
		}
		money = int.Parse(xmlReader.GetAttribute(KEY_GOLD));
		skillPoints = int.Parse(xmlReader.GetAttribute(KEY_SKILLPOINTS));
		keys = int.Parse(xmlReader.GetAttribute(KEY_SECRETKEYS));
		comboHeavyAttackLearned = bool.Parse(xmlReader.GetAttribute(KEY_COMBO_HEAVYATTACK));
		comboJumpAttackLearned = bool.Parse(xmlReader.GetAttribute(KEY_COMBO_JUMPATTACK));
		comboUppercutLearned = bool.Parse(xmlReader.GetAttribute(KEY_COMBO_UPPERCUT));
		comboCircleAttackLearned = bool.Parse(xmlReader.GetAttribute(KEY_COMBO_CIRCLEATTACK));
		chestTutorialCompleted = bool.Parse(xmlReader.GetAttribute(KEY_TUTORIAL_CHEST));

		// These three attributes are optional; when one is absent, the current in-memory value is
		// kept.
		if (xmlReader.GetAttribute(KEY_WINS_IN_ROW) != null)
		{
			winsInRow = int.Parse(xmlReader.GetAttribute(KEY_WINS_IN_ROW));
		}

		if (xmlReader.GetAttribute(KEY_LOSSES_IN_ROW) != null)
		{
			lossesInRow = int.Parse(xmlReader.GetAttribute(KEY_LOSSES_IN_ROW));
		}

		if (xmlReader.GetAttribute(KEY_DIFFICULTY_MODIFIER) != null)
		{
			difficultyModifier = float.Parse(xmlReader.GetAttribute(KEY_DIFFICULTY_MODIFIER), CultureInfo.InvariantCulture);
		}

		// Consumes the start tag only after the attributes have been read, moving the reader past
		// this element's opening.
		xmlReader.ReadStartElement(GetWritableType());
	}

	public override void Reset()
	{

	}
	#endregion

	#region anfderes
	public int UnlockedLevel
	{
		get { return unlockedLevel; }
	}

	public int SolvedLevel
	{
		get { return solvedLevel; }
		set { solvedLevel = value; }
	}

	public int LastPlayedLevel
	{
		get { return lastPlayedLevel; }
		set { lastPlayedLevel = value; }
	}

	public int LevelProgress
	{
		get { return levelProgress; }
	}

	public bool ActUnlocked(int index)
	{
		// Indices outside the array report the act as unlocked.
		return (index >= 0 && index < actUnlocked.Length) ? actUnlocked[index] : true;
	}

	public bool ActEnabled(int index)
	{
		// Returns true for every act up to and including the act that holds the highest unlocked
		// level. The result comes from unlockedLevel, not from the actUnlocked flags.
		return Props.LEVEL_GetActByLevel(unlockedLevel) >= index;
	}

	public void UnlockAct(int index)
	{
		// Out-of-range indices are ignored.
		if (index >= 0 && index < actUnlocked.Length)
		{
			actUnlocked[index] = true;
		}
	}

	public int RuneFragments
	{
		get { return runeFragments; }
		set { runeFragments = value; }
	}

	public int RuneFragments_anim
	{
		// Returns the value from the previous read, then stores the current count so a caller can
		// animate from the old value to the new one. With 0 stored and runeFragments at 3, the
		// first read returns 0 and the next returns 3.
		get
		{
			int tempValue = runeFragments_anim;
			runeFragments_anim = runeFragments;
			return tempValue;
		}
	}

	public int[] VictoriesPerLevel
	{
		// Exposes the live array, so changes made by callers alter the saved counters.
		get { return winsPerLevel; }
	}

	public float Damage { get { return damage; } }
	public float Health { get { return health; } }
	public int SkillPoints
	{
		get { return skillPoints; }
		set { skillPoints = value; }
	}
	public int Keys
	{
		get { return keys; }
		set { keys = value; }
	}
	public int Money
	{
		get { return money; }
	}
	public void AddMoney(int amount)
	{
		// Reports both the amount gained and the new total to the achievement manager.
		money += amount;
		Main.AchievementManager.Gold_Collected(amount, money);
	}
	public void TakeMoney(int amount)
	{
		// No balance check is made here; HasMoney is the separate check.
		money -= amount;
	}
	public bool HasMoney(int amount)
	{
		if (money >= amount)
		{
			return true;
		}
		return false;
	}

	public void AddSkillpoints(int amount)
	{
		skillPoints += amount;
	}

	public void AddKey()
	{
		keys++;
	}

	public void TakeKey()
	{
		if (keys > 0)
		{
			keys--;
		}

		else
		{
			// With no keys, the count stays at 0 and only an error is logged.
			Debug.LogError("Player has no key! Can't take a key!");
		}
	}

	/// <summary>
	/// Reports skill points as viewed whenever the player has none left. View does nothing, so the
	/// state depends only on Main.PlayerStats.SkillPoints.
	/// </summary>
	public class SkillpointsViewable : IViewable
	{
		public SkillpointsViewable()
		{

		}
		public void View()
		{

		}
		public bool Viewed
		{
			get { return Main.PlayerStats.SkillPoints <= 0; }
		}
	}
	#endregion
}
