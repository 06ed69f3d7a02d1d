/*
 * Defines the shared base for generated levels: resource-path constants for enemies, shrines,
 * doors and keys, plus public fields that the setup hooks fill with textures, drops, doodad
 * groups, path options, sections and sound settings. GetLevel maps a level number to a concrete
 * subclass. Setup then runs the hooks in a fixed order, recalculating drop chances right after
 * drops are registered and building the shape last. Subclasses register candidate quests with
 * SetupQuest and draw one layout from GetQuestSetup, while the lazily created silver key gives all
 * quests of one level the same Key object.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LevelAbstract
{
    public enum LevelLength
    {
        SHORT,
        LONG
    }
    /// <summary>
    /// The number of worlds that are defined in the whole gamelevel.
    /// This is used to scale the difficulty with a factor, depending on how
    /// far the player is in the game
    /// </summary>
    public const int numOfWorlds = 4;
    /// <summary>
    /// The number of levels per generated world.
    /// </summary>
    public const int levelPerWorld = 2;

    /// <summary>
    /// These arrays are built per instance from the constants when the object is constructed, so
    /// each level object gets its own arrays; being protected and writable, subclasses may replace
    /// them.
    /// </summary>
    protected string[] allSkeletons = new string[] { pathSkeletonAxe, pathSkeletonClub };
    protected string[] allShrines = new string[] { pathShrineFury, pathShrinePower, pathShrineProtection };
    protected string[] houseSpawns = new string[] { pathTroll };

    public LevelLength levelLength = LevelLength.LONG;

    protected const string pathBanditSword = "Units/Enemys/Bandits/BanditMeleeSword";
    protected const string pathBanditAxe = "Units/Enemys/Bandits/BanditMeleeAxe";
    protected const string pathBanditSpear = "Units/Enemys/Bandits/BanditSpear";
    protected const string pathBanditBoss = "Units/Enemys/Bandits/BanditBoss";

    protected const string pathSkeletonAxe = "Units/Enemys/Skeletons/skeletonAxe";
    protected const string pathSkeletonClub = "Units/Enemys/Skeletons/skeletonClub";

    protected const string pathShrineFury = "Gameitems/Shrines/ShrineFury";
    protected const string pathShrinePower = "Gameitems/Shrines/ShrinePower";
    protected const string pathShrineProtection = "Gameitems/Shrines/ShrineProtection";

    public string chestModel = "Gameitems/Chests/BasicChest";

    protected const string pathDoor = "Gameitems/Doors/Door/Door";
    protected const string pathSpikeDoor = "Gameitems/Doors/SpikeDoor/SpikeDoor";

    protected const string _IceworldGate = "Gameitems/Doors/Iceworld/DarkGate";
    protected const string _CloseGate = "Gameitems/Doors/CloseGate";
    protected const string _Door = "Gameitems/Doors/Door/Door";
    protected const string _DesertGate = "Gameitems/Doors/DesertGate/DesertGate";
    protected const string _ForestGate = "Gameitems/Doors/ForestGate/ForestGate";
    protected const string _StrongholdGate = "Gameitems/Doors/Stronghold/StoneGate";
    protected const string pathButton = "Gameitems/Buttons/Button";
    protected const string pathSpawner = "Gameitems/Spawner";

    protected const string _KeySilver = "Gameitems/Keys/KeySilver";
    /// <summary>
    /// Backing cache for standardKey; it stays null until the property is first read.
    /// </summary>
    private RunicRampage.Key _standardKey = null;
    public bool dropsSecretKey = true;

    // trolls
    protected const string pathHouse = "Units/Enemys/Trolls/TrollHut";
    protected const string pathTroll = "Units/Enemys/Trolls/Troll";
    protected const string pathTrollDruid = "Units/Enemys/Trolls/TrollDruid";
    protected const string pathWarTroll = "Units/Enemys/Trolls/Wartroll";

    // satyrs
    protected const string pathSatyrClawFighter = "Units/Enemys/Satyrs/SatyrClawfighter";
    protected const string pathSatyrMage = "Units/Enemys/Satyrs/SatyrMage";
    protected const string pathSatyrRager = "Units/Enemys/Satyrs/SatyrRager";

    // dwarfs
    protected const string pathDwarfRifle = "Units/Enemys/Dwarfs/MadRifleman";
    protected const string pathDwarfMechanic = "Units/Enemys/Dwarfs/MadMechanic";
    protected const string pathDwarfMortar = "Units/Enemys/Dwarfs/MadMortar";

    // snakes
    protected const string pathSnakeWarrior = "Units/Enemys/Snakes/SnakeWarrior";
    protected const string pathSnakeDrake = "Units/Enemys/Snakes/SnakeDrake";

    // ogres
    protected const string pathOgreClub = "Units/Enemys/Ogres/OgerClub";
    protected const string pathOgreLord = "Units/Enemys/Ogres/OgerLord";
    protected const string pathOgreSlave = "Units/Enemys/Ogres/OgerSlave";

    // lichs
    protected const string pathLichMage = "Units/Enemys/Lichs/LichMage";
    
    public DoodadTemplate[] doodads;
    public List<Quest> quests = new List<Quest>();
    protected List<QuestType> questType;

    private List<QuestSetup> questSetups;

    public int id;
    public int? seed = null;

    // texture stuff
    public string materialName;
    public string terrainName;
    public TerrainTexture pathTextureManmade;
    public TerrainTexture pathTextureNatural;
    public TerrainTexture baseTexture;
    public TerrainTexture chestGroundTexture;
    public TerrainTexture[] naturalTextures;
    public TerrainTexture[] manmadeTextures;
    public MapBlockMaterial railMaterial;
    public bool texturedEmpty;

    // Liquid
    public GameObject liquidPrefab = null;
    public float liquidSpawnChance = 0;

    public TerrainNode[,] nodes;
    public LevelSection[] sections;
    public float heightFactor;
    public float heightPersistence;
    public string globalLight;
    public string playerLight;
    public MapCell[,] map;
    public Vector2 startPosition;
    public LevelSection chestSection;
    public List<Vector2> path;
    public List<DoodadGroup> doodadGroups;
    public Range goldDrop;
    public PerforationOptions perforateOptions;
    public PathOptions pathOptions;
    public List<MonsterTemplate> monsterTemplates = new List<MonsterTemplate>();
    public float monsterSpread = 11;
    public float monsterSpreadThreshold = 2;
    public QuestItemManager questItemManager = new QuestItemManager();
    public bool isEndBossLevel = false;

    public int[] minComboPointsForMedal = { 0, 200, 300 };

    /// <summary>
    /// Factory that compares the number against the Level enum values cast to int. Each call
    /// constructs a new object, so state such as questSetups or quests is never shared between
    /// calls.
    /// </summary>
    public static LevelAbstract GetLevel(int levelNum)
    {
        switch (levelNum)
        {
            case (int)Level.DesertTutorial:
                return new LevelDesertTutorial();
            case (int)Level.DustyPaths:
                return new LevelDesertDustyPaths();
            case (int)Level.DesertCastle:
                return new LevelDesertCastle();
            case (int)Level.LibraryOfStones:
                return new LevelDesertLibraryOfStones();
            case (int)Level.ForestOfThorns:
                return new LevelForestOfThorns();
            case (int)Level.TempleInTheWoods:
                return new LevelForestTempleInTheWoods();
            case (int)Level.TheMagicFountain:
                return new LevelForestTheMagicFountain();
            case (int)Level.TheCaves:
                return new LevelStrongholdTheCaves();
            case (int)Level.ForgottenStronghold:
                return new LevelStrongholdForgottenStronghold();
            case (int)Level.SecretInTheDeep:
                return new LevelStrongholdSecretInTheDeep();
            case (int)Level.IcyAbyss:
                return new LevelIceworldIcyAbyss();
            case (int)Level.FrozenFortress:
                return new LevelIceworldFrozenFortress();
            case (int)Level.TheLich:
                return new LevelIceworldTheLich();
            case (int)Level.Arena:
                return new LevelArena();
            // Any number outside the listed cases, such as a negative one, only logs a warning and
            // falls back to the arena, so callers never get null.
            default:
                Debug.LogWarning("Unknown LevelID: " + levelNum);
                return new LevelArena();
        }
    }

    public string ambientSound = string.Empty;
    public SoundEffectClip music = SoundEffectClip.NONE;
    public string fmodMusicAsset = string.Empty;
    public string reverbZonePath = "";

    /// <summary>
    /// Creates the silver key on first access and returns that same object afterwards, so an item
    /// placed through the section builder and the KeyQuest that checks it refer to one instance
    /// within a level.
    /// </summary>
    protected RunicRampage.Key standardKey
    {
        get
        {
            if (_standardKey == null)
            {
                _standardKey = new RunicRampage.Key(_KeySilver);
            }
            return _standardKey;
        }
    }

    /// <summary>
    /// Initialize all fogs, lights and other level stuff
    /// </summary>
    public virtual void Setup()
    {
        // basic level stuff
        setupFog();
        // Textures come before doodads and shape because subclasses read the texture fields there,
        // for example a castle floor texture assigned to doodad groups and pathTextureManmade
        // passed to a shrine template.
        setupTextures();
        setupLiquid();
        setupDrops();
        // Runs after setupDrops so the drop manager recomputes its chances once this level's drop
        // templates have been added; calling it earlier would compute them before those templates
        // were registered.
        Game.DropManager.RecalculateDropChances();
        // dungeon stuff
        setupDoodads();
        setupPath();
        setupPerforation();
        // atmosphere and music
        setupMusic();
        setupLight();
        // edit terrain shape
        setupShape();
    }

    /// <summary>
    /// Optional hook with an empty default; levels that don't override it keep liquidPrefab null
    /// and liquidSpawnChance at 0.
    /// </summary>
    protected virtual void setupLiquid()
    {
    }

    protected virtual void setupPerforation()
    {
    }

    protected abstract void setupFog();
    protected abstract void setupTextures();
    protected abstract void setupDrops();
    protected abstract void setupDoodads();
    protected abstract void setupPath();
    protected abstract void setupLight();
    protected abstract void setupMusic();
    protected abstract void setupShape();

    /// <summary>
    /// Uniform pick: the integer form of Random.Range excludes the upper bound, so with three mobs
    /// the index is 0, 1 or 2. With no mobs, index 0 is out of range and the access throws.
    /// </summary>
    protected MonsterMob pickRandom(params MonsterMob[] mobs)
    {
        return mobs[Random.Range(0, mobs.Length)];
    }

    /// <summary>
    /// Random.value lies in [0, 1], so 0.5 gives about even odds, 0 never returns true, and 1
    /// returns true unless the value is exactly 1.
    /// </summary>
    protected bool random(float chance = 0.5f)
    {
        return Random.value < chance ? true : false;
    }

    /// <summary>
    /// Scales each group's spawn count in place by origSize / targetSize and rounds up, so a larger
    /// target lowers counts: 10 groups with 100 and 200 become 5, and 3 groups with 1 and 2 become
    /// ceil(1.5) = 2.
    /// </summary>
    protected void adaptGroupSize(List<DoodadGroup> groups, float origSize, float targetSize)
    {
        foreach (DoodadGroup g in groups)
        {
            g.groupsToSpawn = Mathf.CeilToInt(g.groupsToSpawn * (origSize / targetSize));
        }
    }

    /// <summary>
    /// Registers four drops: an empty drop, gold coins from enemies and destructibles, and health
    /// and mana globes from enemies only.
    /// </summary>
    protected void AddStandardDropItems()
    {
        Game.DropManager.Add(new DropTemplate(DropType.Nothing, 1.0f, 0.0f));
        Game.DropManager.Add(new DropTemplate(DropType.Gold, 0.3f, 0.00f, new GameTag[] { GameTag.Enemy, GameTag.Destructible }, Game.AssetLibrary.Get("Gameitems/GoldRunes/CoinSpawner", "Models/")));
        Game.DropManager.Add(new DropTemplate(DropType.Health, 0.2f, 0.05f, new GameTag[] { GameTag.Enemy }, Game.AssetLibrary.Get("Gameitems/HealthItems/HealthGlobe", "Models/")));
        Game.DropManager.Add(new DropTemplate(DropType.Mana, 0.3f, 0.05f, new GameTag[] { GameTag.Enemy }, Game.AssetLibrary.Get("Gameitems/HealthItems/ManaGlobe", "Models/")));
    }

    /// <summary>
    /// Appends one candidate to the pool that GetQuestSetup draws from, creating the pool on first
    /// use; duplicates are kept, so registering a type twice doubles its share of the draw.
    /// </summary>
    protected void SetupQuest(QuestType type, float chance = 1.0f){
        if (questSetups == null)
        {
            questSetups = new List<QuestSetup>();
        }
        questSetups.Add(new QuestSetup(type, chance));
    }

    /// <summary>
    /// Copies the ids, shuffles the copy and keeps the first count entries. Repeated ids are
    /// allowed, so two picked areas can share a type; a count larger than the number of ids makes
    /// GetRange throw.
    /// </summary>
    protected List<int> GetRandomAreas(int count, params int[] types){
        List<int> areas = new List<int>();
        areas.AddRange(types);
        GeneralHelper.Shuffle(areas);
        areas = areas.GetRange(0, count);
        return areas;
    }

    /// <summary>
    /// Chooses one area index and gives it a type drawn from the registered pool, filling every
    /// other slot with None.
    /// </summary>
    protected QuestType[] GetQuestSetup(int numAreas)
    {
        // With nothing registered, a single None entry is added, so the draw below always has a
        // non-empty list and the chosen area simply gets no quest.
        if (questSetups == null)
        {
            Debug.Log("There are no Quests defined!");
            SetupQuest(QuestType.None);
        }
        // The integer Range excludes numAreas, so the quest area is 0 to numAreas - 1.
        int areaWithQuest = UnityEngine.Random.Range(0, numAreas);
        List<QuestType> types = new List<QuestType>();

        // The loop runs to numAreas inclusive and returns numAreas + 1 entries, the last always
        // None; for numAreas = 2 with area 1 drawn, the result is [None, X, None].
        for (int i = 0; i <= numAreas; i++)
        {
            if (i == areaWithQuest)
            {
                // Every pool entry is equally likely; with Key, Lever and None registered, each
                // has a one-in-three chance.
                var setup = questSetups[Random.Range(0, questSetups.Count)];
                
                types.Add(setup.questType);
            }
            else
            {
                types.Add(QuestType.None);
            }
        }

        return types.ToArray();
    }

    private struct QuestSetup
    {
        public QuestType questType;
        public float chance;
        public QuestSetup(QuestType type, float chance)
        {
            this.questType = type;
            this.chance = chance;
        }
    }

    protected enum QuestType
    {
        None,
        Key,
        Button,
        Lever,
        Forest_Village,
        Stronghold_Bridge,
        Stronghold_Cage,
        Iceworld_Bridge,
        Iceworld_Cage
    }
}
