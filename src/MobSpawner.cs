using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Part of the Dynamic Mobspawner Logic and Bossfight Logic.
/// This dealys with the spawning, despawing etc of mobs
/// </summary>
public class MobSpawner : MonoBehaviour
{
    #region Core Functionalities
    public enum SpawnPosition { 
        AroundSource,       //check tile around specified source, its at least 1, maximum radius value
        AroundTarget,       //cehck tiles around specified target, radius
        InFrontOfTarget,    //check tiles around reflection point with targetDir, radius/maxRange
        AroundSourceIgnoreTiles //spawn around source ignore blocks and paths
    }

    public delegate void MobSpawnedDelegate(GameObject spawnedMob);

    public MobSpawnedDelegate OnMobSpawned;
    public MobSpawnedDelegate OnMobRemoved;

    public GameObject[] mobPrefabs = null;
    public string[] paths;

    public bool disableMobsDroppingObjects = true;

    public int numOfMobsToSpawn = 0;
	public bool endlessSpawning = false;
    public SpawnPosition spawnPosition = SpawnPosition.AroundSource;

	public float rangeRadius = 0;
    public float minRadius = 0;
	public float spawnInterval = 0;

	[Range(0,1)]
	public float firstSpawnStartsAt = 0.1f; //eg: 0 => first spawn at waittime 0, 0.1 => firstSpawnAt 0.1 * waitTime

    /// <summary>
    /// Changed through StartSpawning, ResumeSpawning and StopSpawning.
    /// </summary>
    [SerializeField] //Used to see if its activated. Shouldnt be changed by itself, but via Aktivation
    private bool isActive = false;
    private bool wasStarted = false;

    public bool autostartOnPlayerdistance = false;
    public int startPlayerDistance = 10;


    private float curTimer = 0;
	/// <summary>
	/// Counts every spawn since the last StartSpawning; ShouldEndNow compares it with
	/// numOfMobsToSpawn.
	/// </summary>
	private int spawnedUnitsTotal = 0; //only used on non endless. On endless its just a count of how many are spawned atm. Used for end only.

	private bool spawningFinished = false;

    private List<GameObject> mobs = new List<GameObject>();

	void Update()
	{
		if(!spawningFinished)
		{
			// Measured every frame until spawning is finished, even when autostart is off.
			bool isPlayerNear = Vector3.Distance(Game.UnitManager.Player.transform.position, transform.position) <= startPlayerDistance;

			// With autostart, leaving the range pauses the spawner and coming back resumes it
			// without resetting the total.
			if (!isActive && isPlayerNear && autostartOnPlayerdistance)
			{
				ResumeSpawning ();
			}
            else if(isActive && !isPlayerNear && autostartOnPlayerdistance)
            {
                StopSpawning();
            }

			if (isActive) {
				UpdateSpawnTimer();
			}
		}
	}

	#region public API
    /// <summary>
    /// Starts the spawning. Will stop rall running spawns and start a new one
    /// </summary>
	public void StartSpawning()
	{
		this.isActive = true;
		// Starting the timer at a fraction of the interval shortens the first wait; with interval
		// 5 and 0.1 the first spawn comes after about 4.5 seconds.
		this.curTimer = this.firstSpawnStartsAt * this.spawnInterval; //hack to get a wait timer right in fornt
		this.spawnedUnitsTotal = 0;
		this.spawningFinished = false;
        this.wasStarted = true;
	}


    /// <summary>
    /// resumes a bossspawning. Will NOT reset all that had been spawned
    /// </summary>
    public void ResumeSpawning()
    {
        if(wasStarted)
        {
            this.isActive = true;
        }
        else
        {
            StartSpawning();
        }
    }


	/// <summary>
	/// Stop the spawning. If you start spawning again it will reset the wave data again
	/// </summary>
	public void StopSpawning()
	{
		this.isActive = false;		
    }

    /// <summary>
    /// Removes the mob from the mailinglist of this spanwer for wich it has called this method
    /// </summary>
    public void RemoveMob(GameObject mob)
    {
        // Mobs not spawned by this spawner, or already removed, are ignored and raise no
        // OnMobRemoved.
        if(mobs.Contains(mob))
        {
            mobs.Remove(mob);

            if (OnMobRemoved != null)
                OnMobRemoved(mob);
        }
    }

    /// <summary>
    /// Forces a spawn now.
    /// </summary>
    public void ForceSpawnNow()
    {
        // Bypasses CanSpawnNow and the timer and does not add to spawnedUnitsTotal, so forced
        // spawns never end a wave.
        this.SpawnNewMob();
    }
    #endregion

    #region Spawning Handler
    public List<GameObject> SpawnedMobs {
        get {
            return this.mobs;
        }
    }

    public int Count {
        get {
            return this.mobs.Count;
        }
    }

    public bool SpawningFinished {
        get {
            return this.spawningFinished;
        }
    }


    //spawn mobs and if end spawning
    void UpdateSpawnTimer()
    {
        this.curTimer += Time.deltaTime;

        // The timer is reset even when CanSpawnNow refuses, so a blocked spawn waits a whole
        // interval before the next try.
        if (this.curTimer > this.spawnInterval) {
            this.curTimer = 0;

            if (this.CanSpawnNow()) {
                // Counted before the spawn, so a spawn that fails for lack of a position still
                // counts toward ending the wave.
                this.spawnedUnitsTotal++;

                this.SpawnNewMob();

                if (this.ShouldEndNow()) {
                    this.StopSpawning();

                    this.spawningFinished = true;
                }
            }
        }
    }

    //by default we spawn a mob is we arent to high. This will also negate too much spawns.
	//can be overriden to add more refined spawning criterias
	protected virtual bool CanSpawnNow()
	{
		if( this.endlessSpawning ) {
			//dont spawn if we reached the max. amount spawned at same time
			return this.Count < this.numOfMobsToSpawn;
		}

		return true;
	}

	//called when we should we should Stop now. By default endless spawning will NEVER stop. Else active until we spawnt wanted amount.
	//can be overriden to add more refined stop criterias
	protected virtual bool ShouldEndNow()
	{
		if (this.endlessSpawning) {
			return false;
		}

		return this.spawnedUnitsTotal >= this.numOfMobsToSpawn;
	}


	#endregion
    #region Spawning Logic

    void SpawnNewMob() {
        // Both arrays are read without a null check, so they must be assigned.
        if(this.paths.Length == 0 && this.mobPrefabs.Length == 0) {
            Debug.LogWarning("No Mobs to Spawn! Pls enter a prefab!");
			return;
		}

		//try find the spawnpoint we wanna spawn at
		Vector3? maybeSpawnPosition = this.GetSpawnPosition();

		if( !maybeSpawnPosition.HasValue ) {
			return;
		}

		this.SpawnMobAtPos( maybeSpawnPosition.Value );
    }

	protected void SpawnMobAtPos(Vector3 position) {
		// Pick a random model and instantiate a mob
		GameObject prefabToSpawn = null;
		// Any entry in paths takes precedence, and mobPrefabs are then never used.
		if(this.paths.Length > 0) {
			Debug.Log("Please remove any paths and add directly as a prefab");
			int i = Random.Range(0, this.paths.Length);
			prefabToSpawn = Game.AssetLibrary.Get(this.paths[i], "Models/");
		} else {
			int i = Random.Range(0, this.mobPrefabs.Length);
			prefabToSpawn = this.mobPrefabs[i];
		}


		Spawnable script = Game.UnitManager.SpawnUnit<Spawnable>(prefabToSpawn, position);

		if (script == null) {
			Debug.LogError("There was no Spawnable on the prefab", prefabToSpawn);
			return;
		}

		// Init runs before the mob is tracked and before OnMobSpawned fires.
		script.Init(this);

		// Keep track of what we've spawned
		this.mobs.Add(script.gameObject);

		Enemy enemyScript = script.GetComponent<Enemy> ();
		if (enemyScript != null) {
			enemyScript.SetDifficultyScale (Game.Difficulty);

			// An ItemContainer is added for mobs flagged to drop objects, unless
			// disableMobsDroppingObjects is set.
			if(enemyScript.isDroppingObjects && !this.disableMobsDroppingObjects) {
				enemyScript.gameObject.AddComponent<ItemContainer>();
			}
		}

		if (OnMobSpawned != null) {
			OnMobSpawned(script.gameObject);
		}			
	}

	/// <summary>
	/// Return the position we wanna spawn at or NULL if we cant spawn this instance atm.
	/// </summary>
	protected virtual Vector3? GetSpawnPosition() {
        // This mode skips the tile map entirely and can return a point on blocked tiles.
        if(spawnPosition == SpawnPosition.AroundSourceIgnoreTiles)
        {
            return GetPositionAroundCenter();
        }

        //get valid positions
        List<DoodadInfo> validTiles = this.searchValidPositions();

        //make sure we got some, else do not spawn and return NULL
        if (validTiles.Count == 0) {
            // Add a debug warning, this likely happens if you have a bad setup
            Debug.LogWarning("Cant find any valid Spawnpoint. Mobcreation aborted");

            return null;
        }

        //seem we got smth, so lets random one via valid tiles.
        return this.getRandomPosition(validTiles);
	}

    protected Vector3 GetPositionAroundCenter()
    {
        // Picks a distance between minRadius and rangeRadius from this object's position.
        float outRadius = Random.Range(minRadius, rangeRadius);
        return GeneralHelper.GetRandomPosAroundCenter(transform.position, outRadius);
    }

    List<DoodadInfo> searchValidPositions()
    {
        float maxRadius = this.rangeRadius;
        float minRadius = this.minRadius;

        DoodadInfo[,] doodadInfoMap = DoodadManager.Instance.DoodadInfoMap;

        //where should we start looking. targetPos / source / ...?
        Vector2 locationInGrid;

        if (this.spawnPosition == SpawnPosition.AroundTarget) {
            //around target
            Vector3 targetPos3D = Game.UnitManager.Player.transform.position;
            locationInGrid = DoodadManager.Instance.WorldToGrid(new Vector2(targetPos3D.x, targetPos3D.z));
        } else if (this.spawnPosition == SpawnPosition.InFrontOfTarget) {
            Vector3 targetPos3D = Game.UnitManager.Player.transform.position;
            Vector3 targetDir = Game.UnitManager.Player.CurrentLookDir.normalized;

            // The search centre is rangeRadius units ahead of the player along the look direction.
            locationInGrid = DoodadManager.Instance.WorldToGrid(new Vector2(targetPos3D.x +targetDir.x*maxRadius, targetPos3D.z +targetDir.z*maxRadius));
        } else { //default AroundSource
            //around source
            locationInGrid = DoodadManager.Instance.WorldToGrid(new Vector2(this.transform.position.x, this.transform.position.z));
        }

        List<DoodadInfo> validTiles = new List<DoodadInfo>();

        if (doodadInfoMap == null) {
            return validTiles;
        }

        int maxXInMap = doodadInfoMap.GetLength(0);
        int maxYInMap = doodadInfoMap.GetLength(1);

        // With radius 0 the loops run no times, so the list stays empty and nothing spawns.
        if (maxRadius == 0) {
            Debug.LogError("MobSpawner needs a defined range to operate correctly!");
        }

        //go all nearby tiles (x and y +- max in nmumbers)
        for (float x = -maxRadius; x < maxRadius; x++) {
            // Skips a square band, not a circle: a column is dropped only when x lies strictly
            // inside the minRadius band, and rows likewise by y.
            if (x > -minRadius && x < minRadius) {
                continue;
            }

            for (float y = -maxRadius; y < maxRadius; y++) {
                if (y > -minRadius && y < minRadius) {
                    continue;
                }                

                int currPosX = (int)(locationInGrid.x + x);
                int currPosY = (int)(locationInGrid.y + y);

                // Cells outside the grid, missing cells and unreachable cells are never
                // candidates.
                if (currPosX >= 0 && currPosY >= 0 && currPosX < maxXInMap && currPosY < maxYInMap) {
                    DoodadInfo ti = doodadInfoMap[currPosX, currPosY];
                    if (ti != null && ti.reachable) {
                        validTiles.Add(ti);
                    }
                }
            }
        }

        return validTiles;
    }

    Vector3 getRandomPosition(List<DoodadInfo> validTiles)
    {
        int randomIndex = Random.Range(0, validTiles.Count);
        DoodadInfo randomTile = validTiles[randomIndex];

        Vector2 centerPos = randomTile.Center;

        // Y is always 0, so mobs are placed at ground height zero whatever the terrain height.
        return new Vector3(centerPos.x, 0f, centerPos.y);
    }




    #endregion
    #endregion
}
