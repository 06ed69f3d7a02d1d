/*
 * Configures a randomly built forest level: terrain height, lighting, ground textures, decoration
 * groups, path options, audio, and the chain of map sections with its monsters, quests and doors.
 * setupDoodads reads the texture fields that setupTextures assigns, both for ground textures and
 * for avoid lists, so texture setup has to come first. setupShape draws two random area kinds and
 * lays out each area's block templates and mobs. After each area it appends a key, button or plain
 * gate, chosen by the quest setup and by the next area. It ends with a boss gate and a hall that
 * holds the boss mob and the chest.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelForestTempleInTheWoods : LevelForestBase
{
  /// <summary>
  /// Base setup runs first, so the height values assigned after it replace whatever the base
  /// assigns.
  /// </summary>
  public override void Setup()
  {
    base.Setup();
    heightFactor = 5f;
    heightPersistence = 0.2f;
  }

  protected override void setupLight()
  {
    globalLight = "GlobalLightForest";
    playerLight = "PlayerLightForest";
  }

  protected override void setupDrops()
  {
    base.setupDrops();
  }

  /// <summary>
  /// The same four instances fill every slot. A texture reached through pathTextureManmade or
  /// pathTextureNatural is therefore the very object held in textureStones or textureBrownEarth.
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
    // textureBrownEarth is in neither array; this level uses it only as the natural path texture.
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
  /// Rebuilds doodadGroups from scratch, one group per prefab set. Many groups read textureStones,
  /// textureGreenLeafs or the path textures, so this depends on setupTextures having assigned them
  /// first.
  /// </summary>
  protected override void setupDoodads()
  {
    doodadGroups = new List<DoodadGroup>();
    GameObject[] prefabs1 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Stones/", "StoneFloorEmpty");
    DoodadGroup group1 = new DoodadGroup(prefabs1, MapBlockMaterial.Natural, DoodadCategory.Isle, false, 4, 0, 5, 8, 2f, 3f, true, false);
    // Stone floor pieces are marked reachable and take textureStones as their ground texture,
    // which is the same object as pathTextureManmade.
    group1.markedAsReachable = true;
    group1.groundTexture = textureStones;
    doodadGroups.Add(group1);
    GameObject[] prefabs2 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "TreeGreen1", "TreeGreen2");
    DoodadGroup group2 = new DoodadGroup(prefabs2, MapBlockMaterial.Natural, DoodadCategory.Tree, false, 3, 1, 25, 4, 2f, 4f, false, true);
    group2.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(group2);
    GameObject[] prefabs3 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "TreeBlue1", "TreeBlue2");
    DoodadGroup group3 = new DoodadGroup(prefabs3, MapBlockMaterial.Natural, DoodadCategory.Tree, false, 3, 1, 20, 3, 2f, 4f, false, true);
    group3.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(group3);
    GameObject[] prefabs4 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Rocks/", "Rock1", "Rock2", "Rock3", "Rock4", "Rock5");
    DoodadGroup group4 = new DoodadGroup(prefabs4, MapBlockMaterial.Natural, DoodadCategory.Rock, false, 2, 1, 50, 3, 2f, 4f, false, true);
    // Rocks avoid textureStones, the manmade path texture, as well as the natural path texture.
    group4.setTexturesToAvoid(pathTextureNatural, textureStones);
    doodadGroups.Add(group4);
    GameObject[] prefabs5 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Stones/", "StoneLampSet1");
    DoodadGroup group5 = new DoodadGroup(prefabs5, MapBlockMaterial.Manmade, DoodadCategory.Forest_StoneLamps, false, 18, 0, 2, 1, 5f, 5f, false, true);
    group5.rotationSteps = 4;
    group5.isCentered = true;
    group5.markedAsReachable = true;
    doodadGroups.Add(group5);
    GameObject[] prefabs6 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Stones/", "StoneBlock", "StoneRelic");
    DoodadGroup group6 = new DoodadGroup(prefabs6, MapBlockMaterial.Both, DoodadCategory.Forest_StoneBlocks, false, 10, 0, 10, 2, 4f, 5f, false, true);
    doodadGroups.Add(group6);
    GameObject[] prefabs7 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "LargePlant1", "LargePlant2");
    DoodadGroup group7 = new DoodadGroup(prefabs7, MapBlockMaterial.Manmade, DoodadCategory.Forest_LargePlant, false, 2, 1, 25, 3, 3f, 4f, false, true);
    group7.groundTexture = textureGreenLeafs;
    doodadGroups.Add(group7);
    // Loads the same large plant prefabs as group7 for a second group on natural blocks; group7
    // covers manmade blocks and sets a ground texture instead of avoid textures.
    GameObject[] prefabs8 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "LargePlant1", "LargePlant2");
    DoodadGroup group8 = new DoodadGroup(prefabs8, MapBlockMaterial.Natural, DoodadCategory.Forest_LargePlant, false, 2, 0, 10, 3, 3f, 4f, false, true);
    group8.setTexturesToAvoid(pathTextureNatural, textureStones);
    doodadGroups.Add(group8);
    GameObject[] prefabs9 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "Rootage");
    DoodadGroup group9 = new DoodadGroup(prefabs9, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 3, 1, 30, 3, 2f, 3f, false, false);
    group9.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(group9);
    GameObject[] prefabs10 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "CurledRoots");
    DoodadGroup group10 = new DoodadGroup(prefabs10, MapBlockMaterial.Both, DoodadCategory.Foliage, false, 3, 0, 40, 6, 2f, 3f, false, false);
    group10.setTexturesToAvoid(textureBrightGras);
    doodadGroups.Add(group10);
    GameObject[] prefabs11 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "GroundPlants1", "GroundPlants2");
    DoodadGroup group11 = new DoodadGroup(prefabs11, MapBlockMaterial.Both, DoodadCategory.Foliage, false, 5, 0, 60, 3, 3f, 4f, false, false);
    doodadGroups.Add(group11);
    GameObject[] prefabs12 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "BluePlant1", "BluePlant2");
    DoodadGroup group12 = new DoodadGroup(prefabs12, MapBlockMaterial.Both, DoodadCategory.Foliage, false, 2, 0, 60, 6, 2f, 3f, false, true);
    // Since pathTextureManmade is textureStones, this list names two distinct textures: brown
    // earth and stones.
    group12.setTexturesToAvoid(pathTextureNatural, pathTextureManmade, textureStones);
    doodadGroups.Add(group12);
    GameObject[] prefabs13 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", "Mushrooms");
    DoodadGroup group13 = new DoodadGroup(prefabs13, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 2, 0, 3, 2, 1f, 2f, false, true);
    group13.setTexturesToAvoid(pathTextureNatural, textureStones);
    doodadGroups.Add(group13);
    GameObject[] prefabs14 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Stones/", "Relic1", "Relic2", "Relic3");
    DoodadGroup group14 = new DoodadGroup(prefabs14, MapBlockMaterial.Manmade, DoodadCategory.Forest_Relics, true, 2, 0, 4, 4, 1.3f, 2f, true, true);
    doodadGroups.Add(group14);
    GameObject[] prefabs15 = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Vases/", "Vase1", "Vase2", "Vase3", "Vase4");
    DoodadGroup group15 = new DoodadGroup(prefabs15, MapBlockMaterial.Both, DoodadCategory.Vase, true, 1, 1, 7, 3, 0.8f, 1.8f, true, true);
    group15.setTexturesToAvoid(pathTextureNatural);
    doodadGroups.Add(group15);
  }

  /// <summary>
  /// Unlike the fountain level, this level sets forcePathTroughConnector to true.
  /// </summary>
  protected override void setupPath()
  {
    pathOptions = new PathOptions();
    pathOptions.pathDistortion = 0.3f;
    pathOptions.closePathHoles = true;
    pathOptions.forcePathTroughConnector = true;
    pathOptions.doubleWidth = false;
  }

  protected override void setupMusic()
  {
    ambientSound = "Sounds/Sfx/Atmos/TempleInTheWoods";
    fmodMusicAsset = "event:/Act II/rr_music_act2_titw";
    reverbZonePath = "TempleInTheWoodsReverbZone";
  }

  /// <summary>
  /// Worked example with amount 2, areas [Temple, WaterWood, Boss], blockWithShrine 1 and quests
  /// [Key, Button]. Index 0 adds the temple blocks, then templeGate with guard and key, then a
  /// second templeGate with the door. Index 1 adds the water-wood blocks plus the shrine block,
  /// then the button section and templeGate, because the next entry is Boss. The boss gate and hall
  /// follow.
  /// </summary>
  protected override void setupShape()
  {
    // Mobs are built up front and reused: the same MonsterMob instance can go into several AddMob
    // calls, as monsterMob2 and monsterMob3 do below.
    MonsterUnit[] monsterUnitArray1 = new MonsterUnit[1]
    {
      new MonsterUnit(pathSatyrClawFighter, 2, 3)
    };
    MonsterMob monsterMob2 = new MonsterMob(monsterUnitArray1);
    MonsterUnit[] monsterUnitArray2 = new MonsterUnit[2]
    {
      new MonsterUnit(pathSatyrMage, 2, 2),
      new MonsterUnit(pathSatyrClawFighter, 2, 2)
    };
    MonsterMob monsterMob3 = new MonsterMob(monsterUnitArray2);
    MonsterUnit[] monsterUnitArray3 = new MonsterUnit[2]
    {
      new MonsterUnit(pathSatyrRager, 1, 2),
      new MonsterUnit(pathSatyrClawFighter, 2, 2)
    };
    MonsterMob monsterMob4 = new MonsterMob(monsterUnitArray3);
    // monsterMob5 is a single-unit mob, used only as the guard placed with each key.
    MonsterUnit[] monsterUnitArray4 = new MonsterUnit[1]
    {
      new MonsterUnit(pathSatyrRager, 1, 0)
    };
    MonsterMob monsterMob5 = new MonsterMob(monsterUnitArray4);
    // monsterMob6 and monsterMob7 are used only in the final hall, where one of them is picked.
    MonsterUnit[] monsterUnitArray5 = new MonsterUnit[2]
    {
      new MonsterUnit(pathSatyrMage, 1, 1, true),
      new MonsterUnit(pathSatyrClawFighter, 2, 3)
    };
    MonsterMob monsterMob6 = new MonsterMob(monsterUnitArray5);
    MonsterUnit[] monsterUnitArray6 = new MonsterUnit[2]
    {
      new MonsterUnit(pathSatyrRager, 1, 1, true),
      new MonsterUnit(pathSatyrClawFighter, 2, 3)
    };
    MonsterMob monsterMob7 = new MonsterMob(monsterUnitArray6);
    MapBlockTemplate mapBlockTemplate1 = new MapBlockTemplate(3, 3, 4, 0);
    mapBlockTemplate1.connectSize = 2;
    mapBlockTemplate1.maxChilds = 1;
    MapBlockTemplate template1 = new MapBlockTemplate(3, 3, 3, 8);
    template1.maxChilds = 0;
    MapBlockTemplate mapBlockTemplate2 = new MapBlockTemplate(3, 3, 3, 8);
    MapBlockTemplate waterWoodBlock = new MapBlockTemplate(6, 6, 7, 5);
    // mapBlockTemplate3 is the gate whenever a water-wood area is followed by another water-wood
    // area, in both the key branch and the plain branch.
    MapBlockTemplate mapBlockTemplate3 = new MapBlockTemplate(3, 1, 2, 0);
    mapBlockTemplate3.connectSize = 1;
    mapBlockTemplate3.isGate = true;
    MapBlockTemplate templeRoom = new MapBlockTemplate(4, 3, new int[4], new int[4]
    {
      0,
      0,
      16,
      16
    });
    templeRoom.borderTypes = new MapCellType[4]
    {
      MapCellType.BorderVisible,
      MapCellType.BorderVisible,
      MapCellType.BorderHidden,
      MapCellType.BorderHidden
    };
    templeRoom.material = MapBlockMaterial.Manmade;
    templeRoom.heightThreshold = 1f;
    MapBlockTemplate templeDeadEnd = new MapBlockTemplate(4, 4, new int[4], new int[4]
    {
      0,
      0,
      16,
      16
    });
    templeDeadEnd.borderTypes = new MapCellType[4]
    {
      MapCellType.BorderVisible,
      MapCellType.BorderVisible,
      MapCellType.BorderHidden,
      MapCellType.BorderHidden
    };
    templeDeadEnd.material = MapBlockMaterial.Manmade;
    templeDeadEnd.maxChilds = 0;
    templeDeadEnd.heightThreshold = 1f;
    MapBlockTemplate templeCorridor = new MapBlockTemplate(2, 4, 0, 20);
    templeCorridor.material = MapBlockMaterial.Manmade;
    templeCorridor.maxChilds = 1;
    templeCorridor.connectOnOppositeFace = true;
    templeCorridor.heightThreshold = 1f;
    MapBlockTemplate templeHall = new MapBlockTemplate(6, 6, 0, 20);
    templeHall.material = MapBlockMaterial.Manmade;
    templeHall.heightThreshold = 1f;
    // templeGate is the fallback gate. It serves key quests outside water-wood pairs, button
    // quests not leading to water-wood, water-wood leading to temple or boss, and temple leading
    // to boss.
    MapBlockTemplate templeGate = new MapBlockTemplate(2, 0, 0, 0);
    templeGate.material = MapBlockMaterial.Manmade;
    templeGate.connectSize = 3;
    templeGate.connectOnOppositeFace = true;
    templeGate.heightThreshold = 1f;
    templeGate.isGate = true;
    // The button and plain branches choose waterWoodGate whenever the next area is water-wood. The
    // key branch uses templeGate instead unless both areas are water-wood.
    MapBlockTemplate waterWoodGate = new MapBlockTemplate(2, 0, 3, 0);
    waterWoodGate.connectSize = 3;
    waterWoodGate.connectOnOppositeFace = true;
    waterWoodGate.isGate = true;
    MapBlockTemplate shrineBlock = new MapBlockTemplate(2, 2, 0, 20);
    shrineBlock.material = MapBlockMaterial.Manmade;
    shrineBlock.connectSize = 1;
    shrineBlock.maxChilds = 0;
    shrineBlock.isShrineBlock = true;
    MapBlockTemplate buttonGateBlock = new MapBlockTemplate(6, 6, 0, 20);
    buttonGateBlock.material = MapBlockMaterial.Manmade;
    buttonGateBlock.connectSize = 3;
    buttonGateBlock.isGate = true;
    MapBlockTemplate buttonBlock = new MapBlockTemplate(2, 2, 0, 20);
    buttonBlock.material = MapBlockMaterial.Manmade;
    buttonBlock.maxChilds = 0;
    buttonBlock.isButtonBlock = true;
    buttonBlock.connectSize = 1;
    MapBlockTemplate bossGate = new MapBlockTemplate(2, 1, 0, 20);
    bossGate.material = MapBlockMaterial.Manmade;
    bossGate.maxChilds = 1;
    bossGate.connectOnOppositeFace = true;
    bossGate.heightThreshold = 1f;
    bossGate.isGate = true;
    bossGate.connectSize = 3;
    // The builder opens with a section from mapBlockTemplate1, then one from mapBlockTemplate2,
    // before any random area.
    LevelSectionBuilder levelSectionBuilder = new LevelSectionBuilder(mapBlockTemplate1);
    levelSectionBuilder.Add(mapBlockTemplate2);
    int amount = 2;
    // Draws one area kind per slot, given as Area values. Appending Area.Boss lets areas[index +
    // 1] read the boss section after the last area, so the lookahead below stays in range.
    List<int> areas = GetRandomAreas(amount, Area.Temple, Area.Temple, Area.Temple, Area.WaterWood);
    areas.Add(Area.Boss);
    // The int overload of Range excludes the upper bound, so this picks index 0 or 1. Because the
    // loop visits every index, levelSection is always set before the shrine is added after it.
    int blockWithShrine = UnityEngine.Random.Range(0, amount);
    LevelSection levelSection = null;
    // Both quest types are registered before GetQuestSetup runs. The loop reads questSetup[index]
    // for every index below amount, so the returned array needs at least amount entries.
    SetupQuest(LevelAbstract.QuestType.Key);
    SetupQuest(LevelAbstract.QuestType.Button);
    LevelAbstract.QuestType[] questSetup = GetQuestSetup(amount);
    for (int index = 0; index < amount; ++index)
    {
      switch (areas[index])
      {
        case Area.WaterWood:
          levelSectionBuilder.Add(mapBlockTemplate2, waterWoodBlock, waterWoodBlock, template1);
          // The third mob is picked from monsterMob3, monsterMob4 and a nested pick that is itself
          // one of those two.
          levelSectionBuilder.AddMob(monsterMob2, monsterMob2, pickRandom(monsterMob3, monsterMob4, pickRandom(monsterMob3, monsterMob4)));
          break;
        case Area.Temple:
          levelSectionBuilder.Add(templeRoom, templeCorridor, templeHall, templeHall, templeDeadEnd);
          levelSectionBuilder.AddMob(monsterMob2, monsterMob3, monsterMob3, monsterMob4, pickRandom(monsterMob3, monsterMob4));
          break;
      }
      // The shrine block goes into the section just filled with this area's templates. That
      // section is kept in levelSection for the shrine item registered after the loop.
      if (index == blockWithShrine)
      {
        levelSectionBuilder.Last.Add(shrineBlock);
        levelSectionBuilder.Last.shuffleTemplates = false;
        levelSection = levelSectionBuilder.Last;
      }
      switch (questSetup[index])
      {
        case LevelAbstract.QuestType.Key:
          // In the key branch, the first gate section gets the guard mob and the key, and the door
          // is bound to the second gate section. The key thus lies in the section before its door,
          // and KeyQuest is bound to the door's section.
          if (areas[index] == Area.WaterWood && areas[index + 1] == Area.WaterWood)
          {
            levelSectionBuilder.Add(mapBlockTemplate2);
            levelSectionBuilder.AddMob(monsterMob5);
            levelSectionBuilder.AddItem(standardKey);
            levelSectionBuilder.Add(mapBlockTemplate3);
            questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", levelSectionBuilder.Last, 6));
          }
          else
          {
            levelSectionBuilder.Add(templeGate);
            levelSectionBuilder.AddMob(monsterMob5);
            levelSectionBuilder.AddItem(standardKey);
            levelSectionBuilder.Add(templeGate);
            questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
          }
          quests.Add(new KeyQuest(standardKey, levelSectionBuilder.Last, "Passed Forest2 Key Quest"));
          break;
        case LevelAbstract.QuestType.Button:
          // The button gate block and two button blocks form one unshuffled section, and both
          // buttons are registered on it. The door and ButtonQuest go on the gate section added
          // next.
          levelSectionBuilder.Add(buttonGateBlock, buttonBlock, buttonBlock);
          levelSectionBuilder.Last.shuffleTemplates = false;
          questItemManager.buttons.Add(new QuestItemTemplate("Gameitems/Misc/ButtonForest", levelSectionBuilder.Last, 2));
          questItemManager.buttons.Add(new QuestItemTemplate("Gameitems/Misc/ButtonForest", levelSectionBuilder.Last, 2));
          // Which gate block is used depends on the next area: waterWoodGate before water-wood,
          // templeGate otherwise.
          if (areas[index + 1] == Area.WaterWood)
            levelSectionBuilder.Add(waterWoodGate);
          else
            levelSectionBuilder.Add(templeGate);
          questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
          quests.Add(new ButtonQuest(levelSectionBuilder.Last, "Passed Forest2 Button Quest"));
          break;
        // With no quest, a gate still follows every water-wood area and precedes any water-wood or
        // boss area. A temple area followed by another temple area gets no gate and runs straight
        // on.
        default:
          if (areas[index] == Area.WaterWood)
          {
            if (areas[index + 1] == Area.WaterWood)
            {
              levelSectionBuilder.Add(mapBlockTemplate3);
              questItemManager.doors.Add(new QuestItemTemplate(_CloseGate, levelSectionBuilder.Last, 6));
              break;
            }
            levelSectionBuilder.Add(templeGate);
            questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
            break;
          }
          if (areas[index + 1] == Area.WaterWood)
          {
            levelSectionBuilder.Add(waterWoodGate);
            questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
            break;
          }
          if (areas[index + 1] == Area.Boss)
          {
            levelSectionBuilder.Add(templeGate);
            questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Forest/ForestGate", levelSectionBuilder.Last, 12));
            break;
          }
          break;
      }
    }
    // The boss gate and a temple hall close the level. The hall gets one of monsterMob6 or
    // monsterMob7 and becomes chestSection, because Last is the hall at this point.
    levelSectionBuilder.Add(bossGate);
    levelSectionBuilder.Add(templeHall);
    levelSectionBuilder.AddMob(pickRandom(monsterMob6, monsterMob7));
    questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineForest", levelSection, 8));
    this.chestSection = levelSectionBuilder.Last;
    // SectionManager is initialised with the same Sections list that is then stored in sections.
    Game.SectionManager.InitSections(levelSectionBuilder.Sections);
    this.sections = levelSectionBuilder.Sections;
  }

  /// <summary>
  /// Area kinds are int constants so they fit the List&lt;int&gt; that GetRandomAreas returns. Boss
  /// is not among the kinds passed there; it is only appended as the end marker.
  /// </summary>
  private static class Area
  {
    public const int WaterWood = 0;
    public const int Temple = 1;
    public const int Boss = 2;
  }
}
