/*
 * Runs one level from loading to play as a singleton that builds and exposes every manager through
 * static accessors. Update works as a small state machine. With no builder and no finished level
 * it calls awakeGame, which creates the managers and a LevelBuilder. While the level is unfinished
 * it steps the builder through buildLevel and shows progress on the loading screen. Once
 * generation ends it calls startGame once and then updateGame every frame. Restart destroys the
 * generated scene objects and clears the same two fields, so the next Update goes through
 * awakeGame again and rebuilds the level from scratch.
 */
using UnityEngine;
using RunicRampage.Sound;

public class Game : MonoBehaviour {
	public static bool stopRestarting = false;
	public event System.Action gameStarted;

	static Game instance;

	AssetLibrary assetLibrary;
	ControlManager controlManager;
	GridManager gridManager;
	UnitManager unitManager;
	Pathfinder pathfinder;
	LevelManager levelManager;
	Statistic levelStatistic;
	DropManager dropManager;
	ColliderManager colliderManager;
	QuestManager questManager;
	SectionManager sectionManager;

	IngameGui ingameGui;
	LifebarManager lifebarManager;
	LevelBuilder levelBuilder;
	LoadingScreen loadingScreen;
	GameplayCam gameplayCam;
	CameraShaker cameraShaker;
	AudioHandler audioHandler;
	LightManager lightManager;
	int levelId;
	int restartIndex;
	LevelProgress levelProgress;
	bool levelGenerationFinished = false;

	LevelParameters levelParameters;
	int seed;

	/// <summary>
	/// Null means no override; the seed or difficulty then comes from the level definition.
	/// </summary>
	int? overwriteSeed = null;
	float? overwriteDifficulty = null;
	LevelAbstract level;

	#region singleton
	/// <summary>
	/// Every accessor here reads instance without a null check, so each needs a live Game; only
	/// IsRunning tolerates a missing instance.
	/// </summary>
	public static Game Instance { get { return instance; } }
	public static AssetLibrary AssetLibrary { get { return instance.assetLibrary; } }
	public static ControlManager ControllManager { get { return instance.controlManager; } }
	public static GridManager GridManager { get { return instance.gridManager; } }
	public static UnitManager UnitManager { get { return instance.unitManager; } }
	public static Pathfinder Pathfinder { get { return instance.pathfinder; } }
	public static DropManager DropManager { get { return instance.dropManager; } }
	public static IngameGui IngameGui { get { return instance.ingameGui; } }
	public static LifebarManager LifebarManager { get { return instance.lifebarManager; } }
	public static GameplayCam GameplayCam { get { return instance.gameplayCam; } }
	public static CameraShaker CameraShaker { get { return instance.cameraShaker; } }
	public static LevelManager LevelManager { get { return instance.levelManager; } }
	public static ColliderManager ColliderManager { get { return instance.colliderManager; } }
	public static QuestManager QuestManager { get { return instance.questManager; } }
	public static SectionManager SectionManager { get { return instance.sectionManager; } }
	public static Statistic Statistic { get { return instance.levelStatistic; } }
	public static LevelProgress LevelProgress { get { return instance.levelProgress; } }
	public static LevelParameters LevelParameters { get { return instance.levelParameters; } }
	public static AudioHandler AudioHandler { get { return instance.audioHandler; } }
	public static LightManager LightManager { get { return instance.lightManager; } }

	public static int LevelId { get { return instance.levelId; } }
	public static bool IsBossLevel { get { return instance.level.isEndBossLevel; } }
	public static bool IsGeneratingLevel { get { return !instance.levelGenerationFinished; } }
	/// <summary>
	/// True only in play mode, with a live instance, after generation has finished, so it stays
	/// false during loading and after OnDestroy.
	/// </summary>
	public static bool IsRunning { get { return Application.isPlaying && instance != null && instance.levelGenerationFinished; } }

	/// <summary>
	/// Checks each link in turn, so it returns false rather than throwing before the player or its
	/// Attackable exists.
	/// </summary>
	public static bool PlayerIsAlive { get { return UnitManager.Player != null && UnitManager.Player.Attackable != null && UnitManager.Player.Attackable.IsAlive; } }

	/// <summary>
	/// Write-only; the value is read in SetupLevelDefinition, so it affects the next level set up,
	/// not the current one.
	/// </summary>
	public static int OverwriteSeed { set { instance.overwriteSeed = value; } }

	public static float Difficulty {
		get {
			// An override wins over the level parameters; with no override the value comes from
			// levelParameters.
			return instance.overwriteDifficulty.HasValue ? instance.overwriteDifficulty.Value : instance.levelParameters.difficulty;
		}
		set {
			// The value is always stored, but it reaches the units now only if the level is
			// running; otherwise SetupDifficulty copies it into levelParameters.
			instance.overwriteDifficulty = value;
			if (IsRunning) UnitManager.SetDifficulty(value);
		}
	}
	#endregion

	/// <summary>
	/// The DropManager is added here rather than in awakeGame, so the single component survives
	/// Restart and is cleared with Reset instead of being recreated.
	/// </summary>
	void Awake(){
		instance = this;
		dropManager = gameObject.AddComponent<DropManager>();


		loadingScreen = FindObjectOfType(typeof(LoadingScreen)) as LoadingScreen;
		loadingScreen.GetComponent<UIPanel>().enabled = true;
		loadingScreen.AwakeUnit();
		// Shows the loading screen at zero progress before any level generation starts.
		loadingScreen.showProcess(0, 0);
	}

	/// <summary>
	/// Clearing levelGenerationFinished and levelBuilder at the end makes the next Update call
	/// awakeGame, which recreates every manager except the DropManager.
	/// </summary>
	public void Restart(){
		restartIndex++;
		Debug.Log("Restarting engine... #" + restartIndex);

		lightManager.Reset();
		SoundManager.Instance.Reset();

		DestroyImmediate(GameObject.Find("Player"));
		DestroyImmediate(GameObject.Find("Effects & Projectiles"));
		DestroyImmediate(GameObject.Find("QuestItems"));
		DestroyImmediate(GameObject.Find("CustomTime"));
		DestroyImmediate(GameObject.Find("Terrain"));
		DestroyImmediate(GameObject.Find("Doodads"));
		DestroyImmediate(GameObject.Find("Enemies"));
		DestroyImmediate(GameObject.Find("DeadEnemies"));
		DestroyImmediate(GameObject.Find("Drops"));
		DestroyImmediate(GameObject.Find("Shrines"));
		DestroyImmediate(GameObject.Find("Water"));
		dropManager.Reset();
		TerrainManager.Reset();

		levelGenerationFinished = false;
		levelBuilder = null;

		loadingScreen.gameObject.SetActive(true);
		loadingScreen.GetComponent<UIPanel>().enabled = true;
		loadingScreen.AwakeUnit();
		loadingScreen.showProcess(0, 0);

		ingameGui.Reset();
	}

	void Update(){
		// Order matters: a null builder with an unfinished level means nothing is built yet, a
		// non-null builder means generation is in progress, and a finished flag means play.
		if(!levelGenerationFinished && levelBuilder == null)
			awakeGame();
		else if(!levelGenerationFinished)
			buildLevel();
		else
			updateGame();
	}
	
	void OnDestroy(){
		// Stops the pathfinder's worker thread; clearing instance makes IsRunning return false.
		pathfinder.StopThread();
		instance = null;
	}

	void buildLevel()
	{
		// Progress is shown before the step runs, so the screen reflects the state going into this
		// frame's work.
		loadingScreen.showProcess(levelBuilder.Process, levelBuilder.levelProcessingStep);
		levelBuilder.ProcessLevelGeneration();
		if (levelBuilder.levelGenerationFinished)
		{
			// The builder is dropped and the flag set together, so Update moves to updateGame and
			// startGame runs only once per build.
			levelBuilder = null;
			levelGenerationFinished = true;
			startGame();
		}
	}

	public void awakeGame()
	{
		assetLibrary = GetComponent<AssetLibrary>();
		assetLibrary.InitLibrary();
		controlManager = GetComponent<ControlManager>();

		gridManager = new GridManager();
		unitManager = new UnitManager();
		pathfinder = new Pathfinder();
		levelManager = new LevelManager();
		levelStatistic = new Statistic();
		colliderManager = new ColliderManager();
		questManager = new QuestManager();
		sectionManager = new SectionManager();
		levelProgress = new LevelProgress();

		gameplayCam = FindObjectOfType<GameplayCam>();
		cameraShaker = gameplayCam.GetComponentInChildren<CameraShaker>();
		ingameGui = FindObjectOfType(typeof(IngameGui)) as IngameGui;
		lifebarManager = FindObjectOfType<LifebarManager>();
		audioHandler = GetComponent<AudioHandler>();
		lightManager = new LightManager();

		ingameGui.gameObject.SetActive(false);

		// Created last; a non-null builder makes the next Update call buildLevel instead of
		// awakeGame.
		levelBuilder = new LevelBuilder();
	}

	/// <summary>
	/// Not called from Game itself; it needs the LevelBuilder from awakeGame, because
	/// SetupLevelDefinition calls levelBuilder.Setup.
	/// </summary>
	public void SetupLevel()
	{
		SetupLevelDefinition();
		SetupMusic();
		SetupDifficulty();

		Statistic.levelId = levelId;
		Main.PlayerStats.LastPlayedLevel = levelId;
		Main.PlayerStats.LevelStart(); //init statistic Object but do not save it (yet)
	}

	private void SetupLevelDefinition()
	{
		//Get Level Definition from ScreenManager
		levelId = Main.ScreenManager.SelectedLevel;
		level = LevelAbstract.GetLevel(levelId);
		
		//decide seed for this level
		if (overwriteSeed.HasValue)
		{
			// The seed comes from the override first, then the level's fixed seed, then the clock
			// ticks truncated to int; for example, a level seed of 42 with no override gives 42.
			seed = overwriteSeed.Value;
		} else if (level.seed.HasValue)
		{
			seed = level.seed.Value;
		} else {
			seed = (int)System.DateTime.Now.Ticks;
		}
		// Seeding happens before level.Setup and levelBuilder.Setup, so the logged seed reproduces
		// the same generation.
		Random.seed = seed;
		Debug.Log("LEVEL SEED: " + seed);
		Main.PlayerStats.debug_LastLevelSeed = seed;

		level.Setup();
		levelBuilder.Setup(level, levelId);
	}

	private void SetupMusic()
	{
		//Setup Environment Sounds
		RunicRampage.Sound.SoundScheme env = Resources.Load(level.ambientSound) as SoundScheme;
		// If the scheme fails to load, ambientSound stays null and startGame skips playing it.
		if (env != null)
		{
			ambientSound = SoundManager.Instance.CreateSound(env, null);
		}

		//Reverb Zone for music
		if (level.reverbZonePath != string.Empty)
		{
			Instantiate(Resources.Load("ReverbZones/" + level.reverbZonePath));
		}

		//Play FMOD Music if available
		if (level.fmodMusicAsset != string.Empty)
		{
			//Boss Level bypasses loadingscreen while playing music. Music is already loaded after playing startintro 
			float delay = IsBossLevel ? 0f : 2f;
			// Boss levels start the music with no delay; other levels wait 2 seconds.
			SoundManager.Instance.PlayMusic(level.fmodMusicAsset, true, delay);
		}
		else if(level.music != SoundEffectClip.NONE)
		{
			SoundManager.Instance.PlayMusic(level.music, true, 2);
		}
		else
		{
			// With neither an FMOD asset nor a clip, any music left over from earlier stops.
			Main.SoundManager.StopMusic();
		}
	}

	private void SetupDifficulty()
	{
		levelParameters = LevelParameters.GetParametersForLevel(level.id);
		// Copying the override here keeps levelParameters.difficulty equal to what the Difficulty
		// getter returns.
		if (overwriteDifficulty.HasValue) levelParameters.difficulty = overwriteDifficulty.Value;
		Debug.Log("Difficulty Scale: " + levelParameters.difficulty);
	}

	/**** GAME LOGIC ****/

	SoundFader ambientSound;

	void startGame()
	{
		// Runs after generation, so the unit blocking and the manager starts see the complete
		// level.
		controlManager.StartUnit();
		unitManager.BlockAllUnitPositions();
		colliderManager.StartUnit();
		dropManager.StartUnit();
		levelProgress.StartUnit();

		ingameGui.gameObject.SetActive(true);
		loadingScreen.gameObject.SetActive(false);

		// The GUI object is activated before AwakeUnit and StartUnit run on it, and the loading
		// screen is hidden in the same frame.
		ingameGui.AwakeUnit();
		ingameGui.StartUnit();
		levelStatistic.totalEnemies = unitManager.EnemyStartCount;
		// The rune count starts at one for every level.
		levelStatistic.runesLeft = 1;

			
		// Boss levels do not start music here; SetupMusic already handles them with no delay.
		if (!level.isEndBossLevel)
			PlayMusic();
	
		if(ambientSound != null) ambientSound.Play();

		if (gameplayCam != null)
		{
			gameplayCam.StartUnit();
			gameplayCam.CutsceneIntro();
		}else{
			Debug.LogWarning("No Gameplay Camera found!");
		}

		// Checkpoints
		if (levelId == Props.LEVEL_TUTORIAL)
		{
			// The tutorial logs its own checkpoint; every other level logs its id.
			CheckpointLogger.OnStartTutorial();
		}
		else
		{
			CheckpointLogger.OnStartLevel(levelId);
        }

		//Fire Gamestarted Events
		if (gameStarted != null) gameStarted();
	}

	public void LoadMusic()
	{
		instance.gameObject.AddComponent<FMOD_Listener>();
		Main.SoundManager.LoadMusic();
	}

	public void PlayMusic()
	{
		Main.SoundManager.StartMusic();
	}

	public void StopMusic(float dur = 1f)
	{
		Main.SoundManager.StopMusic(dur);
	}

	void updateGame(){
		controlManager.UpdateUnit();
		questManager.UpdateUnit();

		unitManager.UpdateUnit();
		levelProgress.UpdateUnit();
		// Paths are computed on the main thread only when threading is off; otherwise the thread
		// stopped in OnDestroy does this work.
		if(!Pathfinder.useThreading) pathfinder.workOnPaths();

		// Play time counts only in updateGame, so loading time is not included.
		Statistic.timeInSec += Time.deltaTime;
	}

	void OnApplicationFocus(bool hasFocus) {
		// Losing focus opens the pause window unless the game is already paused; the null check
		// covers the time before awakeGame finds the GUI.
		if (!hasFocus && ingameGui != null && !ingameGui.pauseWin.IsPaused)
			ingameGui.ClickedPause();
	}

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus && ingameGui != null && !ingameGui.pauseWin.IsPaused)
			ingameGui.ClickedPause();
	}
}
