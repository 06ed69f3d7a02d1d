/*
 * Holds the game's tuning tables and lookups in one static class. Most members are constants or
 * static arrays of small structs (gold icons, attributes, weapons, skills, sets, per-level scores
 * and requirements), several of them indexed in parallel. The rest are getters that read localized
 * text through Main.XPath or build input names from Options.ControlType on every call. A few
 * helpers turn a level index into its act, its position in the act and its localized names.
 */
using UnityEngine;
using System;
using System.Xml.XPath;

/// <summary>
/// Central place to adjust general properties
/// </summary>
public static class Props
{
	/// <summary>
	/// value is the smallest gold amount that shows this icon; GOLD_ICON_BY_AMOUNT depends on that
	/// reading.
	/// </summary>
	public struct GoldItem
	{
		public string icon;
		public int value;
		
		public GoldItem(int value, string icon)
		{
			this.value = value;
			this.icon = icon;
		}
	}
	
	// SETTINGS
	public const bool ALLOW_EASY_DEV_CHEATS = false;
	public const bool LIVE_DEMO = false;
	
	public const float SAVEGAME_VERSION = 2.9f;
	public const bool SAVEGAME_ENCRYPTION = false;
	
	/// <summary>
	/// LANGUAGES and LANGUAGES_DESCR are matched by index, so an entry added to one needs an entry
	/// at the same place in the other.
	/// </summary>
	public static string[] LANGUAGES = new string[] { "en", "de", "es", "fr", "it", "pt", "ru", "pl", "tr", "chs" };		// "cn" is the Android language
	public static string[] LANGUAGES_DESCR = new string[] { "English", "Deutsch", "Español", "Français", "Italiano", "Português", "Russian", "Polski", "Türkçe", "Chinese (CN)" };
	public static string DEFAULT_LANG {
		get
		{
			// Each case returns a code found in LANGUAGES. The three Chinese system languages
			// share "chs", and any unlisted language falls back to "en".
			switch(Application.systemLanguage)
			{
				case SystemLanguage.English: return "en";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.French: return "fr";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.Polish: return "pl";
				case SystemLanguage.Turkish: return "tr";
				case SystemLanguage.ChineseSimplified: 
				case SystemLanguage.Chinese: 
				case SystemLanguage.ChineseTraditional: return "chs";
			}
			return "en";
		}
	}
	public static string LANG_ATLAS_SUFFIX {
		get {
				string suffix = String.Empty;
				// Only "chs" gets a suffix; every other language gets none.
				if (Options.Language == "chs")
					suffix = "_chs";
				return suffix;
			} 
	}
	
	/// <summary>
	/// Each label getter resets the shared Main.XPath before its lookup, because other members such
	/// as LEVEL_GetLevelName move it with GoToNext.
	/// </summary>
	public static string LABEL_Locked
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/locked");
		}
	}
	
	public static string LABEL_NotAvailable
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/notAvailable");
		}
	}
	
	public static string LABEL_NotYetDiscovered
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/notYetDiscovered");
		}
	}
	
	public static string LABEL_UnlocksAtLevel
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/availableAt");
		}
	}
	
	public static string LABEL_Requires
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/requires");
		}
	}
	
	public static string LABEL_Back
	{
		get {
			Main.XPath.Reset();
			return Main.XPath.GetLang("labels/BackButton");
		}
	}
	
	/// <summary>
	/// Channels run from 0 to 1, and the three-argument Color constructor sets alpha to 1.
	/// </summary>
	public static readonly Color COLOR_GOLDPRICE = new Color(0.9607843f, 0.8117647f, 0.3529412f);
	public static readonly Color COLOR_SKILLPOINTS = new Color(1, 0, 0);
	public static readonly Color COLOR_RED = new Color(1, 0, 0);
	public static readonly Color COLOR_BUTTON_UPGRADE = new Color(1, 0.28627452f, 0.28627452f);
	public static readonly Color COLOR_BUTTON_BUY = new Color(0.3529412f, 0.654902f, 0.1764706f);
	public static readonly Color COLOR_BASIC = new Color(0.7f, 0.7f, 0.7f);
	public static readonly Color COLOR_NEXT_STAT = new Color(0.4f, 0.4f, 0.4f);

	public static readonly Color COLOR_COPPER = new Color(0.8666667f, 0.5568628f, 0.35686275f);
	public static readonly Color COLOR_SILVER = new Color(0.88235295f, 1, 1);
	public static readonly Color COLOR_GOLD = new Color(0.92156863f, 0.87058824f, 0.57254905f);
	
	// EMBLEM COLORS

	public static readonly Color COLOR_EMBLEM_FIRE = new Color(1, 0.40392157f, 0);
	public static readonly Color COLOR_EMBLEM_ICE = new Color(0, 0.8235294f, 1);
	public static readonly Color COLOR_EMBLEM_VAMPIRE = new Color(0.34509805f, 0.8352941f, 0.29803923f);
	

	// GOLD SETTINGS
	
	public static float GOLD_AVERAGE = 50f;
	public static int GOLD_MINPRECIOUS = 500;
	public static float GOLD_MAXPRECIOUS = 1000.0f;
  /// <summary>
  /// Entries must stay in ascending value order, because GOLD_ICON_BY_AMOUNT scans from the end and
  /// takes the first threshold the amount reaches.
  /// </summary>
  public static GoldItem[] GOLD_ITEMS = new GoldItem[] { new GoldItem(0, "gold_some"), new GoldItem(40, "gold_pile"), new GoldItem(70, "gold_many"), new GoldItem(500, "gold_necklace"), new GoldItem(600, "gold_jewelnecklace"), new GoldItem(700, "gold_saphirring"), new GoldItem(800, "gold_rubinring"), new GoldItem(1000, "gold_diamont") };
	
	// SHOP SETTINGS
	
	public static int SHOP_PRICE_FORGEPOINTS = 300;
	public static int SHOP_PRICE_SKILLPOINTS = 500;
	public static int SHOP_PRICE_KEY = 1000;
	public static int SHOP_PRICE_HEALTHPOTION = 200;

	public static int SHOP_PRICE_DAMAGEBOOST = 100;
	public static int SHOP_PRICE_LIFEBOOST = 100;
	public static float SHOP_DAMAGEBOOST = 0.15f;
	public static float SHOP_LIFEBOOST = 0.15f;

	public static int SKILL_POINTS_PER_LEVEL = 2;
	
	// ATTRIBUTE SETTINGS
	
	public static float ATTRIBUTES_MAX_DAMAGE = 20f;
	public static float ATTRIBUTES_MAX_HEALTH = 350f;
	public static float ATTRIBUTES_MAX_CRIT = 0.2f;
	public static float ATTRIBUTES_MAX_ITEM_CHANCE = 1f;
	public static float ATTRIBUTES_MAX_GOLD_DROP_CHANCE = 0.5f;
	public static float ATTRIBUTES_MAX_SPEED = 0.4f;

	public struct CharacterAttributesProps
	{
		public string id;
		public int baseValue;
		public int maxValue;
		
		/// <summary>
		/// Every entry in CHARACTER_ATTRIBUTES_PROPS uses these defaults, so each one has baseValue
		/// 5 and maxValue 40.
		/// </summary>
		public CharacterAttributesProps(string id, int baseValue = 5, int maxValue = 40)
		{
			this.id = id;
			this.baseValue = baseValue;
			this.maxValue = maxValue;
		}
	}

	public struct WeaponAttrProps
	{
		public string attribute_name;
		public int attribute_value;

		public WeaponAttrProps(string name, int value)
		{
			attribute_name = name;
			attribute_value = value;
		}

	}

	public struct WeaponProps
	{
		public string id;
		public int price;
		public int[] damage;
		public int[] upgradeprice;
		public string model;
		public int requiredLevel;
		public WeaponAttrProps[] attribute_props; 

		/// <summary>
		/// attr_props is params, so a weapon lists zero or more stat modifiers. Values may be
		/// negative, as for bloodmace with damage +10 and speed -5.
		/// </summary>
		public WeaponProps(string id, int price, int[] damage, int[] upgradeprice, string model, int requiredLevel, params WeaponAttrProps[] attr_props)
		{
			this.id = id;
			this.price = price;
			this.damage = damage;
			this.upgradeprice = upgradeprice;
			this.model = model;
			this.requiredLevel = requiredLevel;
			this.attribute_props = attr_props;
		}

	}
	/// <summary>
	/// These four ids are the same names the weapon modifiers use: damage, health, speed and greed.
	/// </summary>
	public static CharacterAttributesProps[] CHARACTER_ATTRIBUTES_PROPS = new CharacterAttributesProps[]
	{
		new CharacterAttributesProps("damage"), new CharacterAttributesProps("health"), 
		new CharacterAttributesProps("speed"), new CharacterAttributesProps("greed"),
	};
	
	/// <summary>
	/// Each upgradable weapon has four damage values and three upgrade prices, one fewer.
	/// goldencepter has a single damage value and no upgrade prices.
	/// </summary>
	public static WeaponProps[] WEAPON_PROPS = new WeaponProps[]
	{
		new WeaponProps("hammer", 0, new int[]{3, 4, 5, 6}, new int[]{200, 300, 400}, "grimbard", 0),
		new WeaponProps("heavymace", 2000, new int[]{5, 6, 7, 8}, new int[]{300, 400, 500}, "heavymace", 3, new WeaponAttrProps("health", 5)),
		new WeaponProps("bloodhammer", 2000, new int[]{5, 6, 7, 8}, new int[]{400, 500, 600}, "bloodhammer", 3, new WeaponAttrProps("speed", 5)),
		new WeaponProps("bloodmace", 4000, new int[]{9, 11, 12, 13}, new int[]{500, 600, 700}, "bloodmace", 9, new WeaponAttrProps("damage", 10), new WeaponAttrProps("speed", -5)),
		new WeaponProps("bloodaxe", 4000, new int[]{9, 11, 12, 13}, new int[]{600, 700, 800}, "bloodaxe", 9, new WeaponAttrProps("damage", 10), new WeaponAttrProps("health", -5)),
		new WeaponProps("goldenhammer", 6000, new int[]{14, 15, 16, 17}, new int[]{700, 800, 900}, "goldenhammer", 18, new WeaponAttrProps("speed", 15), new WeaponAttrProps("health", -10)),
		new WeaponProps("heavyhammer", 7000, new int[]{15, 16, 17, 18}, new int[]{700, 800, 900}, "heavyhammer", 18, new WeaponAttrProps("health", 15), new WeaponAttrProps("speed", -10)),
		new WeaponProps("goldenaxe", 8000, new int[]{15, 16, 17, 18}, new int[]{900, 1000, 1200}, "goldenaxe", 24, new WeaponAttrProps("greed", 20)),
		new WeaponProps("goldencepter", 10000, new int[]{10}, new int[] {}, "cepter", 30),
	};
	
	public struct SkillReq
	{
		public string id;
		public int minRank;
		
		public SkillReq(string id, int rank)
		{
			this.id = id;
			minRank = rank;
		}
	}
	
	public struct SkillEffectProps
	{
		public string id;
		public int[] price;
		public bool discovered;
		public bool unlocked;
		public SkillReq[] reqSkills;
		public bool matchAll;
		// Upgrade Handling
		public int maxUpgradeLevel;		// max skill rank
		public int[] ranks;
		// Manacost Handling
		public float manaCost;
		public bool doesCostManaOverTime;
		
		/// <summary>
		/// The constructor always sets maxUpgradeLevel to 3 and ranks to {1, 2, 3}, whatever the
		/// arguments; unlocked and discovered default to false.
		/// </summary>
		public SkillEffectProps(string id, bool doesCostManaOverTime, float manaCost, int[] price, SkillReq[] reqSkills, bool matchAll = false, bool unlocked = false, bool discovered = false)
		{
			this.id = id;
			this.doesCostManaOverTime = doesCostManaOverTime;
			this.manaCost = manaCost;
			this.price = price;
			this.discovered = discovered;
			this.unlocked = unlocked;
			this.reqSkills = reqSkills;
			this.matchAll = matchAll;
			this.maxUpgradeLevel = 3;
			this.ranks = new int[] {1, 2, 3};
		}
	}
	
	public const bool SKILLS_USE_MANA_FOR_LIFETIME = false;
	
	/// <summary>
	/// The positional arguments after reqSkills are matchAll, then unlocked. fire_effect passes
	/// false, true, so it is the only entry created unlocked. The ultimates and the ice and vampire
	/// strikes pass true for matchAll only.
	/// </summary>
	public static SkillEffectProps[] SKILL_PROPS = new SkillEffectProps[]
	{
		new SkillEffectProps("fire_effect", false, 1f, new int[]{0, 500, 1000}, new SkillReq[]{}, false, true),
		new SkillEffectProps("fire_strike", false, 0.5f, new int[]{1000, 500, 750}, new SkillReq[]{}),
		new SkillEffectProps("fire_ultimate", false, 1f, new int[]{3000, 1000, 2000}, new SkillReq[]{new SkillReq("fire_effect", 3)}, true),
		new SkillEffectProps("ice_effect", false, 1f, new int[]{500, 300, 500}, new SkillReq[]{}),
		new SkillEffectProps("ice_strike", false, 0.5f, new int[]{1000, 500, 750}, new SkillReq[]{new SkillReq("ice_effect", 2)}, true),
		new SkillEffectProps("ice_ultimate", false, 1f, new int[]{3000, 1000, 2000}, new SkillReq[]{new SkillReq("ice_effect", 3)}, true),
		new SkillEffectProps("vampire_effect", false, 1f, new int[]{500, 300, 500}, new SkillReq[]{}),
		new SkillEffectProps("vampire_strike", false, 1f, new int[]{1000, 500, 750}, new SkillReq[]{new SkillReq("vampire_effect", 2)}, true),
		new SkillEffectProps("vampire_ultimate", false, 0.5f, new int[]{3000, 1000, 2000}, new SkillReq[]{new SkillReq("vampire_effect", 3)}, true),
	};
	
	/// <summary>
	/// Rank numbers 1 to 3 index their numeral directly, so SKILL_RANKS[2] is "II".
	/// </summary>
	public static string[] SKILL_RANKS = new string[]{"","I", "II", "III"};
	
	public static float SKILL_BASE_DURATION = 20f;
	
	// Fire
	public static float SPELL_MAX_MANA_SAVINGS_THROUGH_UPGRADE = 0.5f;
	public static float SPELL_BUFF_DURATION = 20.0f;
	public static float SPELL_BUFF_DURATION_THROUGH_UPGRADES = 0.4f;
	public static float SPELL_GENERIC_COOLDOWN = 1.5f;
	public static float SKILL_FIRE_WALL_DAMAGE = 100.0f;
	public static float SKILL_FIRE_WALL_LIFETIME = 1.5f;
	public static float SKILL_FIRE_WALL_FIRE_LIFETIME = 3.0f;
	public static float SKILL_FIRE_INFERNO_DAMAGE = 300.0f;
	// Ice
	public static float SKILL_ICE_STRIKE_RANGE = 4.0f;
	public static float SKILL_ICE_FREEZETIME = 4.0f;
	// Vampire
	public static float SKILL_VENOM_BITE_INFECT_TIME = 6f;
	public static float SKILL_VENOM_BITE_SLOWNESS = 0.3f;
	public static float SKILL_VAMPIRE_LIFEDRAIN = 0.3f;
	public static float SKILL_VAMPIRE_INFECT_TIME = 6f;
	public static float SKILL_VAMPIRE_EXECUTIONRANGE = 16f;
	public static float SKILL_VAMPIRE_BREATH_COUNT = 1f;
	
	public struct SetItemProps
	{
		public bool upgradable;
		public string geartype;
		public string upgrade;
		public float[] values;
		public int[] prices;
		
		/// <summary>
		/// This constructor marks the item upgradable; in the tables, values has four entries and
		/// prices has three.
		/// </summary>
		public SetItemProps(string geartype, string upgradeType, float[] values, int[] prices)
		{
			upgradable = true;
			this.geartype = geartype;
			this.upgrade = upgradeType;
			this.values = values;
			this.prices = prices;
		}
		
		/// <summary>
		/// Builds a non-upgradable placeholder slot with weapon and damage as its types and
		/// all-zero values and prices.
		/// </summary>
		public SetItemProps(bool upgradable = false)
		{
			this.upgradable = false;
			this.geartype = "weapon";
			this.upgrade = "damage";
			this.values = new float[]{0, 0, 0, 0};
			this.prices = new int[]{0, 0, 0, 0};
		}
	}
	
	public struct SetCollectionProps
	{
		public string id;
		public SetItemProps[] itemProps;
		public int minLevel;
		public int minSkills;
		public bool gameComplete;
		
		public SetCollectionProps(string id, SetItemProps[] items, int level, int skills, bool completed)
		{
			this.id = id;
			itemProps = items;
			this.minLevel = level;
			this.minSkills = skills;
			this.gameComplete = completed;
		}
	}
	
	/// <summary>
	/// Only grimbard lists set items: five slots, of which the third and fourth are placeholders.
	/// The other sets carry just their id and their level and skill numbers.
	/// </summary>
	public static SetCollectionProps[] SET_COLLECTION_PROPS = new SetCollectionProps[]
	{
		new SetCollectionProps("grimbard", 
			new SetItemProps[]
			{
				new SetItemProps("weapon", "damage", new float[]{5, 10, 15, 20}, new int[]{100, 200, 300}),
				new SetItemProps("armor", "armor", new float[]{10, 20, 30, 40}, new int[]{100, 200, 300}),
				new SetItemProps(false),
				new SetItemProps(false),
				new SetItemProps("boots", "speed", new float[]{0, 0.05f, 0.1f, 0.15f}, new int[]{100, 200, 300})
			}, 0, 0, false),

		new SetCollectionProps("desert", new SetItemProps[]{}, 0, 0, false),
		new SetCollectionProps("templer", new SetItemProps[]{}, 4 + 1, 0, false),
		new SetCollectionProps("knight", new SetItemProps[]{}, 7 + 1, 0, false),
		new SetCollectionProps("barbarian", new SetItemProps[]{}, 10 + 1, 0, false),
	};
	
	/// <summary>
	/// Uses the same struct and the same ids in the same order as SET_COLLECTION_PROPS, but with
	/// different numbers, such as desert with level 6 and skills 2.
	/// </summary>
	public static SetCollectionProps[] SET_REQUIREMENTS = new SetCollectionProps[]
	{
		new SetCollectionProps("grimbard", new SetItemProps[]{}, 0, 0, false),
		new SetCollectionProps("desert", new SetItemProps[]{}, 6, 2, false),
		new SetCollectionProps("templer", new SetItemProps[]{}, 12, 0, false),
		new SetCollectionProps("knight", new SetItemProps[]{}, 18, 0, false),
		new SetCollectionProps("barbarian", new SetItemProps[]{}, 24, 0, false),
	};
	
	public static string[] TRASH_ICONS = new string[]{
		"pumpkin", "bones", "leather"
	};
	
	public static string[] PassPhrase = new string[]{
		"PASSPHRASE_1", 
		"PASSPHRASE_2",
		"PASSPHRASE_3",
	};
	
	
	/// <summary>
	/// These level indexes are used with the arrays below. LEVEL_GetActByLevel groups 2–4, 5–7,
	/// 8–10 and 11–13 into acts 0 to 3, so each boss constant is the last level of its act.
	/// </summary>
	public const int LEVEL_LEGENDFROMCHEST = -1;
	public const int LEVEL_TUTORIAL = 0;
	public const int LEVEL_LEGEND = 1;
	public const int LEVEL_ACT1_LEVEL1 = 2;
	public const int LEVEL_ACT1_BOSS = 4;
	public const int LEVEL_ACT2_BOSS = 7;
	public const int LEVEL_ACT3_BOSS = 10;
	public const int LEVEL_ACT4_ICYABYSS = 11;
	public const int LEVEL_ACT4_BOSS = 13;

	/// <summary>
	/// Level ids by place: the prologue's two levels and the first level of each act.
	/// </summary>
	public enum LV { Blob_Dungeon = 0, Desert_Outskirts = 1, Desert_StartOfPath = 2, Forest_Entrance = 5, Stronghold_CaveEntrance = 8, Ice_Entrance = 11 }
	
	/// <summary>
	/// SCORE_TIME falls from bronze to gold, while the other three thresholds rise.
	/// </summary>
	public static int[] SCORE_ENEMIES = new int[] { 50, 70, 90 };	 	// [bronze, silver, gold]
	public static int[] SCORE_HITCHAIN = new int[] { 10, 20, 30 };	 	// [bronze, silver, gold]
	public static int[] SCORE_TIME = new int[] { 6, 5, 4 };			 	// [bronze, silver, gold]		percentage of maxtime needed 
	public static int[] SCORE_RUNES = new int[] { 3, 7, 9 };			 	// [bronze, silver, gold]

	/// <summary>
	/// Each array has 14 entries, one per level index 0 to 13. LEVELRUNES_NEEDED is nonzero only at
	/// index 1 and at the boss indexes 4, 7, 10 and 13, where it rises through 1, 6, 12, 22 and 35.
	/// </summary>
	public static int[] LEVELWINS = new int[] { 1, 0, 3, 3, 1, 3, 3, 1, 3, 3, 1, 3, 3, 1 };
	public static int[] LEVELPROGRESS_NEEDED = new int[] { 0, 0, 1, 4, 7, 7, 10, 13, 13, 16, 19, 19, 22, 25 };
	public static int[] LEVELRUNES_NEEDED = new int[] { 0, 1, 0, 0, 6, 0, 0, 12, 0, 0, 22, 0, 0, 35 };
	public static int LEVELRUNES_MAX {
		get {
			return 36;
		}
	}
	
	public const float PLAYER_DAMAGE  = 50f;
	public const float PLAYER_HEALTH = 500f;
	
	/// <summary>
	/// Acts span three levels each, starting at index 2. Level 6 is below 8 but not below 5, so it
	/// returns act 1. Indexes below 2 and from 14 up return -1.
	/// </summary>
	public static int LEVEL_GetActByLevel(int levelNum)
	{
		if(levelNum < 2)
			return -1;
		if(levelNum < 5)
			return 0;
		if(levelNum < 8)
			return 1;
		if(levelNum < 11)
			return 2;
		if(levelNum < 14)
			return 3;
		
		return -1;
	}
	
	/// <summary>
	/// For example, level 6 in act 1 gives 6 - 3 - 2 = 1, the second level of that act; act -1
	/// returns the index unchanged.
	/// </summary>
	public static int LEVEL_GetLevelPosInAct(int actNum, int levelNum)
	{
		if(actNum == -1)
			return levelNum;
		return levelNum - actNum * 3 - 2;
	}
	
	public static string LEVEL_GetLevelName(int levelNum)
	{
		Main.XPath.Reset();
		// Act nodes are numbered from 1, so act -1 from LEVEL_GetActByLevel maps to the node
		// "Act0".
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act" + (LEVEL_GetActByLevel(levelNum) + 1)});
		
		XPathNodeIterator it = Main.XPath.Nav.Select("level");
		int pos = LEVEL_GetLevelPosInAct(LEVEL_GetActByLevel(levelNum), levelNum);
		// The loop runs pos + 1 times because the first MoveNext lands on the first level node.
		// For level 6, pos 1 gives two calls and the second level node.
		for(int i=-1; i < pos; i++)
		{
			it.MoveNext();
		}
		return new XpathHelper(it.Current).GetLang("name");
	}
	
	public static string LEVEL_GetActName(int levelNum)
	{
		Main.XPath.Reset();
		// Uses the same act-to-node mapping as LEVEL_GetLevelName and reads the act node's name
		// child.
		return Main.XPath.GetLang("leveldescriptions/Act" + (LEVEL_GetActByLevel(levelNum) + 1) + "/name");
	}
	
	public static string GOLD_ICON_BY_AMOUNT(int amount)
	{
		// For example, 650 skips 1000, 800 and 700 and stops at 600, returning
		// "gold_jewelnecklace". Since the first threshold is 0, only a negative amount reaches the
		// fallback, which returns that same first icon.
		for(int i = GOLD_ITEMS.Length - 1; i >= 0; i--)
		{
			if(amount >= GOLD_ITEMS[i].value)
				return GOLD_ITEMS[i].icon;
		}
		return GOLD_ITEMS[0].icon;
	}
	
	// COMBO INPUTS
	
	public static string[] COMBO_ATTACK {
		// Each combo getter builds a new array on every access from the current
		// Options.ControlType, listing input names in press order; for example, COMBO_UPPERCUT is
		// attack, then dash.
		get {
			return new string[]{"attack_" + Options.ControlType};
		}
	}
	
	public static string[] COMBO_DASH {
		get {
			return new string[]{"dash_" + Options.ControlType};
		}
	}
	
	public static string[] COMBO_HEAVYATTACK {
		get {
			return new string[]{"attack_" + Options.ControlType};
		}
	}
	
	public static string[] COMBO_JUMPATTACK {
		get {
			return new string[]{"dash_" + Options.ControlType, "dash_" + Options.ControlType};
		}
	}

	public static string[] COMBO_UPPERCUT {
		get {
			return new string[]{"attack_" + Options.ControlType, "dash_" + Options.ControlType};
		}
	}
	
	public static string[] COMBO_CIRCLEATTACK {
		get {
			return new string[]{"attack_" + Options.ControlType, "attack_" + Options.ControlType, "dash_" + Options.ControlType};
		}
	}
	

	
	/// <summary>
	/// The ultimate input follows the same naming as attack and dash, with the control type
	/// appended.
	/// </summary>
	public static string[] COMBO_SKILL {
		get {
			return new string[]{"ultimate_" + Options.ControlType};
		}
	}
	
}
