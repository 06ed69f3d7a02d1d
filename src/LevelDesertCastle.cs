/*
 * Builds the desert castle level: its own texture set adds a castle floor, doodad groups place
 * ruins, spike traps, floor stones, vases and barrels, and the shape step strings halls, paths and
 * gates into sections. After an entry hall and gate, two areas are drawn from buildings and
 * platforms; one gets a shrine block and at most one gets a key or lever quest with a gated door.
 * A final hall holds the mid boss and the chest. The doodad and shape steps rely on fields that
 * setupTextures assigns earlier in Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Expression = System.Linq.Expressions;

public class LevelDesertCastle : LevelDesertBase 
{
    /// <summary>
    /// Assigned in setupTextures and read by two ruin groups in setupDoodads.
    /// </summary>
    private TerrainTexture textureCastleFloor;

    public LevelDesertCastle() : base() { }

    /// <summary>
    /// Replaces the base texture setup instead of extending it, so every shared texture is rebuilt
    /// here; the castle floor becomes the manmade path texture while sand stays on natural paths.
    /// </summary>
    protected override void setupTextures()
    {
        materialName = "DesertMaterial";
        terrainName = "terrainDesert";
        railMaterial = MapBlockMaterial.Manmade;
        texturedEmpty = true;

        textureDesertSand = new TerrainTexture(1, 1.0f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Sand);
        textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Concrete);
        textureCastleFloor = new TerrainTexture(3, 0.4f, new Vector2(0.0f, 0.5f), false, SoundType.Footstep_Concrete);
        texturePathSand = new TerrainTexture(4, 0.3f, new Vector2(0.5f, 0.0f), false, SoundType.Footstep_Gravel);

        pathTextureManmade = textureCastleFloor; 
        pathTextureNatural = texturePathSand;
        naturalTextures = new TerrainTexture[] { textureDesertSand, textureBrownStones, texturePathSand };
        manmadeTextures = new TerrainTexture[] { textureDesertSand, textureCastleFloor};
        baseTexture = textureDesertSand;
    }

    /// <summary>
    /// The base call registers the standard drops and sets 5 to 10 gold, which this line then
    /// widens to 5 to 20.
    /// </summary>
    protected override void setupDrops()
    {
        base.setupDrops();
        goldDrop = new Range(5, 20);
    }

    protected override void setupDoodads()
    {
        // Creates a fresh list each call and fills it in a fixed order; the first and third ruin
        // groups paint the castle floor under them, while the floor-stone group uses path sand.
        doodadGroups = new List<DoodadGroup>();

        // castle ruins
        GameObject[] list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "RuinSet1", "RuinSet2");
        
        DoodadGroup dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Desert_CityRuins, false, 28, 0, 4, 1, 5f, 5f, false, true);
        dg.groundTexture = textureCastleFloor;
        dg.rotationSteps = 4;
        dg.isCentered = true;
        dg.markedAsReachable = true;
        doodadGroups.Add(dg);

        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "PillarCitySet1");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Desert_CityRuins, false, 24, 0, 2, 1, 5f, 5f, false, true);
        dg.rotationSteps = 4;
        dg.isCentered = true;
        dg.markedAsReachable = true;
        doodadGroups.Add(dg);

        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "RuinSet3", "RuinSet4", "Firebowl");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Desert_CityRuins, false, 12, 0, 9, 1, 5f, 5f, false, true);
        dg.groundTexture = textureCastleFloor;
        dg.rotationSteps = 4;
        dg.isCentered = true;
        dg.markedAsReachable = true;
        doodadGroups.Add(dg);

        // spiketraps
        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "SpikeTrapSet1", "SpikeTrapSet2");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Trap, false, 28, 0, 4, 1, 5f, 5f, false, true);
        dg.rotationSteps = 4;
        dg.isCentered = true;
        dg.markedAsReachable = true;
        // Only the two trap groups set ignoreBlocked.
        dg.ignoreBlocked = true;
        doodadGroups.Add(dg);

        // floor stones
        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "EmptySand");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Isle, true, 3, 0, 16, 5, 2f, 5f, true, false);
        dg.groundTexture = texturePathSand;
        doodadGroups.Add(dg);

        // spiketraps
        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/", "SpikeTrap4");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Trap, true, 8, 0, 1, 1, 5f, 5f, false, true);
        dg.rotationSteps = 4;
        dg.isCentered = true;
        dg.markedAsReachable = true;
        dg.ignoreBlocked = true;
        doodadGroups.Add(dg);

        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Vases/", "VaseSet1", "VaseSet2", "VaseSet3", "VaseSet4");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Vase, true, 2, 0, 4, 2, 3f, 10f, false, true);
        doodadGroups.Add(dg);
       
        list = Game.AssetLibrary.GetAllFromFolder("Doodads/Destructibles/Barrel/", "BarrelSet1", "BarrelSet2", "BarrelSet1");
        dg = new DoodadGroup(list, MapBlockMaterial.Manmade, DoodadCategory.Desert_Barrel, true, 3, 1, 3, 1, 10f, 10f, false, true);
        doodadGroups.Add(dg);
    }

    protected override void setupPath()
    {
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.65f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = true;
        pathOptions.doubleWidth = false;
    }

    /// <summary>
    /// Overrides the base ambient sound with the castle one and also sets an FMOD music event path
    /// and a reverb zone name.
    /// </summary>
    protected override void setupMusic()
    {
        ambientSound = "Sounds/Sfx/Atmos/DesertCastle";
        fmodMusicAsset = "event:/Act  I/rr_music_act1_dc";
        reverbZonePath = "DesertCastleReverbZone";
    }

    /// <summary>
    /// Area type ids fed to GetRandomAreas; Boss is only appended after the draw, at index 2, which
    /// the area loop never reads.
    /// </summary>
    private static class Area
    {
        public const int Buildings = 0;
        public const int Platforms = 1;
        public const int Boss = 2;
    }

    protected override void setupShape()
    {
        MonsterMob mobWarriorAxe = new MonsterMob(
            new MonsterUnit(pathBanditAxe, 1, 2, false),
            new MonsterUnit(pathBanditSword, 2, 3, false),
            new MonsterUnit(pathBanditSpear, 1, 2, false)
            );
        MonsterMob mobWarriorSnake = new MonsterMob(
            new MonsterUnit(pathBanditSword, 1, 2, false),
            new MonsterUnit(pathBanditSpear, 1, 2, false)
            );
        MonsterMob mobWarriorSnakeAxe = new MonsterMob(
            new MonsterUnit(pathBanditAxe, 1, 0, false)
            );
        MonsterMob mobSnakeDrake = new MonsterMob(
            new MonsterUnit(pathSnakeDrake, 1, 1, false),
            new MonsterUnit(pathSnakeWarrior, 1, 2, false)
            );

        MonsterMob mobMidBoss = new MonsterMob(
            new MonsterUnit(pathBanditAxe, 1, 1, true),
            new MonsterUnit(pathBanditSword, 1, 1, false)
            );

        // build shape
        MapBlockTemplate startFalling = new MapBlockTemplate(2, 0, 0, 20);
        startFalling.material = MapBlockMaterial.Manmade;
        startFalling.outlineDeeps = true;
        startFalling.connectOnOppositeFace = true;

        MapBlockTemplate path1 = new MapBlockTemplate(2, 2, 0, 20);
        path1.material = MapBlockMaterial.Manmade;
        path1.outlineDeeps = true;
        path1.connectOnOppositeFace = true;

        MapBlockTemplate hall1 = new MapBlockTemplate(4, 4, 0, 20);
        hall1.material = MapBlockMaterial.Manmade;
        hall1.connectSize = 3;
        hall1.outlineDeeps = true;

        MapBlockTemplate hall1child = new MapBlockTemplate(4, 4, 0, 20);
        hall1child.material = MapBlockMaterial.Manmade;
        hall1child.maxChilds = 0;
        hall1child.connectSize = 3;
        hall1child.outlineDeeps = true;

        MapBlockTemplate hall2 = new MapBlockTemplate(8, 8, 0, 20);
        hall2.material = MapBlockMaterial.Manmade;
        hall2.outlineDeeps = true;
        hall2.connectSize = 3;
        hall2.heightThreshold = 0;

        MapBlockTemplate hall2child = new MapBlockTemplate(6, 6, 0, 20);
        hall2child.material = MapBlockMaterial.Manmade;
        hall2child.outlineDeeps = true;
        hall2child.connectSize = 3;
        hall2child.heightThreshold = 0;

        MapBlockTemplate gatePreBoss = new MapBlockTemplate(2, 1, 0, 20);
        gatePreBoss.material = MapBlockMaterial.Manmade;
        gatePreBoss.isGate = true;
        gatePreBoss.connectSize = 3;
        gatePreBoss.connectOnOppositeFace = true;
        gatePreBoss.maxChilds = 1;
        gatePreBoss.outlineDeeps = true;

        // The button and shrine blocks are never passed to the builder's Add; they are attached to
        // an existing section with lb.Last.Add.
        MapBlockTemplate buttonBlock = new MapBlockTemplate(2, 2, 0, 20);
        buttonBlock.material = MapBlockMaterial.Manmade;
        buttonBlock.maxChilds = 0;
        buttonBlock.connectSize = 1;
        buttonBlock.isButtonBlock = true;

        MapBlockTemplate shrineBlock = new MapBlockTemplate(2, 2, 0, 20);
        shrineBlock.material = MapBlockMaterial.Manmade;
        shrineBlock.connectSize = 1;
        shrineBlock.maxChilds = 0;
        shrineBlock.isShrineBlock = true;

        LevelSectionBuilder lb = new LevelSectionBuilder(startFalling);
        lb.Add(hall1);
        lb.Add(gatePreBoss);
        // This first door sits on the entry gate section, so every layout starts with one gate
        // door before any quest doors.
        questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Desert/DesertGate", lb.Last, 12, 0, null));
        int numAreas = 2;
        // Two of four entries are kept, two Buildings and two Platforms, so both areas may share a
        // type or differ.
        List<int> areaTypes = GetRandomAreas(numAreas, Area.Buildings, Area.Buildings, Area.Platforms, Area.Platforms);
        areaTypes.Add(Area.Boss);
        // Either 0 or 1, so exactly one of the two areas gets the shrine and shrineSection is set
        // before it is used after the loop.
        int shrineAreaId = UnityEngine.Random.Range(0, numAreas);
        LevelSection shrineSection = null;

        // Three equally weighted candidates: key, lever or no quest.
        SetupQuest(QuestType.Key, 1f);
        SetupQuest(QuestType.Lever, 1f);
        SetupQuest(QuestType.None);

        // Returns three entries for two areas; only indexes 0 and 1 are read, so at most one area
        // gets a quest, and a None draw leaves the level without one.
        QuestType[] questTypes = GetQuestSetup(numAreas);

        // For example, with areas [Platforms, Buildings], shrine id 1 and quest types [Lever,
        // None, None], area 0 adds path1, hall2child, hall1child and hall1 with five mobs, then a
        // button, gate and door; area 1 adds hall2, path1 and hall2 with four mobs and puts the
        // shrine block on the last section.
        for (int i = 0; i < numAreas; i++)
        {
            switch (areaTypes[i])
            {
                case Area.Buildings:
                    lb.Add(hall2, path1, hall2);
                    lb.AddMob(mobWarriorAxe, mobWarriorAxe, mobWarriorSnake, mobWarriorSnake);
                    break;
                case Area.Platforms:
                    lb.Add(path1, hall2child, hall1child, hall1);
                    lb.AddMob(mobWarriorAxe, mobWarriorSnake, mobWarriorSnake, mobWarriorSnake, mobWarriorSnake);
                    break;
            }

            if (i == shrineAreaId)
            {
                lb.Last.Add(shrineBlock);
                shrineSection = lb.Last;
            }

            switch (questTypes[i])
            {
                // The key sits between two gates with a mob on each side; the KeyQuest binds the
                // shared standardKey to the second gate's section, which also receives a door
                // template.
                case QuestType.Key:
                    lb.Add(gatePreBoss);
                    lb.AddMob(mobWarriorSnakeAxe);
                    lb.AddItem(standardKey);
                    lb.AddMob(mobWarriorSnake);
                    lb.Add(gatePreBoss);
                    questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Desert/DesertGate", lb.Last, 12, 0, null));

                    quests.Add(new KeyQuest(standardKey, lb.Last));
                    break;
                case QuestType.Lever:
                    // The button block joins the area's last section, its switch is registered for
                    // that section, and a gate with a door follows; LeverQuest gets that gate
                    // section.
                    lb.Last.Add(buttonBlock);
                    lb.Last.shuffleTemplates = false;
                    questItemManager.buttons.Add(new QuestItemTemplate("Gameitems/Misc/SwitchDesert", lb.Last, 4, 0, null));
                    lb.Add(gatePreBoss);
                    questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Desert/DesertGate", lb.Last, 12, 0, null));
                    quests.Add(new LeverQuest(lb.Last));
                    break;
                default:
                    break;
            }
        }
        // Final hall after the areas; the mid boss goes straight into its mobs list and the chest
        // section points here.
        lb.Add(hall1);
        lb.Last.mobs.Add(mobMidBoss);
        // Registered after the loop, once shrineSection has been set by one of the two areas.
        questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineDesert", shrineSection, 8, 0, pathTextureManmade));
        chestSection = lb.Last;

        // edit sections
        Game.SectionManager.InitSections(lb.Sections);
        sections = lb.Sections;
    }
}
