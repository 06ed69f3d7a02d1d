using System.Collections.Generic;
using System.Xml;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Builds the game's achievements, turns the game's calls into counts the achievements' conditions
/// read, and reports the achievements to Play Games (AchievementUpdater does so every few seconds).
/// Each count keeps the highest value it has reached: that is what the conditions read and what the
/// save keeps beside the achievements' reported progress. A count that starts over (the running
/// combo, the kills of one level) only starts its running value over.
/// </summary>
public class AchievementManager : Writable
{
	private const string KEY_ENEMIES_KILLED = "enemiesKilled";
	private const string KEY_LEVEL_KILLS = "levelKills";
	private const string KEY_LEVELS_COMPLETED = "levelsCompleted";
	private const string KEY_GOLD = "gold";
	private const string KEY_SKILLS_UNLOCKED = "skillsUnlocked";
	private const string KEY_EQUIPPED = "equipped_";
	private const string KEY_COMBO = "comboCount";
	private const string KEY_VASES = "destroyedVases";
	private const string KEY_BARRELS = "destroyedBarrels";
	private const string KEY_ROCKS = "destroyedRocks";
	private const string KEY_WOOD = "destroyedWood";

	private List<Achievement> achievements = new List<Achievement>();
	private Dictionary<string, int> counts = new Dictionary<string, int>();
	private Dictionary<string, int> running = new Dictionary<string, int>();

	public AchievementManager()
	{
		// Makes Play Games the platform Social reports to; Achievement reports through both.
		PlayGamesPlatform.Activate();

		Add("i", GPGSIds.achievement_i, Achievement.Type.DEFAULT, "bossI", 1);
		Add("ii", GPGSIds.achievement_ii, Achievement.Type.DEFAULT, "bossII", 1);
		Add("iii", GPGSIds.achievement_iii, Achievement.Type.DEFAULT, "bossIII", 1);
		Add("iv", GPGSIds.achievement_iv, Achievement.Type.DEFAULT, "bossIV", 1);
		// The armour sets: desert, templer, knight, barbarian.
		Add("bandit", GPGSIds.achievement_bandit, Achievement.Type.DEFAULT, "setDesert", 1);
		Add("ronin", GPGSIds.achievement_ronin, Achievement.Type.DEFAULT, "setWoods", 1);
		Add("nobleman", GPGSIds.achievement_nobleman, Achievement.Type.DEFAULT, "setCaves", 1);
		Add("raider", GPGSIds.achievement_raider, Achievement.Type.DEFAULT, "setIce", 1);
		Add("fighter", GPGSIds.achievement_fighter, Achievement.Type.DEFAULT, "ATTRIBUTE_MAXED", 1);
		Add("blacksmith", GPGSIds.achievement_blacksmith, Achievement.Type.DEFAULT, "WEAPON_MAXED", 1);
		// The golden sceptre.
		Add("king", GPGSIds.achievement_king, Achievement.Type.DEFAULT, KEY_EQUIPPED + "goldencepter", 1);
		// The sceptre's price, held at once.
		Add("a_true_dwarf", GPGSIds.achievement_a_true_dwarf, Achievement.Type.DEFAULT, KEY_GOLD, 10000);
		// The combo counter's rampage tier.
		Add("rampage", GPGSIds.achievement_rampage, Achievement.Type.DEFAULT, KEY_COMBO, 15);
		Add("bloodbath", GPGSIds.achievement_bloodbath, Achievement.Type.DEFAULT, KEY_LEVEL_KILLS, 100);
		Add("slaughterhouse", GPGSIds.achievement_slaughterhouse, Achievement.Type.INCREMENTAL, KEY_ENEMIES_KILLED, 1000);
		Add("warrior", GPGSIds.achievement_warrior, Achievement.Type.INCREMENTAL, KEY_LEVELS_COMPLETED, 10);
		Add("wanderer", GPGSIds.achievement_wanderer, Achievement.Type.INCREMENTAL, "StepsTaken", 10000);
		Add("adventurer", GPGSIds.achievement_adventurer, Achievement.Type.INCREMENTAL, "shrinesFound", 10);
		Add("gourmet", GPGSIds.achievement_gourmet, Achievement.Type.INCREMENTAL, "pumpkin", 10);
		// Every spell but the one unlocked from the start.
		Add("mage", GPGSIds.achievement_mage, Achievement.Type.INCREMENTAL, KEY_SKILLS_UNLOCKED, 8);
		Add("mad_potter", GPGSIds.achievement_mad_potter, Achievement.Type.INCREMENTAL, KEY_VASES, 100);
		Add("drunkard", GPGSIds.achievement_drunkard, Achievement.Type.INCREMENTAL, KEY_BARRELS, 100);
		Add("stonecutter", GPGSIds.achievement_stonecutter, Achievement.Type.INCREMENTAL, KEY_ROCKS, 100);
		Add("lumberjack", GPGSIds.achievement_lumberjack, Achievement.Type.INCREMENTAL, KEY_WOOD, 100);

		foreach (Achievement achievement in achievements)
		{
			Main.SaveGame.AddToSaves(achievement);
		}
		Main.SaveGame.AddToSaves(this);
	}

	private void Add(string id, string socialId, Achievement.Type type, string key, int target)
	{
		achievements.Add(new Achievement(id, new AchievementConfig.SocialId(socialId), type, new AchievementCondition(counts, key, target)));
	}

	#region Counts

	public void AddValue(string key, int amount)
	{
		SetValue(key, Get(running, key) + amount);
	}

	private void SetValue(string key, int value)
	{
		running[key] = value;
		if (value > Get(counts, key))
			counts[key] = value;
	}

	private void StartOver(string key)
	{
		running[key] = 0;
	}

	private static int Get(Dictionary<string, int> values, string key)
	{
		int value;
		values.TryGetValue(key, out value);
		return value;
	}

	public void Enemy_Died()
	{
		AddValue(KEY_ENEMIES_KILLED, 1);
		AddValue(KEY_LEVEL_KILLS, 1);
	}

	/// <summary>
	/// Counts the gold held after the collection.
	/// </summary>
	public void Gold_Collected(int amount, int money)
	{
		SetValue(KEY_GOLD, money);
	}

	public void Level_Start()
	{
		StartOver(KEY_LEVEL_KILLS);
		StartOver(KEY_COMBO);
	}

	public void Level_Completed()
	{
		AddValue(KEY_LEVELS_COMPLETED, 1);
	}

	/// <summary>
	/// Dying ends the running combo.
	/// </summary>
	public void Player_Died()
	{
		StartOver(KEY_COMBO);
	}

	public void Combo_Interrupted()
	{
		StartOver(KEY_COMBO);
	}

	public void Equipped_Weapon(string weaponId)
	{
		SetValue(KEY_EQUIPPED + weaponId, 1);
	}

	public void Unlocked_Skill()
	{
		AddValue(KEY_SKILLS_UNLOCKED, 1);
	}

	/// <summary>
	/// Counts by the material in the object's name, the four the destruction sounds name.
	/// </summary>
	public void Destroyed_Destructable(string name)
	{
		string material = name.ToLower();
		if (material.Contains("vase"))
			AddValue(KEY_VASES, 1);
		else if (material.Contains("barrel"))
			AddValue(KEY_BARRELS, 1);
		else if (material.Contains("rock"))
			AddValue(KEY_ROCKS, 1);
		else if (material.Contains("wood"))
			AddValue(KEY_WOOD, 1);
	}

	#endregion

	#region Play Games

	/// <summary>
	/// Signs in to Play Games, showing the sign-in when asked to (on the first start), else only
	/// silently. Once signed in, what is pending is reported.
	/// </summary>
	public void Authenticate(bool showSignIn)
	{
		PlayGamesPlatform.Instance.Authenticate(Authenticated, !showSignIn);
	}

	private void Authenticated(bool success)
	{
		Debug.Log(success ? "Signed in to Play Games." : "Not signed in to Play Games.");
		if (success)
			ReportAchievements();
	}

	/// <summary>
	/// Shows the Play Games achievements; a player not signed in is asked to sign in first.
	/// </summary>
	public void OpenAchievementsUI()
	{
		if (Social.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
		else
		{
			PlayGamesPlatform.Instance.Authenticate(success => {
				Authenticated(success);
				if (success)
					PlayGamesPlatform.Instance.ShowAchievementsUI();
			}, false);
		}
	}

	/// <summary>
	/// Reports every achievement not yet reported as achieved; each reports only what has changed
	/// and only while the player is signed in.
	/// </summary>
	public void ReportAchievements()
	{
		foreach (Achievement achievement in achievements)
		{
			if (!achievement.AchievedAndReported && !achievement.IsReporting)
				achievement.ReportAchievement();
		}
	}

	public void ResetAchievements()
	{
		foreach (Achievement achievement in achievements)
		{
			achievement.ResetAchievement();
		}
		counts.Clear();
		running.Clear();
	}

	/// <summary>
	/// Logs every achievement's state, then reports them.
	/// </summary>
	public void Test()
	{
		foreach (Achievement achievement in achievements)
		{
			Debug.Log("Achievement " + achievement.Id + " (" + achievement.SocialId + "): progress " + achievement.Progress + ", " + achievement.Percent + "%, achieved " + achievement.Achieved + ", reported " + achievement.AchievedAndReported);
		}
		ReportAchievements();
	}

	#endregion

	#region Save

	public override void WriteToXml(XmlWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(GetWritableType());
		foreach (KeyValuePair<string, int> count in counts)
		{
			xmlWriter.WriteStartAttribute(count.Key);
			xmlWriter.WriteValue(count.Value);
			xmlWriter.WriteEndAttribute();
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Running values go on from the saved counts; those of a level start over with the next level.
	/// </summary>
	public override void ReadFromXml(XmlReader xmlReader)
	{
		counts.Clear();
		if (xmlReader.MoveToFirstAttribute())
		{
			do
			{
				counts[xmlReader.Name] = int.Parse(xmlReader.Value);
			}
			while (xmlReader.MoveToNextAttribute());
			xmlReader.MoveToElement();
		}
		running = new Dictionary<string, int>(counts);
		xmlReader.ReadStartElement(GetWritableType());
	}

	#endregion

	/// <summary>
	/// Marks the Play Games button while an achievement is achieved but not yet reported, which
	/// needs the player signed in. Looking at the button changes nothing.
	/// </summary>
	public class AchievementsViewable : IViewable
	{
		public bool Viewed
		{
			get
			{
				foreach (Achievement achievement in Main.AchievementManager.achievements)
				{
					if (achievement.Achieved && !achievement.AchievedAndReported)
						return false;
				}
				return true;
			}
		}

		public void View()
		{
		}
	}
}
