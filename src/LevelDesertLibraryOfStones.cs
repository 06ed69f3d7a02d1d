/*
 * Defines an end-boss desert level made of manmade blocks. Setup calls the base setup and then
 * changes the terrain height settings and the end-boss flag. The setup hooks give it its own
 * textures with a castle floor for manmade paths, a drop table registered directly with
 * Game.DropManager, boss lighting and music, and a hall and bone doodads. setupShape chains a
 * start block, a boss-area section, and a final unshuffled section that holds the boss mob and
 * becomes chestSection.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


public class LevelDesertLibraryOfStones : LevelDesertBase{

    SpawnerGroup skeletonSpawner;
    SpawnerGroup houseGroup;
    TerrainTexture textureCastleFloor;

    public LevelDesertLibraryOfStones() : base()
    {
    }
    
    /// <summary>
    /// The base setup runs first, so heightFactor, heightPersistence and isEndBossLevel set
    /// afterwards replace the base values.
    /// </summary>
    public override void Setup()
    {
        base.Setup();
        heightFactor = 1f;
        heightPersistence = 0.01f;
        isEndBossLevel = true;
    }

    /// <summary>
    /// Manmade paths use the castle floor and natural paths use path sand. Desert sand is in both
    /// the natural and manmade lists and is also the base texture. textureCastleFloor is a field of
    /// this class and takes index 3.
    /// </summary>
    protected override void setupTextures()
    {
        materialName = "DesertMaterial";
        terrainName = "terrainDesert";
        railMaterial = MapBlockMaterial.Manmade;
        texturedEmpty = true;

        textureDesertSand = new TerrainTexture(1, 1, new Vector2(3.0f/8.0f, 2.0f/8.0f), true, SoundType.Footstep_Sand);
        textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0.0f, 0), false, SoundType.Footstep_Concrete);
        textureCastleFloor = new TerrainTexture(3, 0.4f, new Vector2(0f, 1f/2), false, SoundType.Footstep_Concrete);
        texturePathSand = new TerrainTexture(4, 0.3f, new Vector2(1.0f/2, 0.0f), false, SoundType.Footstep_Gravel);

        pathTextureManmade = textureCastleFloor;
        pathTextureNatural = texturePathSand;
                         
        naturalTextures = new TerrainTexture[] {
            textureDesertSand,textureBrownStones,texturePathSand
        };

        manmadeTextures = new TerrainTexture[] { 
        textureDesertSand, textureCastleFloor
    };

        baseTexture = textureDesertSand;

    }


    /// <summary>
    /// base.setupDrops is not called. This method registers three drop templates with
    /// Game.DropManager itself: nothing, gold for destructibles, and health globes for enemies. It
    /// then sets the gold range to 5 to 20.
    /// </summary>
    protected override void setupDrops()
    {
                
        Game.DropManager.Add(new DropTemplate(DropType.Nothing, 1));
        Game.DropManager.Add(new DropTemplate(DropType.Gold, 0.4f, 0, new GameTag[] { GameTag.Destructible },
            Game.AssetLibrary.Get("Gameitems/GoldRunes/CoinSpawner", "Models/")));
        Game.DropManager.Add(new DropTemplate(DropType.Health, 0.5f, 0.05f, new GameTag[] { GameTag.Enemy }, Game.AssetLibrary.Get("Gameitems/HealthItems/HealthGlobe", "Models/")));
        
        //On Destory Gold        
        goldDrop = new Range(5.0f, 20.0f);
    }

    protected override void setupLight()
    {
        globalLight = "GlobalLightDesertBoss";
        playerLight = "PlayerLightDesert";
    }    

    /// <summary>
    /// Sets the ambient sound, music event and reverb zone without calling base.setupMusic.
    /// </summary>
    protected override void setupMusic()
    {
        ambientSound = "Sounds/Sfx/Atmos/LibraryOfStones";
        fmodMusicAsset = "event:/Act  I/rr_music_act1_los";
        reverbZonePath = "LibraryOfStonesReverbZone";
    }

    /// <summary>
    /// Only two doodad groups, both for manmade ground: one centered boss hall, and bone piles.
    /// </summary>
    protected override void setupDoodads()
    {
        doodadGroups = new List<DoodadGroup>();

        GameObject[] prefabs;
        DoodadGroup group;

        prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/",
    new string[]
        {
           "BossLevelHall"
        }
    );

// The hall uses rotationSteps 1 and isCentered, and is marked reachable.
group = new DoodadGroup(prefabs, MapBlockMaterial.Manmade, DoodadCategory.Desert_CityRuins,
    false, 20, 0, 1, 1, 1.0f, 1);
group.rotationSteps = 1;
group.isCentered = true;
group.markedAsReachable = true;
doodadGroups.Add(group);

prefabs = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/",
    new string[]
        {
            "Bones1",
            "Bones2",
            "Bones3"
        }
    );
group = new DoodadGroup(prefabs, MapBlockMaterial.Manmade, DoodadCategory.Rubbish,
    false, 2, 1, 7, 7, 1.2f, 3f, true);
doodadGroups.Add(group);


    }



    /// <summary>
    /// Unlike the other desert levels, forcePathTroughConnector is true here.
    /// </summary>
    protected override void setupPath()
    {
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.65f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = true;
        pathOptions.doubleWidth = false;
    }

    /// <summary>
    /// Every template uses the manmade material and 20 as its fourth constructor argument.
    /// platformBlock is built but not added to the builder.
    /// </summary>
    protected override void setupShape()
    {
        MonsterMob boss = new MonsterMob(new MonsterUnit[] {
            new MonsterUnit("Units/Enemys/Bosses/BossShaman", 1,1,true),
        });

        //Starting Zone
        MapBlockTemplate startBlock = new MapBlockTemplate(2, 2, 0, 20);
        startBlock.material = MapBlockMaterial.Manmade;
        // Of the four connector chances, only the third is non-zero.
        startBlock.connectorChances = new float[] { 0f, 0, 1, 0};
        startBlock.outlineDeeps = true;
        startBlock.maxChilds = 1;

        MapBlockTemplate platformBlock = new MapBlockTemplate(2, 3, 0, 20);
        platformBlock.material = MapBlockMaterial.Manmade;
        platformBlock.outlineDeeps = true;
        platformBlock.connectOnOppositeFace = true;
        
        MapBlockTemplate bossArea = new MapBlockTemplate(4, 0, 0, 20);
        bossArea.material = MapBlockMaterial.Manmade;
        bossArea.connectOnOppositeFace = true;
        bossArea.outlineDeeps = true;
        
        MapBlockTemplate bossAreaB = new MapBlockTemplate(8, 8, 0, 20);
        bossAreaB.material = MapBlockMaterial.Manmade;
        bossAreaB.outlineDeeps = true;
        bossAreaB.connectSize = 3;
        
        MapBlockTemplate finalArea = new MapBlockTemplate(6, 3, 0, 20);
        finalArea.material = MapBlockMaterial.Manmade;
        finalArea.outlineDeeps = true;
        finalArea.connectSize = 3;
        finalArea.maxChilds = 0;


        LevelSectionBuilder builder = new LevelSectionBuilder(startBlock);

        builder.Add(new MapBlockTemplate[] { bossArea });

        // The last section keeps bossAreaB followed by three finalArea blocks, with shuffling
        // turned off. The boss mob is added straight to this section's mobs list, and the section
        // is stored as chestSection.
        builder.Add(new MapBlockTemplate[] { bossAreaB, finalArea, finalArea, finalArea });
        builder.Last.shuffleTemplates = false;
        builder.Last.mobs.Add(boss);
        chestSection = builder.Last;
        Game.SectionManager.InitSections(builder.Sections);
        sections = builder.Sections;
    }

}
