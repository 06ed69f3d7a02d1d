/*
 * Builds a level in small steps, one per call to ProcessLevelGeneration. The first ten calls only
 * wait; after that levelProcessingStep runs from 0 to 21, covering map, terrain and path, then
 * DoodadManager steps 0 to 9, area blocking, doodad generation, terrain building, spawning, setup
 * and cleanup. Step 14 repeats until the doodad generator reports it has finished. Process turns
 * the current step, the wait frames and the generator's own progress into one loading fraction.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBuilder
{
    public int levelProcessingStep = 0;
    public bool levelGenerationFinished = false;
    const float doodadProcessScale = 10.0f;
    const int maxProcessingSteps = 21;
    const int waitFramesUntilStart = 10; //attempt -> loading screen can show its appearance animation

    float debugBuildStarted;
    LevelAbstract level;
    int levelId;
    DoodadGenerator doodadGenerator;
    /// <summary>
    /// This is read when the object is constructed, and each timed step sets it again.
    /// </summary>
    float debugStartTime = Time.realtimeSinceStartup;

    int waitFrames;

    public LevelBuilder(){
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //loading screen should be visible -> fps decrease values wrong
    }

    public void Setup(LevelAbstract levelDefinition, int levelId ){
        level = levelDefinition;
        level.id = levelId;

        debugBuildStarted = Time.realtimeSinceStartup;
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        this.levelId = levelId;
    }

    public void ProcessLevelGeneration(){
        if (waitFrames < waitFramesUntilStart) {
            waitFrames++;
            return;
        }

        // Because of the post-increment, the counter already points to the next step while this
        // case runs. Calls after step 21 match no case and only keep incrementing.
        switch (levelProcessingStep++) {
            case 0:
                
                Game.Instance.SetupLevel();
                debugStartTime = Time.realtimeSinceStartup;
                MapGenerator.GenerateMap(level);
                Game.SectionManager.PostInit();
                Debug.Log("Generated Map in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");
                break;
            case 1:
                debugStartTime = Time.realtimeSinceStartup;
                TerrainGenerator.GenerateTerrain(level);
                Debug.Log("Generated Terrain in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");
                break;
            case 2:
                debugStartTime = Time.realtimeSinceStartup;
                PathGenerator.GeneratePath(level);
                QuestItemGenerator.PlaceQuestItems(level);
                PerforationManager.PerforateSections(level);
                Debug.Log("Generated Path, QuestItems, Perforations in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");

                break;
            case 3:
                debugStartTime = Time.realtimeSinceStartup;
                // Steps 3 to 12 call GenerateMap(0) to GenerateMap(9), one per call, which keeps
                // their required order.
                DoodadManager.Instance.CreateDoodadMap(level);
                DoodadManager.Instance.GenerateMap(0);
                break;
            case 4:
                DoodadManager.Instance.GenerateMap(1);
                break;
            case 5:
                DoodadManager.Instance.GenerateMap(2);
                break;
            case 6:
                DoodadManager.Instance.GenerateMap(3);
                break;
            case 7:
                DoodadManager.Instance.GenerateMap(4);
                break;
            case 8:
                DoodadManager.Instance.GenerateMap(5);
                break;
            case 9:
                DoodadManager.Instance.GenerateMap(6);
                break;
            case 10:
                DoodadManager.Instance.GenerateMap(7);
                break;
            case 11:
                DoodadManager.Instance.GenerateMap(8);
                break;
            case 12:
                DoodadManager.Instance.GenerateMap(9);
                break;
            case 13:
                // Keeps doodads out of a 12x12 sub-tile square at the start position.
                DoodadManager.Instance.BlockArea(level.startPosition, 12);

                if (!level.isEndBossLevel && level.chestSection != null) {
                    Vector2 chestCenter = level.chestSection.blocks[level.chestSection.blocks.Length-1].baseRect.center;
                    // Converts the chest cell centre into sub-tile grid units. For example, x =
                    // 10.5 becomes (10.5-1)*4 = 38.
                    chestCenter.x = (chestCenter.x - 1) * 4;
                    chestCenter.y = (chestCenter.y - 1) * 4;

                    DoodadManager.Instance.BlockArea(chestCenter, 8, level.chestGroundTexture);
                }

                QuestItemGenerator.BlockQuestItemAreas(level);

                Debug.Log("Created DoodadMap in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");
                debugStartTime = Time.realtimeSinceStartup;
                doodadGenerator = new DoodadGenerator(level);
                break;
            case 14:
                if (!doodadGenerator.GenerateFinished) {
                    doodadGenerator.GenerateDoodads();
                    if (!doodadGenerator.GenerateFinished) {
                        // Undoes the post-increment, so the next call comes back to case 14 until
                        // generation is finished.
                        levelProcessingStep--;
                    }
                }
                break;
            case 15:
                
                Debug.Log("Calls to Distance: " + doodadGenerator.debugCalls);
                
                Debug.Log("Generated Doodad Positions in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");

                //create terrain before placing doodads on it else what would be the use of the spawnpoints?
                TerrainManager.Instance.Nodes = level.nodes;
                TerrainManager.Instance.MapCells = level.map;

                debugStartTime = Time.realtimeSinceStartup;
                TerrainBuilder.BuildTerrain(level);
                Debug.Log("Build Terrain in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");
                break;
            case 16:
                WaterGenerator.GenerateWaterAreas(level);
                break;
            case 17:
                debugStartTime = Time.realtimeSinceStartup;
                QuestItemGenerator.SpawnQuestItems(level);
                spawnPlayer(level);
                doodadGenerator.SpawnDoodads();
                Debug.Log("Spawn QuestItems, Player, Doodads in: " + (Time.realtimeSinceStartup - debugStartTime) + "s");
                if (Main.Options.qualitySetting != Options.Quality.Low){
                    AOBaker.Instance.FinishBaking();
                }
                break;
            case 18:
                MonsterSpawner.SpawnMobs(level);
                if (!level.isEndBossLevel && level.chestSection != null) {
                    SpawnChest(level);
                }
                if (levelId == Props.LEVEL_TUTORIAL) {
                    SpawnTutorialJoystickZone();
                }
                break;
            case 19:
                Game.LightManager.InitLights(level);
                Game.UnitManager.Templates = level.monsterTemplates;
                Game.QuestManager.InitQuests(level.quests);
                Game.Statistic.minComboPointsForMedal = level.minComboPointsForMedal;
                SpawnSecretKeyInDestructable();
                // This must come after every step that uses the doodad map. It keeps only the info
                // snapshot.
                DoodadManager.Deconstruct();
                doodadGenerator.Deconstruct();
                break;
            case 20:
                Game.Instance.LoadMusic();
                break;
            case 21:
	            levelGenerationFinished = true;
                Main.ScreenManager.ApplyScreenTimeout();
	            float debugBuildFinished = Time.realtimeSinceStartup - debugBuildStarted;
	            Debug.Log("LEVEL BUILD TIME: " + debugBuildFinished);
	            break;
        }
    }

    /// <summary>
    /// The denominator is 21 + 10 + 10 = 41. Right after the ten wait frames, at step 0 with no
    /// generator, the value is 10/41, about 0.24.
    /// </summary>
    public float Process {
        get{
            //doodadgenerator has importand calculation processes
            float doodadProcess = doodadGenerator == null ? 0 : doodadGenerator.Process;

            //combine steps + sub processes
            //+waitFrames for making the loading bar look better
            return (levelProcessingStep + doodadProcess * doodadProcessScale + waitFrames) / (maxProcessingSteps+doodadProcessScale+waitFramesUntilStart);
        }
    }

    /// <summary>
    /// A key is only added when the level drops one, the level is not a boss level and the player
    /// holds at most 3 keys. It goes into a randomly chosen destructable.
    /// </summary>
    void SpawnSecretKeyInDestructable() {
        if (!level.dropsSecretKey || level.isEndBossLevel) {
            return;
        }

        if (Main.PlayerStats.Keys > 3) {
            return;
        }

        List<Destructable> destructables = Game.UnitManager.Destructables;
        Destructable destructable = destructables.PickRandom();

        if (destructable != null) {
            InteractiveObject interactiveObject = destructable.GetComponent<InteractiveObject>();
            interactiveObject.AddItem(Game.DropManager.SecretKey);
        }
    }

    void SpawnChest(LevelAbstract level) {
        Vector2 chestCenter = level.chestSection.blocks[level.chestSection.blocks.Length-1].baseRect.center;
        // Placed on the ground at (centre - 1) * 4, turned 180° around y, under the QuestItems
        // object that QuestItemGenerator.SpawnQuestItems created in step 17.
        GameObject chest = (GameObject)GameObject.Instantiate(Game.AssetLibrary.Get(level.chestModel, "Models/"), new Vector3((chestCenter.x - 1) * 4, 0, (chestCenter.y - 1) * 4), Quaternion.Euler(0, 180, 0));
        chest.transform.parent = GameObject.Find("QuestItems").transform;
    }

    /// <summary>
    /// The start position's x and y become world x and z, at ground height.
    /// </summary>
    void spawnPlayer(LevelAbstract level) {

        Vector3 position = new Vector3(level.startPosition.x, 0, level.startPosition.y);

        GameObject instance = (GameObject)GameObject.Instantiate(Game.AssetLibrary.Get("Units/Player/Dwarf/Dwarf", "Models/"), position, Quaternion.identity);
        instance.name = "Player";

        Game.UnitManager.Player = instance.GetComponent<Player>();
    }

    /// <summary>
    /// The joystick zone is only moved to the start position if the loaded instance is not null.
    /// </summary>
    void SpawnTutorialJoystickZone() {
        Vector3 position = new Vector3(level.startPosition.x, 0, level.startPosition.y);

        GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/TutorialJoystick"));
        if (instance != null) {
            instance.transform.position = position;
        }
    }

}
