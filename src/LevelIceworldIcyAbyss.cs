/*
 * Configures another generated Iceworld level through the LevelIceworldBase hooks: terrain
 * textures, doodad groups, path options, music and, in setupShape, the ordered chain of sections
 * with mobs, quests and doors. Texture fields set in setupTextures are read again by several
 * doodad groups as ground textures or textures to avoid. setupShape starts one LevelSectionBuilder
 * from a start block and a labyrinth section, adds an area segment and a quest segment for each of
 * two areas, then a labyrinth and a bonus section, the last of which becomes chestSection. Doors
 * and quests attach to whatever sectionBuilder.Last returns right after the relevant Add.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelIceworldIcyAbyss : LevelIceworldBase {

    /// <summary>
    /// Area ids are pool entries for GetRandomAreas and labels in the area switch of setupShape;
    /// Path, Labyrinth and Abyss each have a case there.
    /// </summary>
    private static class Area {
        public const int Path = 0;
        public const int Labyrinth = 1;
        public const int Abyss = 2;
        public const int Boss = 3;
    }

    protected override void setupDrops() {
        base.setupDrops();
    }

    protected override void setupTextures() {
        materialName = "IceworldMaterial";
        terrainName = "terrain";
        railMaterial = MapBlockMaterial.Manmade;

        // The four textures are rebuilt on each call; the path aliases and arrays below read these
        // fields, so they must stay after them.
        texturedEmpty = true;
        textureSnow = new TerrainTexture(1, 1.0f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Snow);
        textureIce = new TerrainTexture(2, 0.3f, new Vector2(0.0f, 0.5f), false, SoundType.Footstep_Concrete);
        textureGravel = new TerrainTexture(3, 0.1f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Gravel);
        textureGreyFloor = new TerrainTexture(4, 0.25f, new Vector2(0.5f, 0.0f), false, SoundType.Footstep_Concrete);

        pathTextureManmade = textureGreyFloor;
        pathTextureNatural = textureGravel;

        // Gravel and ice are natural-only here, grey floor is manmade-only, and snow is in both
        // arrays and is also the base texture.
        naturalTextures = new TerrainTexture[] { textureSnow, textureIce, textureGravel };
        manmadeTextures = new TerrainTexture[] { textureSnow, textureGreyFloor };
        baseTexture = textureSnow;
    }

    protected override void setupDoodads() {

        // doodadGroups starts empty on each call and groups are added in this order.
        doodadGroups = new List<DoodadGroup>();

        GameObject[] assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Rocks/",
            new string[] { "StonePillarSet1", "StonePillarSet2" });

        // The stone pillar sets are the only centered group in this method and are pinned to snow
        // ground.
        DoodadGroup group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_StonePillarSet, false, 14, 0, 2, 1, 5.0f, 20.0f, false, true);
        group.groundTexture = textureSnow;
        group. markedAsReachable = true;
        group.isCentered = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Rocks/",
            new string[] { "Rock1", "Rock2", "Rock3", "SmallRock1", "SmallRock2" });
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_InnerRocks, false, 12, 0, 4, 4, 3.0f, 5.0f, true, true);
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Rocks/",
            new string[] { "Rock1", "Rock2", "Rock3", "SmallRock1", "SmallRock2" });
        // The same five rock assets as the group above, registered again as outer rocks with
        // different numbers, avoiding ice and placed on the natural path texture.
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_OuterRocks, false, 3, 2, 22, 5, 4.0f, 7.0f, true, true);
        group.setTexturesToAvoid(new TerrainTexture[] { textureIce });
        group.groundTexture = pathTextureNatural;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Foliage/",
            new string[] { "IcePlants1", "IcePlants2", "Tree1", "Tree2", "Tree3", "Tree4" });
        // Foliage adds ice and the natural path texture to TexturesToAvoid directly instead of
        // calling setTexturesToAvoid.
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_Foliage, false, 2, 1, 5, 5, 2.0f, 2.5f, true, true);
        group.TexturesToAvoid.Add(textureIce);
        group.TexturesToAvoid.Add(pathTextureNatural);
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Needles/",
            new string[] { "Needle1", "Needle2", "Needle3", "Needle4" });
        // Both needle groups set ice as their ground texture; the second holds the DestrNeedle
        // assets and passes true as the fourth argument.
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_Needles, false, 3, 1, 7, 10, 1.2f, 2.0f, true, true);
        group.groundTexture = textureIce;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Needles/",
            new string[] { "DestrNeedle1", "DestrNeedle2", "DestrNeedle3" });
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_Needles, true, 2, 0, 3, 3, 0.8f, 1.5f, true, true);
        group.groundTexture = textureIce;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Foliage/",
            new string[] { "IcePlants1", "IcePlants2" });
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_Foliage, false, 3, 0, 5, 3, 1.5f, 2.0f, true, true);
        group.TexturesToAvoid.Add(textureIce);
        group.TexturesToAvoid.Add(pathTextureNatural);
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/",
            new string[] { "Campfire1", "Campfire2" });
        // Campfires pass 30.0f for both float arguments, the only group here where the two match.
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Shared_Campfire, false, 6, 0, 2, 1, 30.0f, 30.0f, false, true);
        group.groundTexture = pathTextureNatural;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/",
            new string[] { "Bones1", "Bones2", "Bones3", "Rubbish1", "Rubbish2" });
        // Bones and rubbish sit on the natural path texture, as the campfires do.
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Rubbish, false, 2, 1, 3, 4, 1.5f, 3.0f, true, true);
        group.groundTexture = pathTextureNatural;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Vases/",
            new string[] { "Vase1", "Vase2", "Vase3", "Vase4" });
        group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Vase, true, 1, 1, 7, 3, 0.8f, 1.8f, true, true);
        group.setTexturesToAvoid(new TerrainTexture[] { pathTextureNatural });
        group.setTexturesToAvoid(new TerrainTexture[] { textureIce });
        doodadGroups.Add(group);
    }

    protected override void setupPath() {
        // A new PathOptions replaces any earlier one; distortion is 0.5 and closePathHoles is
        // false.
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.5f;
        pathOptions.closePathHoles = false;
        pathOptions.forcePathTroughConnector = false;
        pathOptions.doubleWidth = false;
    }

    protected override void setupMusic() {
        ambientSound = "Sounds/Sfx/Atmos/IcyAbyss";

        fmodMusicAsset = "event:/Act IV/rr_music_act4_ia";
        reverbZonePath = "IcyAbyssReverbZone";
    }

    /// <summary>
    /// Builds the level layout: mob and block templates are created locally, then sections are
    /// appended through sectionBuilder in a fixed order, with doors and quests tied to the section
    /// Last returns at each call.
    /// </summary>
    protected override void setupShape() {

        // Mob names match those in LevelIceworldFrozenFortress but hold different units; mobT2_2
        // here is a single Frostwyrm entry.
        MonsterMob mobT1_1 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Ghoul/Ghoul", 2, 4, false)
        );
        MonsterMob mobT2_2 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Frostwyrms/Frostwyrm", 1, 2)
        );
        MonsterMob mobT1_2 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonSwordFighter", 2, 3),
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonWarrior", 2, 3)
        );
        MonsterMob mobT0_5 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Ghoul/Ghoul", 1, 0)
        );
        MonsterMob mobT0_5_b = new MonsterMob(
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonSwordFighter", 1, 0)
        );
        MonsterMob mobT2_3 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Ghoul/Ghoul", 1, 1, true),
            new MonsterUnit("Units/Enemys/Ghoul/Ghoul", 3, 4)
        );
        MonsterMob mobT2_3_b = new MonsterMob(
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonSwordFighter", 1, 1, true),
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonWarrior", 3, 4)
        );


        // levelStartBlock and labyrinth are built with the same numbers, but only the start block
        // sets maxChilds 1; labyrinth is reused at the start, in every area and before the bonus
        // section.
        MapBlockTemplate levelStartBlock = new MapBlockTemplate(3, 3, 3, 0);
        levelStartBlock.maxChilds = 1;
        MapBlockTemplate labyrinth = new MapBlockTemplate(3, 3, 3, 0);
        // abyss and ramp are the two shrine blocks, both with maxChilds 0; ramp appears in every
        // area's templates.
        MapBlockTemplate abyss = new MapBlockTemplate(4, 4, 3, 0);
        abyss.maxChilds = 0;
        abyss.isShrineBlock = true;
        MapBlockTemplate practiceField = new MapBlockTemplate(6, 6, 7, 0);
        MapBlockTemplate bridgeStart = new MapBlockTemplate(2, 2, 3, 16);
        MapBlockTemplate bridge = new MapBlockTemplate(3, 4, 2, 3);
        // borderTypes gets four entries, two BorderHidden then two BorderVisible; how each entry
        // maps to a side of the block is up to MapBlockTemplate.
        bridge.borderTypes = new MapCellType[] { MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderVisible, MapCellType.BorderVisible };
        MapBlockTemplate ramp = new MapBlockTemplate(4, 3, 3, 16);
        ramp.maxChilds = 0;
        ramp.isShrineBlock = true;
        MapBlockTemplate end = new MapBlockTemplate(5, 5, 7, 16);
        MapBlockTemplate closeGate = new MapBlockTemplate(3, 0, 0, 0);
        closeGate.maxChilds = 1;
        closeGate.connectSize = 1;
        closeGate.isGate = true;
        closeGate.connectOnOppositeFace = true;

        MapBlockTemplate connector = new MapBlockTemplate(2, 3, 0, 16);
        connector.maxChilds = 1;
        connector.material = MapBlockMaterial.Manmade;
        connector.connectOnOppositeFace = true;
        connector.heightThreshold = 0.1f;

        MapBlockTemplate manmadeConnector = new MapBlockTemplate(2, 0, 0, 16);
        manmadeConnector.connectSize = 3;
        manmadeConnector.maxChilds = 1;
        manmadeConnector.material = MapBlockMaterial.Manmade;
        manmadeConnector.connectOnOppositeFace = true;
        manmadeConnector.heightThreshold = 0.1f;
        manmadeConnector.isGate = true;

        MapBlockTemplate naturalConnector = new MapBlockTemplate(4, 1, 0, 16);
        naturalConnector.connectSize = 3;
        naturalConnector.maxChilds = 1;
        naturalConnector.material = MapBlockMaterial.Natural;
        naturalConnector.connectOnOppositeFace = true;
        naturalConnector.heightThreshold = 0.1f;
        naturalConnector.isGate = true;

        MapBlockTemplate manmadeConnectorFlat = new MapBlockTemplate(4, 1, 0, 0);
        manmadeConnectorFlat.connectSize = 3;
        manmadeConnectorFlat.maxChilds = 1;
        manmadeConnectorFlat.material = MapBlockMaterial.Manmade;
        manmadeConnectorFlat.connectOnOppositeFace = true;
        manmadeConnectorFlat.heightThreshold = 0.1f;

        MapBlockTemplate connectorWithoutChilds = new MapBlockTemplate(3, 5, 6, 0);
        connectorWithoutChilds.connectSize = 1;
        connectorWithoutChilds.connectOnOppositeFace = true;
        connectorWithoutChilds.isGate = true;

        MapBlockTemplate smallConnectorWithoutChilds = new MapBlockTemplate(2, 2, 0, 16);
        smallConnectorWithoutChilds.maxChilds = 1;
        smallConnectorWithoutChilds.connectSize = 1;
        smallConnectorWithoutChilds.isGate = true;
        smallConnectorWithoutChilds.connectOnOppositeFace = true;

        MapBlockTemplate bonus = new MapBlockTemplate(4, 4, 5, 20);

        // Unlike the fortress level, no door is added before the loop: the start block is followed
        // directly by one labyrinth section.
        LevelSectionBuilder sectionBuilder = new LevelSectionBuilder(levelStartBlock);
        sectionBuilder.Add(new MapBlockTemplate[] { labyrinth });
        // totalAreas bounds the loop and is passed to GetRandomAreas and GetQuestSetup, so both
        // results must have at least totalAreas entries for the indexing below.
        int totalAreas = 2;
        List<int> availableAreas = GetRandomAreas(totalAreas, new int[] { Area.Path, Area.Path, Area.Labyrinth, Area.Labyrinth, Area.Abyss, Area.Abyss });
        availableAreas.Add(Area.Boss);
        // Three quest types are registered before GetQuestSetup, and the quest switch has a case
        // for each of them.
        SetupQuest(QuestType.Iceworld_Bridge, 1);
        SetupQuest(QuestType.Iceworld_Cage, 1);
        SetupQuest(QuestType.Key, 1);
        QuestType[] questSetup = GetQuestSetup(totalAreas);
        // Example with totalAreas 2: Abyss then Path, with Key then Cage, makes 2 + 2 + 2 + 2 Add
        // calls; with 2 before the loop and 2 after, 12 in all.
        for (int i = 0; i < totalAreas; i++) {
            switch (availableAreas[i]) {
                case Area.Path:
                    // A Path area is two sections, a lone labyrinth then a four-template section
                    // that gets the five mobs.
                    sectionBuilder.Add(new MapBlockTemplate[] { labyrinth });
                    sectionBuilder.Add(new MapBlockTemplate[] { bridge, bridgeStart, practiceField, ramp });
                    sectionBuilder.AddMob(mobT1_1, mobT1_1, mobT2_2, mobT2_2, mobT1_2);
                    break;
                case Area.Labyrinth:
                    // A Labyrinth area is a single five-template section.
                    sectionBuilder.Add(new MapBlockTemplate[] { labyrinth, bridgeStart, bridge, ramp, abyss });
                    sectionBuilder.AddMob(mobT2_2, mobT2_2, mobT1_1, mobT1_1, mobT1_2);
                    break;
                case Area.Abyss:
                    // An Abyss area starts with a lone bridgeStart section, then a four-template
                    // one with the mobs.
                    sectionBuilder.Add(new MapBlockTemplate[] { bridgeStart });
                    sectionBuilder.Add(new MapBlockTemplate[] { labyrinth, bridge, end, ramp });
                    sectionBuilder.AddMob(mobT2_2, mobT2_2, mobT1_1, mobT1_1, mobT1_2);
                    break;
            }
            // Logs the quest type chosen for each area on every build.
            Debug.Log("Quest in section " + i + ": " + questSetup[i]);
            switch (questSetup[i]) {
                case QuestType.Iceworld_Bridge:
                    // The Bridge segment keeps its two templates in order, gets two mobs, a door
                    // with third argument 12 and a CageQuest, then a naturalConnector section with
                    // a second door.
                    sectionBuilder.Add(new MapBlockTemplate[] { manmadeConnector, connector });
                    sectionBuilder.Last.shuffleTemplates = false;
                    sectionBuilder.AddMob(mobT1_2, mobT1_2);
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 12));
                    this.quests.Add(new CageQuest(sectionBuilder.Last,
                                        "Passed Iceworld1 Bridge Quest"));
                    sectionBuilder.Add(new MapBlockTemplate[] { naturalConnector });
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 12));
                    break;
                case QuestType.Iceworld_Cage:
                    // The Cage segment uses _CloseGate doors with third argument 8 on both of its
                    // sections, the quest tied to the first.
                    sectionBuilder.Add(new MapBlockTemplate[] { connectorWithoutChilds });
                    sectionBuilder.AddMob(mobT1_1, mobT2_2);
                    questItemManager.doors.Add(new QuestItemTemplate(_CloseGate, sectionBuilder.Last, 8));
                    this.quests.Add(new CageQuest(sectionBuilder.Last,
                                        "Passed Iceworld1 Cage Quest"));
                    sectionBuilder.Add(new MapBlockTemplate[] { closeGate });
                    questItemManager.doors.Add(new QuestItemTemplate(_CloseGate, sectionBuilder.Last, 8));
                    break;
                case QuestType.Key:
                    // AddItem runs while the first manmadeConnectorFlat section is the latest; the
                    // door and KeyQuest go on the second.
                    sectionBuilder.Add(new MapBlockTemplate[] { manmadeConnectorFlat });
                    sectionBuilder.AddMob(pickRandom(mobT0_5, mobT0_5_b));
                    sectionBuilder.AddItem(standardKey);
                    sectionBuilder.Add(new MapBlockTemplate[] { manmadeConnectorFlat });
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 12));
                    this.quests.Add(new KeyQuest(this.standardKey, sectionBuilder.Last, "Passed Iceworld1 Key Quest"));
                    break;
                default:
                    // Any other quest type gets one closeGate section with a _CloseGate door whose
                    // third argument is 2.
                    sectionBuilder.Add(new MapBlockTemplate[] { closeGate });
                    questItemManager.doors.Add(new QuestItemTemplate(_CloseGate, sectionBuilder.Last, 2));
                    break;
            }
        }
        // After the loop, a labyrinth section and a bonus section are added, the bonus one with a
        // mob picked from two.
        sectionBuilder.Add(new MapBlockTemplate[] { labyrinth });
        sectionBuilder.Add(new MapBlockTemplate[] { bonus });
        sectionBuilder.AddMob(pickRandom(mobT2_3, mobT2_3_b));

        // Read while Last still returns the bonus section added just above.
        chestSection = sectionBuilder.Last;

        // The section list goes to Game.SectionManager and is also stored in sections.
        Game.SectionManager.InitSections(sectionBuilder.Sections);
        sections = sectionBuilder.Sections;
    }
}
