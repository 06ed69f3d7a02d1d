/*
 * Keeps one persistent MonoBehaviour that builds the game-wide managers and exposes them through
 * static properties. Awake on the first instance sets the frame rate and fullscreen, creates each
 * manager, loads saved data and signs in for achievements; any later copy destroys its own
 * GameObject. The static getters read the stored instance, so they throw NullReferenceException if
 * used before the first Awake; IsGameLevel reads only Game.Instance.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    private static Main instance;

    /// <summary>
    /// Replaced by a new SaveGame in Awake.
    /// </summary>
    private SaveGame saveGame = new SaveGame();
    private ScreenManager screenManager;
    private XpathHelper xpath;
    private Options options;
    private PlayerStats playerStats;
    private SetCollectionManager setCollectionManager;
    private UpgradeManager upgradeManager;
    private CharacterStatsManager characterStatsManager;
    private WeaponManager weaponManager;
    private SkillManager skillManager;
    private ShopManager shopManager;
    private Statistic globalStatistic;
    private AchievementManager achievementManager;
    private SoundManager soundManager;
    private FadingSequence fadingSequence;

    private void Awake()
    {
        if (instance == null)
        {
            // Set before the managers are built, so static accessors such as Options work during
            // setup.
            instance = this;
            // Keeps this object and its managers across scene loads.
            DontDestroyOnLoad(this);

            #region Initializie Managers
            Application.targetFrameRate = 30;

            ScreenManager.EnsureAndroidFullscreen();
            Debug.Log("I'm an Android!");

            #region Saves
            saveGame = new SaveGame();
            #endregion Saves

            screenManager = new ScreenManager();
            xpath = new XpathHelper("gamesettings");
            options = new Options();
            playerStats = new PlayerStats();
            upgradeManager = new UpgradeManager();
            setCollectionManager = new SetCollectionManager();
            characterStatsManager = new CharacterStatsManager();
            weaponManager = new WeaponManager();
            skillManager = new SkillManager();
            shopManager = new ShopManager();
            globalStatistic = new Statistic();
            achievementManager = new AchievementManager();
            soundManager = SoundManager.Instance;
            // Needs a FadingSequence component on the same GameObject; GetComponent returns null
            // otherwise and Init would throw.
            fadingSequence = GetComponent<FadingSequence>();
            fadingSequence.Init();

            Options.Language = Props.DEFAULT_LANG;
            #endregion Initializie Managers

            #region Load Statistics
            // The global statistic is registered before Load so its saved values are read in, and
            // firstStart is checked only after loading.
            saveGame.AddToSaves(globalStatistic);
            saveGame.Load();
            #endregion Load Statistics

            #region Check for first start
            // The first-start state is what gets passed to Authenticate.
            if (PlayerStats.firstStart)
            {
                achievementManager.Authenticate(true);
            }
            else
            {
                achievementManager.Authenticate(false);
            }
            #endregion Check for first start

            gameObject.AddComponent<AchievementUpdater>();

            Options.ApplyQualityLevel(false);

            CheckpointLogger.OnStart();
        }
        else
        {
            // A second instance, e.g. from reloading the scene holding this object, removes itself
            // at once so the singleton stays unique.
            DestroyImmediate(this.gameObject);
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        // Fullscreen is reapplied only when the app resumes, not when it pauses.
        if (!isPaused)
        {
            ScreenManager.EnsureAndroidFullscreen();
        }
    }

    public static SaveGame SaveGame { get { return instance.saveGame; } }
    public static ScreenManager ScreenManager { get { return instance.screenManager; } }
    public static XpathHelper XPath { get { return instance.xpath; } }
    public static Options Options { get { return instance.options; } }
    public static PlayerStats PlayerStats { get { return instance.playerStats; } }
    public static SetCollectionManager SetCollectionManager { get { return instance.setCollectionManager; } }
    public static UpgradeManager UpgradeManager { get { return instance.upgradeManager; } }
    public static CharacterStatsManager CharacterStatsManager { get { return instance.characterStatsManager; } }
    public static WeaponManager WeaponManager { get { return instance.weaponManager; } }
    public static SkillManager SkillManager { get { return instance.skillManager; } }
    public static ShopManager ShopManager { get { return instance.shopManager; } }
    public static Statistic GlobalStatistic { get { return instance.globalStatistic; } }
    public static SoundManager SoundManager { get { return instance.soundManager; } }
    public static AchievementManager AchievementManager { get { return instance.achievementManager; } }
    public static FadingSequence FadingSequence { get { return instance.fadingSequence; } }
    public static bool IsGameLevel { get { return Game.Instance != null; } }
}
