/*
 * Defines a desert level with a fixed layout by overriding LevelDesertBase setup hooks that fill
 * inherited fields: terrain textures, the gold drop range, doodad groups, path options, music and
 * the chain of map sections. setupTextures must run before setupDoodads and setupShape, because
 * both read pathTextureNatural and setupDoodads also reads textureBrownStones; if they ran
 * earlier, those fields would still be null. setupShape builds block templates and monster mobs,
 * chains three sections with a LevelSectionBuilder, and registers a shrine on the first section.
 * It marks the last section as chestSection and passes the section list to Game.SectionManager,
 * keeping the same list in sections.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class LevelDesertDemo : LevelDesertBase{
  /// <summary>
  /// Integer codes for the kinds of area. setupShape puts codes into a list that is shuffled, cut
  /// to sectionCount entries, and has Boss appended at the end.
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
    public LevelDesertDemo() : base()
    {
    }

    /// <summary>
    /// Builds four terrain textures and points both path texture fields at the same texturePathSand
    /// instance, so manmade and natural paths get the same texture. Only desert sand, brown stones
    /// and yellow sand are listed as natural textures, and the manmade list is empty. Desert sand
    /// is also the base texture.
    /// </summary>
    protected override void setupTextures()
    {
        materialName = "DesertMaterial";
        terrainName = "terrain";
        railMaterial = MapBlockMaterial.Manmade;
        texturedEmpty = true;

        textureDesertSand = new TerrainTexture(1, 1, new Vector2(3.0f/8.0f, 2.0f/8.0f), true, SoundType.Footstep_Gravel);
        textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Gravel);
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
    /// base.setupDrops runs first, so the goldDrop range of 5 to 15 set afterwards replaces any
    /// range the base set.
    /// </summary>
    protected override void setupDrops(){
        base.setupDrops();
        goldDrop = new Range(5.0f,15.0f);
    }

    /// <summary>
    /// Starts doodadGroups as a new list and adds nine groups in a fixed order. For each group it
    /// loads named prefabs from a desert folder, wraps them in a DoodadGroup, adjusts placement
    /// fields and appends the group. Reusing the prefabs and group locals is harmless, because each
    /// group is added before the locals are reassigned.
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
        // Foliage lists two textures to avoid, the path texture and brown stones, with one
        // setTexturesToAvoid call each.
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
        // The pillar sets are marked reachable, get rotationSteps of 4 and use the path texture as
        // groundTexture, like the rock sets and single pillars further down.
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
        // Loose rocks differ from the pillar and rock-set groups: they use brown stones as
        // groundTexture and list the path texture as one to avoid.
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
        // Spikes may tilt between -20 and 20 on the x axis only; y and z stay at 0.
        group.rotationRange = new Range3(new Vector3(-20,0,0), new Vector3(20,0,0));
        group.setTexturesToAvoid(new TerrainTexture[] { pathTextureNatural });
        doodadGroups.Add(group);

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Vases/",
    new string[]
        {
           "VaseSet1", "VaseSet2",  "VaseSet3",  "VaseSet4"
        }
    );
        // Vases are the only group in this method built with true as the fourth constructor
        // argument.
        group = new DoodadGroup(prefabs, MapBlockMaterial.Natural, DoodadCategory.Vase,
            true, 3, 1, 10, 1, 10.0f, 10.0f);
        doodadGroups.Add(group);


    }



    /// <summary>
    /// Path settings: distortion 0.65, path holes closed, no forced path through connectors, single
    /// width.
    /// </summary>
    protected override void setupPath(){
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.65f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = false;
        pathOptions.doubleWidth = false;
    }

    /// <summary>
    /// Creates every mob and template as a local, then builds three sections in fixed order. The
    /// first holds deepsB, bossBlock and deepsA, the second deepsC, and the third containerBlockC
    /// with the spawner mob. AddMob is called after each Add with that section's mobs.
    /// </summary>
    protected override void setupShape(){
        
        MonsterMob mixedA = new MonsterMob(new MonsterUnit[] { 
            new MonsterUnit(pathSnakeDrake, 1,1, false),
            new MonsterUnit(pathSnakeWarrior, 2, 2, false)
        });

        MonsterMob snake = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathSnakeDrake, 1,0),
        });

        MonsterMob mixedB = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit(pathTroll, 3, 3),
            new MonsterUnit(pathWarTroll, 2, 2)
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

        // Decided once per call with even odds. containerBlockC is the only template that receives
        // it, so its fourth constructor argument is either 12 or 0.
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


        // bossBlock has connectSize 2 and maxChilds 0, and is flagged as a shrine block. It is
        // placed inside the first section, not at the end of the chain.
        MapBlockTemplate bossBlock = new MapBlockTemplate(3, 5, 5, 16);
        bossBlock.connectSize = 2;
        bossBlock.maxChilds = 0;
        bossBlock.isShrineBlock = true;

        LevelSectionBuilder builder = new LevelSectionBuilder(startBlock);

        // The shuffled areas list and questSetup are computed here, but the section order
        // below is fixed and uses neither of them.
        List<int> areas = new List<int>();
        areas.AddRange(new int[] { Area.WalledDeeps, Area.Platforms });
        GeneralHelper.Shuffle(areas);
        int sectionCount = 2;
        areas = areas.GetRange(0, sectionCount);
        areas.Add(Area.Boss);

        int shortcutIndex = 0;

        LevelSection shrineSection = null;

        LevelAbstract.QuestType[] questSetup = GetQuestSetup(sectionCount);
        
        builder.Add(new MapBlockTemplate[] { deepsB, bossBlock, deepsA });
        builder.AddMob(new MonsterMob[] { mixedB, mixedB, mixedA });

        // shuffleTemplates is set to false on the first section. Last is copied into shrineSection
        // right after the first Add; later Adds change Last, so doing this afterwards would pick
        // the wrong section.
        builder.Last.shuffleTemplates = false;
        shrineSection = builder.Last;

        builder.Add(new MapBlockTemplate[] { deepsC});
        builder.AddMob(new MonsterMob[] { mixedB, mixedA });

        builder.Add(new MapBlockTemplate[] { containerBlockC});
        builder.AddMob(new MonsterMob[] { spawner });

        // Registers the shrine on the first section, using the natural path texture. chestSection
        // is then taken from Last, which at this point is the containerBlockC section.
        questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineDemo", shrineSection, 8, 0, this.pathTextureNatural));
        chestSection = builder.Last;

        // InitSections gets builder.Sections, and the same list is stored in sections.
        Game.SectionManager.InitSections(builder.Sections);
        sections = builder.Sections;
    }

   

    /// <summary>
    /// base.setupMusic runs first, so the music event set here replaces the base value.
    /// </summary>
    protected override void setupMusic()
    {
        base.setupMusic();
        fmodMusicAsset = "event:/Act  I/rr_music_act1_dp";
    }

}
