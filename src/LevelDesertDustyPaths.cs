/*
 * Defines a randomized desert level by overriding LevelDesertBase setup hooks. setupTextures fills
 * the textures that setupDoodads and setupShape later read. Most of setupShape matches the fixed
 * desert layout, but the area sequence comes from GetRandomAreas, the section that gets the boss
 * block from Random.Range, and the gate after each area from GetQuestSetup. For each area the loop
 * adds the area section, may append the boss block to it, and then may add a key or lever gate. A
 * final container section with a randomly picked mob becomes chestSection before the sections go
 * to Game.SectionManager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class LevelDesertDustyPaths : LevelDesertBase{
  /// <summary>
  /// Integer codes for area kinds. The loop in setupShape switches on the first three; Boss is
  /// appended to the list but has no case.
  /// </summary>
  public  static class Area
    {
		public const int WalledDeeps = 0;
        public const int Deeps = 1;
        public const int Platforms = 2;
        public const int Boss = 3;
    }

    SpawnerGroup skeletonSpawner;
    SpawnerGroup houseGroup;
    public LevelDesertDustyPaths() : base()
    {
    }

    /// <summary>
    /// Same texture set and path wiring as the fixed desert layout. The footstep sounds differ:
    /// sand for desert sand and concrete for brown stones. pathTextureNatural and
    /// textureBrownStones must be set here before setupDoodads reads them.
    /// </summary>
    protected override void setupTextures()
    {
        materialName = "DesertMaterial";
        terrainName = "terrain";
        railMaterial = MapBlockMaterial.Manmade;
        texturedEmpty = true;

        textureDesertSand = new TerrainTexture(1, 1, new Vector2(3.0f/8.0f, 2.0f/8.0f), true, SoundType.Footstep_Sand);
        textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Concrete);
        textureYellowSand = new TerrainTexture(3, 0.4f, new Vector2(1.0f/2, 0.0f), false, SoundType.Footstep_Gravel);
        texturePathSand = new TerrainTexture(4, 0.3f, new Vector2(1.0f/2, 0.0f), false, SoundType.Footstep_Gravel);

        pathTextureManmade = texturePathSand;
        pathTextureNatural = texturePathSand;

        naturalTextures = new TerrainTexture[] {
            textureDesertSand,textureBrownStones,textureYellowSand
        };
        manmadeTextures = new TerrainTexture[] { 
        };

        baseTexture = textureDesertSand;

    }

    /// <summary>
    /// The base drops are set first, and the goldDrop range of 5 to 15 set afterwards replaces any
    /// base value.
    /// </summary>
    protected override void setupDrops(){
        base.setupDrops();
        goldDrop = new Range(5.0f,15.0f);
    }

    /// <summary>
    /// Builds the same nine doodad groups in the same order as the fixed desert layout: foliage,
    /// two pillar sets, rock sets, loose rocks, trees, single pillars, spikes and vases. Only the
    /// groups marked reachable take the path texture as groundTexture.
    /// </summary>
    protected override void setupDoodads()
    {
        doodadGroups = new List<DoodadGroup>();

        GameObject[] prefabs;
        DoodadGroup group;

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/",
                   new string[] { "Plants1", "Plants2",
"PlantsGreen1", "PlantsGreen2",

"PlantsGreen3",});
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 3, 0, 16, 3, 1.5f, 4.0f, true, false);
        group.setTexturesToAvoid(new TerrainTexture[] { pathTextureNatural });
        group.setTexturesToAvoid(new TerrainTexture[] { textureBrownStones });
        doodadGroups.Add(group);
        
        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/",
            new string[] 
{
                    "PillarSandSet1"
                    });
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_Pillar,
            false, 16, 0, 3, 1, 5.0f, 20.0f);
        group.markedAsReachable = true;
        group.rotationSteps = 4;
        group.groundTexture = pathTextureNatural;
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/",
            new string[] 
{
                    "PillarSandSet2"
                    });

        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_Pillar,
            false, 12, 0, 1, 1, 5.0f, 20.0f, false, true);
        group.markedAsReachable = true;
        group.rotationSteps = 4;
        group.groundTexture = pathTextureNatural;
        doodadGroups.Add(group);

prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Rocks/",
            new string[]
{
                       "RockSet1", "RockSet2","RockSet3"
});
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_InnerRocks,
            false, 12, 0, 5, 3, 2.0f, 3.0f, true);
        group.markedAsReachable = true;
        group.groundTexture = pathTextureNatural;
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Rocks/",
            new string[] 
                {
                    "Rock1",
                    "Rock2",
                                        "Rock3",
                                        "Rock4",
                                        "Rock5"
                }
            );
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_Rock,
            false, 3, 2, 60, 5, 4.0f, 10.0f);
        group.groundTexture = textureBrownStones;
        group.setTexturesToAvoid(new TerrainTexture[] { pathTextureNatural });
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/",
    new string[]
        {
            "DesertTree1",
            "DesertTree2"
        }
    );
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_Tree,
             false, 2, 2, 12, 3, 4.0f, 5.0f, true);
        group.groundTexture = textureBrownStones;
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Ruins/",
            new string[] 
{
                    "PillarSand3", "PillarSand2"
                    });
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Desert_Pillar,
             false, 8, 0, 2, 1, 5.0f, 20.0f, true);
        group.markedAsReachable = true;
        group.groundTexture = pathTextureNatural;
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/",
    new string[]
{
"SpikeLarge", "SpikeMedium", "SpikeSmall"
});
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Spikes,
            false, 2, 1, 8, 2, 1.5f, 5);
        group.rotationRange = new Range3(new Vector3(-20,0,0), new Vector3(20,0,0));
        group.setTexturesToAvoid(new TerrainTexture[] { pathTextureNatural });
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Vases/",
    new string[]
        {
           "VaseSet1", "VaseSet2",  "VaseSet3",  "VaseSet4"
        }
    );
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Vase,
            true, 3, 1, 10, 1, 10.0f, 10.0f);
        doodadGroups.Add(group);


    }



    /// <summary>
    /// Path distortion 0.65, path holes closed, connectors not forced onto the path, single width.
    /// </summary>
    protected override void setupPath(){
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.65f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = false;
        pathOptions.doubleWidth = false;
    }

    /// <summary>
    /// Mob sizes differ from the fixed layout. mixedA has one or two snake warriors, and mixedB has
    /// three to four trolls plus one or two war trolls.
    /// </summary>
    protected override void setupShape(){
        
        MonsterMob mixedA = new MonsterMob(new MonsterUnit[] { 
            new MonsterUnit(pathSnakeDrake, 1,1, false),
            new MonsterUnit(pathSnakeWarrior, 1, 2, false)
        });

        MonsterMob snake = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathSnakeDrake, 1,0),
        });

        MonsterMob mixedB = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathTroll, 3, 4),
            new MonsterUnit(pathWarTroll, 1, 2)
        });

        MonsterMob dayMob = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathSnakeDrake, 1,1, true),
            new MonsterUnit(pathSnakeWarrior, 2, 3)
        });

        MonsterMob spawner = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathWarTroll,1,1,true),
            new MonsterUnit(pathTroll, 2, 3)
        });

        MapBlockTemplate startBlock = new MapBlockTemplate(4, 4, 4, 0);
        startBlock.maxChilds = 1;

        MapBlockTemplate platformBlock = new MapBlockTemplate(2, 3, 3, 0);

        MapBlockTemplate connectorBlock = new MapBlockTemplate(3, 2, 2, 0);
        connectorBlock.maxChilds = 0;
        connectorBlock.connectSize = 1;

        MapBlockTemplate containerBlock = new MapBlockTemplate(6, 6, 6, 0);

        MapBlockTemplate smallDeeps = new MapBlockTemplate(2, 4, 6, 12);
        smallDeeps.outlineDeeps = true;

        MapBlockTemplate buttonBlockA = new MapBlockTemplate(3, 4, 6, 12);
        buttonBlockA.outlineDeeps = true;
        buttonBlockA.maxChilds = 0;
        buttonBlockA.isButtonBlock = true;
        buttonBlockA.isShrineBlock = true;
                
        MapBlockTemplate deepsA = new MapBlockTemplate(3, 5, 6, 8);
        deepsA.borderTypes = new MapCellType[] { MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderVisible, MapCellType.BorderVisible};
        deepsA.outlineDeeps = true;

        MapBlockTemplate deepsB = new MapBlockTemplate(4, 5, 7, 6);
        deepsB.outlineDeeps = true;

        MapBlockTemplate deepsC = new MapBlockTemplate(6, 7, 8, 8);
        deepsC.outlineDeeps = true;

        MapBlockTemplate switchConnector = new MapBlockTemplate(4, 0, 2, 0);
        switchConnector.maxChilds = 1;
        switchConnector.connectSize = 1;
        switchConnector.connectOnOppositeFace = true;
        switchConnector.isGate = true;

        MapBlockTemplate doorConnector = new MapBlockTemplate(4, 0, 2, 0);
        doorConnector.outlineDeeps = true;
        doorConnector.maxChilds = 1;
        doorConnector.connectSize = 1;
        doorConnector.connectOnOppositeFace = true;
        doorConnector.isGate = true;

        // Even odds between 12 and 0. The value goes only to containerBlockC, the template for the
        // final section.
        int deepsConfigGiven = (UnityEngine.Random.value < 0.5f) ? 12 /*Up+Down*/ : 0;

        MapBlockTemplate smallBlock = new MapBlockTemplate(2, 2, 1, 12);
        smallBlock.maxChilds = 1;
        smallBlock.connectSize = 1;
        smallBlock.connectOnOppositeFace = true;
        smallBlock.isGate = true;

        MapBlockTemplate containerBlockC = new MapBlockTemplate(5, 5, 6, deepsConfigGiven);
                
        MapBlockTemplate buttonBlockB = new MapBlockTemplate(3, 3, 5, 8);
        buttonBlockB.outlineDeeps = true;
        buttonBlockB.isButtonBlock = true;
        buttonBlockB.maxChilds = 0;


        // Here bossBlock's fourth constructor argument is 0; everything else matches the bossBlock
        // of the fixed layout. It is appended to the section at shrineIndex, not added as a
        // section of its own.
        MapBlockTemplate bossBlock = new MapBlockTemplate(3, 5, 5, 0);
        bossBlock.connectSize = 2;
        bossBlock.maxChilds = 0;
        bossBlock.isShrineBlock = true;

        // The builder starts from startBlock. Each Add appends a section, and the code reads
        // builder.Last right after an Add to reach that section.
        LevelSectionBuilder builder = new LevelSectionBuilder(startBlock);

        int sectionCount = 3;
        // GetRandomAreas receives a pool that lists Platforms twice. The loop reads only indices 0
        // to sectionCount-1, so the list must hold at least sectionCount entries, and the appended
        // Boss entry at index sectionCount is never read.
        List<int> areas = GetRandomAreas(sectionCount, new int[] { Area.WalledDeeps, Area.Deeps, Area.Platforms, Area.Platforms });        
        areas.Add(Area.Boss); 

        // The result lies in 0 to sectionCount-1, so exactly one of the loop sections gets the
        // boss block and the shrine. This keeps shrineSection non-null.
        int shrineIndex = UnityEngine.Random.Range(0, sectionCount);
        LevelSection shrineSection = null;

        // One Key, one Lever and one None quest are registered before GetQuestSetup is called.
        // questTypes is indexed from 0 to sectionCount-1, so it must have at least sectionCount
        // entries.
        SetupQuest(LevelAbstract.QuestType.Key, 1);
        SetupQuest(LevelAbstract.QuestType.Lever, 1);
        SetupQuest(LevelAbstract.QuestType.None, 1);
        LevelAbstract.QuestType[] questTypes = GetQuestSetup(sectionCount);

        // Example trace with areas [Deeps, Platforms, WalledDeeps], shrineIndex 1 and questTypes
        // [Key, None, Lever]: Deeps section, then a switchConnector section with a door, then
        // Platforms with bossBlock appended, then WalledDeeps with buttonBlockB appended, then a
        // switchConnector section with a door, then containerBlockC.
        for (int i = 0; i < sectionCount; i++)
        {
            switch (areas[i])
            {
                case Area.WalledDeeps:
                    builder.Add(new MapBlockTemplate[] { deepsA, deepsA, containerBlock });
                    builder.AddMob(new MonsterMob[] { mixedB, mixedB, mixedA, mixedA });
                    break;
                case Area.Deeps:
                    builder.Add(new MapBlockTemplate[] { deepsA, deepsB, deepsB });
                    builder.AddMob(new MonsterMob[] { mixedB, mixedB, mixedA, mixedA, mixedA });
                    break;                
                case Area.Platforms:
                    builder.Add(new MapBlockTemplate[] { deepsC, deepsC });
                    builder.AddMob(new MonsterMob[] { mixedB, mixedB, mixedA, mixedA });
                    break;
            }            

            // bossBlock goes into the area section just added, so shrineSection is that area
            // section and not a separate section.
            if (i == shrineIndex)
            {
                builder.Last.Add(bossBlock);
                shrineSection = builder.Last;
            }

            // This runs after the shrine check, so a Lever's buttonBlockB comes after any
            // bossBlock in the same section. QuestType.None matches no case and adds no gate, so
            // the next area follows directly.
            switch (questTypes[i])
            {
                // The snake mob and standardKey are added before the connector section. The door
                // is then placed on the new switchConnector section, and the KeyQuest is tied to
                // that same section.
                case LevelAbstract.QuestType.Key:
                    builder.AddMob(new MonsterMob[] { snake });
                    builder.AddItem(standardKey);
                    builder.Add(new MapBlockTemplate[] { switchConnector });
                    questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", builder.Last, 4, 0, null));                    
                    quests.Add(new KeyQuest(standardKey,builder.Last));
                    break;
                // The button block is appended to the current area section and its
                // shuffleTemplates is turned off. The lever item goes on that area section, while
                // the door goes on the connector section added next. The door template here passes
                // 8, where the key door passes 4.
                case LevelAbstract.QuestType.Lever:
                    builder.Last.Add(buttonBlockB);
                    builder.Last.shuffleTemplates = false;
                    builder.AddMob(new MonsterMob[] { mixedB } );
                    questItemManager.buttons.Add(new QuestItemTemplate("Gameitems/Misc/SwitchDesert", builder.Last, 4, 0, null));
                    builder.Add(new MapBlockTemplate[] { switchConnector });
                    questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", builder.Last, 8, 0, null));
                    quests.Add(new LeverQuest(builder.Last));
                    break;
            }
        }

        // The final section uses containerBlockC, with either dayMob or spawner picked by
        // pickRandom. It is also the section stored in chestSection.
        builder.Add(new MapBlockTemplate[] { containerBlockC });
        builder.AddMob(new MonsterMob[] { pickRandom(new MonsterMob[] {dayMob,spawner}) });
        // shrineSection was set inside the loop, because shrineIndex always falls on one loop
        // iteration.
        questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineDesert", shrineSection, 8, 0, this.pathTextureNatural));
        chestSection = builder.Last;
        
        Game.SectionManager.InitSections(builder.Sections);
        sections = builder.Sections;
    }


    /// <summary>
    /// After the base music setup, this replaces the music event and sets a reverb zone path.
    /// </summary>
    protected override void setupMusic()
    {
        base.setupMusic();
        fmodMusicAsset = "event:/Act  I/rr_music_act1_dp";
        reverbZonePath = "DustyPathsReverbZone";
    }

}
