/// <summary>
/// Declares the integer-backed enumerations the game shares: buffs, doodad categories, drops, tags,
/// input schemes, item types, levels, map block and cell kinds, properties, sensor events, skills
/// and sound clips, plus a namespace of tween direction, disable, enable and trigger options. Most
/// members carry explicit values, so a cast to int or a stored number gives those values, not
/// declaration positions. Several enums leave gaps or break declaration order, which matters
/// wherever these numbers are saved or compared. A default-initialized value is 0, which names a
/// member in every enum here except BuffType.
/// </summary>
public enum BuffType {
	/// <summary>
	/// Values step by ten within a group: the first five buffs sit below 100, and each later group
	/// shares a hundreds digit (110–130, 210–230, 310–330).
	/// </summary>
	Speed = 10,

	AttackSpeed = 20,

	CurHealth = 30,

	Damage = 40,

	DamageReduction = 50,

	FireWeapon = 110,

	FireDot = 120,

	FireWall = 130,

	IceWeapon1 = 210,

	IceWeapon2 = 220,

	Frost = 230,

	VampireWeapon = 310,

	/// <summary>
	/// VampireWeapon2 takes 311, one past VampireWeapon, instead of the ten-step used elsewhere.
	/// </summary>
	VampireWeapon2 = 311,

	Vampire = 320,

	VampireDeath = 330,
}

public enum DoodadCategory {
	/// <summary>
	/// Values run without gaps from 0 to 49, so there are 50 members and Iceworld_Vase is the
	/// highest at 49.
	/// </summary>
	Desert_Tree = 0,

	Desert_Foliage = 1,

	Desert_Pillar = 2,

	Desert_InnerRocks = 3,

	Desert_Rock = 4,

	Desert_CityRuins = 5,

	Desert_CityGarden = 6,

	Desert_Barrel = 7,

	Vase = 8,

	Tree = 9,

	Foliage = 10,

	Rock = 11,

	Spikes = 12,

	Pipe = 13,

	Rubbish = 14,

	Spawner = 15,

	Stones = 16,

	Trap = 17,

	Isle = 18,

	Shared_Campfire = 19,

	Forest_Trees = 20,

	Forest_InnerTrees = 21,

	Forest_LargePlant = 22,

	Forest_DestrRock = 23,

	Forest_Trunk = 24,

	Forest_TrollHut = 25,

	Forest_StoneBlocks = 26,

	Forest_StoneLamps = 27,

	Forest_Relics = 28,

	Stronghold_SmokePipes = 29,

	Stronghold_StonePillarSet = 30,

	Stronghold_StonePillar = 31,

	Stronghold_Rock = 32,

	Stronghold_Spikes = 33,

	Stronghold_PillarSet = 34,

	Stronghold_Boilers = 35,

	Stronghold_Firepits = 36,

	StrongholdPipes = 37,

	Stronghold_Barrel = 38,

	Iceworld_StonePillarSet = 39,

	Iceworld_InnerRocks = 40,

	Iceworld_OuterRocks = 41,

	Iceworld_Stones = 42,

	Iceworld_Needles = 43,

	Iceworld_SmallRocks = 44,

	Iceworld_Foliage = 45,

	Iceworld_Buildings = 46,

	Iceworld_Fences = 47,

	Iceworld_Graves = 48,

	Iceworld_Vase = 49
}

public enum DropType {
	/// <summary>
	/// Gold and Runes are 0 and 1 here but swapped in ItemType (Runes 0, Gold 1), so converting
	/// between the two enums by number mixes them up.
	/// </summary>
	Gold = 0,

	Runes = 1,

	Health = 2,

	Mana = 3,

	Other = 4,

	Nothing = 5,
}

public enum GameTag {
	All = 0,

	Destructible = 1,

	Enemy = 2,

	Boss = 3,
}

public enum InputScheme {
	None = 0,

	Touch = 1,

	Gamepad = 2,

	MouseAndKeyboard = 3,
}

public enum ItemType {
	Runes = 0,

	Gold = 1,

	MapFragment = 2,

	Stats = 3
}

public enum Level {
	/// <summary>
	/// Value 1 is unused: DustyPaths follows at 2 and Arena jumps to 100, so level numbers can't
	/// serve as a dense index.
	/// </summary>
	DesertTutorial = 0,

	DustyPaths = 2,
	
	DesertCastle = 3,

	LibraryOfStones = 4,

	ForestOfThorns = 5,
	
	TempleInTheWoods = 6,

	TheMagicFountain = 7,

	TheCaves = 8,

	ForgottenStronghold = 9,

	SecretInTheDeep = 10,

	IcyAbyss = 11,

	FrozenFortress = 12,

	TheLich = 13,

	Arena = 100,
}

public enum MapBlockJustify {
	Middle = 0,

	Left = 1,

	Right = 2,
}

public enum MapBlockMaterial {
	Natural = 0,

	Manmade = 1,

	/// <summary>
	/// Both is its own value, not a bitwise union: Natural | Manmade is 0 | 1 = 1, which is
	/// Manmade.
	/// </summary>
	Both = 2,
	
	None = 3,
}

public enum MapBlockPositionType {
	Unknown = 0,

	Start = 1,

	End = 2,

	MainPath = 3,

	SidePath = 4,
}

public enum MapCellType {
	/// <summary>
	/// Empty is 0, so a newly allocated MapCellType array starts with every cell Empty.
	/// </summary>
	Empty = 0,

	Reserved = 1,

	Border = 2,

	BorderHidden = 3,

	BorderVisible = 4,

	Wall = 5,

	Deep = 6,

	Chasm = 7,
}

public enum PropertyType {
	HammerModel = 0,

	Damage = 1,

	CritChance = 2,

	GoldDropFactor = 3,

	Health = 4,

	OrbHealthFactor = 5,

	ShrineDurationFactor = 6,

	DamageReflectFactor = 7,

	DodgeChance = 8,

	SpeedFactor = 9,
}

public enum SensorEvent {
	ActorDetected = 0,

	ActorLeft = 1,
}

public enum SkillType {
	RoundHit = 0,

	DashJump = 1,
}

public enum SoundEffectClip {
	/// <summary>
	/// UNDEFINED is the zero default and differs from NONE (1), so an unset value can be told apart
	/// from an explicit choice of no clip.
	/// </summary>
	UNDEFINED = 0,

	NONE = 1,

	/// <summary>
	/// Numbers are grouped by range: destruction 10–26, player 100–162, enemies and bosses 200–331
	/// with bandit weapon sounds at 2200–2219, buttons, gates and pickups 400–571, ambience in the
	/// 700s, music in the 800s and interface from 1000.
	/// </summary>
	DESTR_VASE_1 = 10,

	DESTR_VASE_2 = 11,

	DESTR_WOOD_1 = 15,

	DESTR_WOOD_2 = 16,

	DESTR_ROCK_1 = 20,

	DESTR_ROCK_2 = 21,

	DESTR_BARREL_1 = 25,

	DESTR_BARREL_2 = 26,

	STEP_LEFT = 100,

	STEP_RIGHT = 101,

	PLAYER_IMPACT_PUNCH1 = 110,

	PLAYER_IMPACT_PUNCH2 = 111,

	PLAYER_IMPACT_PUNCH3 = 112,

	PLAYER_IMPACT_PUNCH4 = 113,

	PLAYER_IMPACT_GROUNDHIT = 115,

	WOOSH1 = 120,

	WOOSH2 = 121,

	WOOSH3 = 122,

	PLAYER_BASIC1 = 130,

	PLAYER_BASIC2 = 131,

	PLAYER_BASIC3 = 132,

	PLAYER_GROUNDSMASH = 140,

	PLAYER_UPPERCUT = 142,

	PLAYER_CIRCLEATTACK = 144,

	PLAYER_JUMPATTACK = 146,

	PLAYER_HIT1 = 150,

	PLAYER_HIT2 = 151,

	PLAYER_HIT3 = 152,

	PLAYER_HIT4 = 153,

	PLAYER_HITCRIT1 = 155,

	PLAYER_HITCRIT2 = 156,

	PLAYER_DEATH1 = 157,

	PLAYER_DEATH2 = 158,

	PLAYER_RECOVERING = 160,

	PLAYER_RAGE = 161,

	PLAYER_LEVELUP = 162,

	E_TROLL1 = 200,

	E_TROLL2 = 201,

	E_TROLL3 = 202,

	E_WARTROLL1 = 205,

	E_WARTROLL2 = 206,

	E_WARTROLL3 = 207,

	E_TROLLMAGE1 = 210,

	E_TROLLMAGE2 = 211,

	E_BANDITS1 = 220,

	E_BANDITS2 = 221,

	E_BANDITS3 = 222,

	E_BANDITS4 = 223,

	E_BANDITS5 = 224,

	/// <summary>
	/// These jump to 2200, and later members drop back to 230, so declaration order does not follow
	/// numeric order here.
	/// </summary>
	E_BANDITS_AXE1 = 2200,

	E_BANDITS_AXE2 = 2201,

	E_BANDITS_AXE3 = 2202,

	E_BANDITS_AXE4 = 2203,

	E_BANDITS_SWORD1 = 2204,

	E_BANDITS_SWORD2 = 2205,

	E_BANDITS_SWORD3 = 2206,

	E_BANDITS_SWORD4 = 2207,

	E_BANDITS_SPEAR1 = 2208,

	E_BANDITS_SPEAR2 = 2209,

	E_BANDITS_SPEAR3 = 2210,

	E_BANDITS_SPEAR4 = 2211,

	E_BANDITS_HIT1 = 2212,

	E_BANDITS_HIT2 = 2213,

	E_BANDITS_HIT3 = 2214,

	E_BANDITS_HIT4 = 2215,

	E_BANDITS_DEATH1 = 2216,

	E_BANDITS_DEATH2 = 2217,

	E_BANDITS_DEATH3 = 2218,

	E_BANDITS_DEATH4 = 2219,

	E_SNAKE1 = 230,

	E_SNAKE2 = 231,

	E_SNAKE3 = 232,

	E_SNAKE4 = 233,

	E_SNAKE5 = 234,

	E_GHOULHIT1 = 240,

	E_GHOULHIT2 = 241,

	E_GHOULATTACK = 242,

	E_GHOULDEATH = 243,

	E_SKELETONHIT = 250,

	E_SKELETONATTACK1 = 251,

	E_SKELETONATTACK2 = 252,

	E_SKELETONATTACK3 = 253,

	E_SKELETONDEATH = 254,

	E_MINION_HELLO = 260,

	E_MINION_ATTACK1 = 261,

	E_MINION_ATTACK2 = 262,

	E_MINION_HIT1 = 263,

	E_MINION_DEATH1 = 265,

	E_MINION_RIFLE_ATTACK = 267,

	E_SHAMANBOSS_HELLO = 300,

	E_SHAMANBOSS_ATTACK1 = 301,

	E_SHAMANBOSS_PROJECTILE = 302,

	E_SHAMANBOSS_HIT = 303,

	E_SHAMANBOSS_SUMMONING = 304,

	E_SHAMANBOSS_DEATH = 305,

	E_SATYRBOSS_HELLO = 310,

	E_SATYRBOSS_ATTACK1 = 311,

	E_SATYRBOSS_ATTACK2 = 312,

	E_SATYRBOSS_ATTACK3 = 313,

	E_SATYRBOSS_HIT1 = 314,

	E_SATYRBOSS_HIT2 = 315,

	E_SATYRBOSS_HIT3 = 316,

	E_SATYRBOSS_SUMMONING = 317,

	E_SATYRBOSS_DEATH = 318,

	E_THORN_SPAWN1 = 319,

	E_THORN_SPAWN2 = 320,

	E_THORN_SPAWN3 = 321,

	E_THORN_DEATH1 = 322,

	E_THORN_DEATH2 = 323,

	E_THORN_HIT1 = 324,

	E_THORN_HIT2 = 325,

	E_THORN_HIT3 = 326,

	E_THORN_FOUNTAIN = 327,

	E_SATYRBOSS_FOOTSTEP1 = 328,

	E_SATYRBOSS_FOOTSTEP2 = 329,

	E_SATYRBOSS_FOOTSTEP3 = 330,

	E_SATYRBOSS_FOOTSTEP4 = 331,

	BUTTON_ENABLED = 400,

	BUTTON_HIT = 401,

	BUTTON_SWITCH = 402,

	GATE_DOOR_OPEN = 410,

	GATE_DOOR_CLOSE = 411,

	GATE_CLOSEGATE_OPEN = 412,

	GATE_CLOSEGATE_CLOSE = 413,

	GATE_DESERTGATE_OPEN = 420,

	GATE_DESERTGATE_CLOSE = 421,

	GATE_FOREST_OPEN = 422,

	GATE_FOREST_CLOSE = 423,

	GATE_STRONGHOLD_OPEN = 424,

	GATE_STRONGHOLD_CLOSE = 425,

	GATE_DARKGATE_OPEN = 426,

	GATE_DARKGATE_CLOSE = 427,

	SFX_CHESTOPEN = 450,

	EMBLEM = 500,

	EMBLEM_TOGGLE = 501,

	EMBLEM_COLLECT = 502,

	QUESTITEM_COLLECT = 503,

	QUESTITEM_FX = 504,

	LIFEGLOBE = 510,

	GOLDDROP = 520,
	
	SHRINE_SPEED = 540,
	
	EMBLEM_FIRE_FIREWALL = 550,

	EMBLEM_FIRE_INFERNO = 551,

	EMBLEM_ICE_BURSTINGICE = 560,

	EMBLEM_ICE_FROSTNOVA = 561,

	EMBLEM_VAMPIRE_DEATHSTRIKE = 570,

	EMBLEM_VAMPIRE_EXECUTION = 571,

	AMBIENT_MAINMENU = 700,

	AMBIENT_DESERTWIND = 701,

	AMBIENT_FOREST = 710,

	AMBIENT_FORESTTEMPLE = 711,

	AMBIENT_ICEPATH = 712,

	AMBIENT_CAVES = 719,

	AMBIENT_STRONGHOLD = 720,

	MUSIC_MAIN_THEME = 800,

	MUSIC_STORY_INTRO = 801,

	MUSIC_STORY_LEGEND = 802,

	MUSIC_STORY_ACTI = 803,

	MUSIC_STORY_ACTII = 804,

	MUSIC_STORY_ACTIII = 805,

	MUSIC_STORY_OUTTRO = 807,

	MUSIC_CUTSCENE_ACTII = 808,

	MUSIC_CUTSCENE_ACTIV = 809,

	MUSIC_ACTI_BOSSFIGHT = 810,

	MUSIC_ACTI_STORY = 811,

	MUSIC_ACTI_DUSTYPATHS = 812,

	MUSIC_ACTI_CHEST = 814,

	GUI_BUTTON_HOVER = 1000,

	GUI_BUTTON_CLICK = 1001,

	GUI_BUTTON_DISABLED = 1002,

	GUI_BUTTON_SCREENCHANGE = 1003,

	GUI_SCROLL = 1004,

	GUI_HEYAFX = 1010,

	GUI_THUMBSUP = 1011,

	GUI_STATS = 1012,

	GUI_LOSTSOUND = 1020,

	GUI_NEUTRALMUSIC = 1021,

	GUI_LEVELHOVER = 1030,

	GUI_LEVELSELECT = 1031,

	GUI_LEVELPAGETURN = 1032,

	GUI_CHESTPICK = 1040,

	GUI_SHOP_BUY = 1100,

	GUI_SHOP_BEER = 1110,

	GUI_SHOP_CHICKEN = 1115,
	
	GUI_FORGEUPGRADE = 1200,

	GUI_SKILLUPGRADE = 1210,
	
	GUI_ATTRIBUTEUPGRADE = 1211,
	
	GUI_EQUIP = 1220,

	GUI_ACTUNLOCK = 1230,

	GUI_ATTENTIONGRABBER = 1300,
}

namespace AnimationOrTween {
	public enum Direction {
		/// <summary>
		/// Signed values: Reverse is -1 and Forward is 1, so the int cast carries the direction's
		/// sign, with Toggle at 0.
		/// </summary>
		Reverse = -1,

		Toggle = 0,

		Forward = 1,
	}

	public enum DisableCondition {
		/// <summary>
		/// Uses the same signs as Direction: -1 goes with reverse play and 1 with forward.
		/// </summary>
		DisableAfterReverse = -1,

		DoNotDisable = 0,

		DisableAfterForward = 1,
	}

	public enum EnableCondition {
		DoNothing = 0,

		EnableThenPlay = 1,
	}
	
	public enum Trigger {
		/// <summary>
		/// Values run from 0 to 13 without gaps, in declaration order.
		/// </summary>
		OnClick = 0,

		OnHover = 1,

		OnPress = 2,

		OnHoverTrue = 3,

		OnHoverFalse = 4,

		OnPressTrue = 5,

		OnPressFalse = 6,

		OnActivate = 7,

		OnActivateTrue = 8,

		OnActivateFalse = 9,

		OnDoubleClick = 10,

		OnSelect = 11,

		OnSelectTrue = 12,

		OnSelectFalse = 13
	}
}
