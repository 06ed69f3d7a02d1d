/*
 * Configures the forest end-boss level: isEndBossLevel is set, heightFactor is lower than in the
 * temple level, the four forest textures are reused, and the doodad set is sparse and includes a
 * fountain prefab. setupShape draws no random areas and sets up no quests. It chains a start
 * block, a gate section holding this level's only door, and a final unshuffled arena section of
 * three templates. The single boss mob and the chest go in that arena.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelForestTheMagicFountain : LevelForestBase
{
  public LevelForestTheMagicFountain()
  {
  }

  /// <summary>
  /// Base setup runs first, so the height values and the end-boss flag set after it take
  /// precedence.
  /// </summary>
  public override void Setup()
  {
    base.Setup();
    heightFactor = 2f;
    heightPersistence = 0.5f;
    isEndBossLevel = true;
  }

  protected override void setupDrops()
  {
    base.setupDrops();
  }

  /// <summary>
  /// Same texture layout as the temple level: brown earth serves only as the natural path texture,
  /// and stones double as the manmade path texture.
  /// </summary>
  protected override void setupTextures()
  {
    materialName = "WoodMaterial";
    terrainName = "terrainForest";
    railMaterial = MapBlockMaterial.Manmade;
    texturedEmpty = true;
    textureGreenLeafs = new TerrainTexture(1, 1f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Grass);
    textureStones = new TerrainTexture(2, 0.7f, new Vector2(0.0f, 0.5f), false, SoundType.Footstep_Concrete);
    textureBrightGras = new TerrainTexture(3, 0.25f, new Vector2(0.5f, 0.0f), false, SoundType.Footstep_Grass);
    textureBrownEarth = new TerrainTexture(4, 0.3f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Gravel);
    pathTextureManmade = textureStones;
    pathTextureNatural = textureBrownEarth;
    naturalTextures = new TerrainTexture[2]
    {
      textureGreenLeafs,
      textureBrightGras
    };
    manmadeTextures = new TerrainTexture[3]
    {
      textureGreenLeafs,
      textureStones,
      textureBrightGras
    };
    baseTexture = textureGreenLeafs;
  }

  /// <summary>
  /// One pair of locals is reused for every group. Reassigning doodadModels and doodadGroup after
  /// Add leaves the groups already in the list unchanged, since the list keeps its own references.
  /// </summary>
  protected override void setupDoodads()
  {
    doodadGroups = new List<DoodadGroup>();
    GameObject[] doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "GroundPlants1", "GroundPlants2");
    DoodadGroup doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Both, DoodadCategory.Foliage, true, 5, 0, 5, 3, 3f, 4f, false, false);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "GroundPlants1", "GroundPlants2");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 3, 0, 5, 3, 3f, 4f, false, false);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Fountain/", "FountainSet");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Both, DoodadCategory.Forest_StoneBlocks, true, 16, 0, 1, 1, 99f, 99f, false, true);
    doodadGroup.markedAsReachable = true;
    doodadGroup.isCentered = true;
    doodadGroup.rotationSteps = 1;
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "TreeGreen1", "TreeGreen2");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Natural, DoodadCategory.Tree, false, 3, 2, 2, 3, 2f, 4f, false, true);
    doodadGroup.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "TreeBlue1", "TreeBlue2");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Natural, DoodadCategory.Tree, false, 3, 2, 3, 3, 2f, 4f, false, true);
    doodadGroup.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Rocks/", "Rock1", "Rock2", "Rock3", "Rock4", "Rock5");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Natural, DoodadCategory.Rock, false, 2, 1, 30, 3, 2f, 4f, false, true);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "LargePlant1", "LargePlant2");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Both, DoodadCategory.Forest_LargePlant, true, 3, 2, 3, 3, 3f, 4f, false, true);
    doodadGroup.groundTexture = textureGreenLeafs;
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "CurledRoots");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Both, DoodadCategory.Foliage, true, 3, 0, 20, 3, 2f, 3f, false, false);
    doodadGroups.Add(doodadGroup);
    doodadModels = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "BluePlant1", "BluePlant2");
    doodadGroup = new DoodadGroup(doodadModels, MapBlockMaterial.Both, DoodadCategory.Foliage, true, 2, 1, 10, 6, 2f, 3f, false, true);
    doodadGroups.Add(doodadGroup);
  }

  protected override void setupPath()
  {
    pathOptions = new PathOptions();
    pathOptions.pathDistortion = 0.2f;
    pathOptions.closePathHoles = true;
    pathOptions.forcePathTroughConnector = false;
    pathOptions.doubleWidth = false;
  }

  protected override void setupShape()
  {
    MonsterUnit[] monsterUnitArray = new MonsterUnit[1]
    {
      new MonsterUnit("Units/Enemys/Bosses/SatyrBoss", 1, 1, true)
    };
    MonsterMob finalBossMonster = new MonsterMob(monsterUnitArray);
    MapBlockTemplate startBlock = new MapBlockTemplate(2, 3, 4, 0);
    // Only the third of the four entries is non-zero. Elsewhere the third index is also the one
    // reserved in naturalBlock6x1.expandingReserved and the only BorderVisible entry of
    // arenaBlock8x4.
    startBlock.connectorChances = new float[4]
    {
      0.0f,
      0.0f,
      1f,
      0.0f
    };
    startBlock.maxChilds = 1;
    MapBlockTemplate ghost2 = new MapBlockTemplate(2, 2, 0, 16);
    ghost2.material = MapBlockMaterial.Manmade;
    ghost2.connectSize = 3;
    ghost2.connectOnOppositeFace = true;
    MapBlockTemplate arenaBlock8x2 = new MapBlockTemplate(8, 2, 0, 16);
    arenaBlock8x2.material = MapBlockMaterial.Manmade;
    arenaBlock8x2.connectOnOppositeFace = true;
    MapBlockTemplate arenaBlock8x4 = new MapBlockTemplate(8, 4, 0, 16);
    arenaBlock8x4.borderTypes = new MapCellType[4]
    {
      MapCellType.BorderHidden,
      MapCellType.BorderHidden,
      MapCellType.BorderVisible,
      MapCellType.BorderHidden
    };
    arenaBlock8x4.material = MapBlockMaterial.Manmade;
    arenaBlock8x4.connectOnOppositeFace = true;
    MapBlockTemplate naturalBlock6x1 = new MapBlockTemplate(6, 1, 0, 0);
    naturalBlock6x1.expandingReserved = new int[4]
    {
      0,
      0,
      1,
      0
    };
    naturalBlock6x1.material = MapBlockMaterial.Natural;
    naturalBlock6x1.connectOnOppositeFace = true;
    LevelSectionBuilder levelSectionBuilder = new LevelSectionBuilder(startBlock);
    levelSectionBuilder.Add(ghost2);
    // The door is bound to the ghost2 section, which is Last right after its Add, so it lies
    // between the start block and the arena.
    questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
    // The arena is one section of three templates with shuffling turned off; the boss mob is added
    // to it, and it also becomes chestSection.
    levelSectionBuilder.Add(arenaBlock8x2, arenaBlock8x4, naturalBlock6x1);
    levelSectionBuilder.Last.shuffleTemplates = false;
    levelSectionBuilder.AddMob(finalBossMonster);
    this.chestSection = levelSectionBuilder.Last;
    // SectionManager receives the same Sections list that is then stored in sections.
    Game.SectionManager.InitSections(levelSectionBuilder.Sections);
    this.sections = levelSectionBuilder.Sections;
  }

  protected override void setupMusic()
  {
    ambientSound = "Sounds/Sfx/Atmos/TheMagicFountain";
    fmodMusicAsset = "event:/Act II/rr_music_act2_tmf";
    reverbZonePath = "TheMagicFountainReverbZone";
  }

  private static class Area
  {
    public const int WaterWood = 0;
    public const int Temple = 1;
    public const int Boss = 2;
  }
}
