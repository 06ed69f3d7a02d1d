/*
 * Configures one generated Iceworld level by overriding the hooks of LevelIceworldBase: terrain
 * height settings, terrain textures, doodad groups, path options, music and, in setupShape, the
 * chain of map sections with their mobs, quests and doors. The overrides mostly assign inherited
 * fields instead of returning values, so later generation reads whatever they leave there.
 * setupShape feeds one LevelSectionBuilder in order: a fixed start, then for each of two areas
 * from GetRandomAreas an area segment followed by a quest segment picked through GetQuestSetup,
 * then a final segment stored as chestSection. The finished section list goes to
 * Game.SectionManager and into sections.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelIceworldFrozenFortress : LevelIceworldBase {
    /// <summary>
    /// Area ids serve both as entries in the pool handed to GetRandomAreas and as labels in the
    /// area switch of setupShape, which is why they are const ints.
    /// </summary>
    private static class Area {
        public const int Platforms = 0;
        public const int Huge = 1;
        public const int Boss = 2;
    }
    TerrainTexture textureGreyFloorBase;

    public LevelIceworldFrozenFortress() : base() {

    }

    public override void Setup() {

        // base.Setup() runs first so that the two assignments below replace any value it gives
        // heightFactor or heightPersistence; swapping the order would let the base values win.
        base.Setup();

        heightFactor = 2f;
        heightPersistence = 0.2f;
    }

    protected override void setupDrops() {

        base.setupDrops();
    }

    protected override void setupTextures() {
        materialName = "IceworldMaterial";
        terrainName = "terrain";

        railMaterial = MapBlockMaterial.Manmade;

        // Four terrain textures are built here, each with its own index from 1 to 4; the path,
        // natural, manmade and base assignments that follow read these fields, so they must stay
        // below them.
        texturedEmpty = true;
        textureSnow = new TerrainTexture(1, 1.0f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Snow);
        textureIce = new TerrainTexture(2, 0.5f, new Vector2(0.0f, 0.5f), false, SoundType.Footstep_Concrete);
        textureGravel = new TerrainTexture(3, 0.0f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Gravel);
        textureGreyFloor = new TerrainTexture(4, 0.4f, new Vector2(0.5f, 0.0f), false, SoundType.Footstep_Concrete);

        // Gravel is in neither texture array below, so in this level it enters only as the natural
        // path texture.
        pathTextureManmade = textureGreyFloor;
        pathTextureNatural = textureGravel;

        // Grey floor is listed only among the manmade textures, so natural blocks draw from snow
        // and ice alone; snow is also the base texture.
        naturalTextures = new TerrainTexture[] { textureSnow, textureIce };
        manmadeTextures = new TerrainTexture[] { textureSnow, textureIce, textureGreyFloor };
        
        baseTexture = textureSnow;
    }

    protected override void setupMusic() {
        // The ambient sound is a resource path, while fmodMusicAsset holds an FMOD event path and
        // reverbZonePath the name used for this level's reverb zone.
        ambientSound = "Sounds/Sfx/Atmos/FrozenFortress";

        fmodMusicAsset = "event:/Act IV/rr_music_act4_ff";
        reverbZonePath = "FrozenFortressReverbZone";
    }

    protected override void setupDoodads() {

        // doodadGroups is rebuilt from an empty list on each call, so groups from an earlier call
        // are dropped; groups are added in the order written here.
        doodadGroups = new List<DoodadGroup>();

        // Each group is built from the assets GetAllFromFolder returns for the given folder and
        // names, then added to doodadGroups; the first group holds natural inner rocks.
        GameObject[] assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Rocks/", new string[] { "Rock1", "Rock2", "Rock3" });
        DoodadGroup group = new DoodadGroup(assets, MapBlockMaterial.Natural, DoodadCategory.Iceworld_InnerRocks, false, 3, 1, 2, 4, 5.0f, 10.0f, true, true);
        doodadGroups.Add(group);

        // The four fence and building set groups that follow share rotationSteps 4, isCentered and
        // markedAsReachable, and differ in asset names, category and the numeric constructor
        // arguments.
        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/Sets/", new string[] { "FenceLabyrinth2" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Fences, false, 28, 0, 2, 1, 1.0f, 1.0f, false, true);
        group.rotationSteps = 4;
        group.isCentered = true;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/Sets/", new string[] { "FenceCage1" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Fences, false, 18, 0, 2, 1, 1.0f, 1.0f, false, true);
        group.rotationSteps = 4;
        group.isCentered = true;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/Sets/", new string[] { "FencesSmall1" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Fences, false, 16, 0, 2, 1, 1.0f, 1.0f, false, false);
        group.rotationSteps = 4;
        group.isCentered = true;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/Sets/", new string[] { "GhostFlames", "AltarSet" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Buildings, false, 16, 0, 4, 1, 1.0f, 1.0f, false, true);
        group.rotationSteps = 4;
        group.isCentered = true;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/", new string[] { "Claw", "Obelisk" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Buildings, false, 14, 0, 3, 1, 1.0f, 1.0f, false, true);
        group.rotationSteps = 4;
        group.isCentered = true;
        group.markedAsReachable = true;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Buildings/", new string[] { "Sets/GraveSet1", "Grave" });
        // Graves are marked reachable and rotate in four steps like the sets above but leave
        // isCentered unset.
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Graves, false, 11, 0, 3, 4, 6.0f, 12.0f, true, true);
        group.markedAsReachable = true;
        group.rotationSteps = 4;
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Urns/", new string[] { "Urn1", "Urn2", "Urn3" });
        // Urns are the only group here with rotationSteps 6.
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Vase, true, 3, 0, 5, 4, 1.5f, 2.5f, true, true);
        group.rotationSteps = 6;
        doodadGroups.Add(group);

        // Vases set none of rotationSteps, isCentered or markedAsReachable, so those keep the
        // DoodadGroup defaults.
        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Vases/", new string[] { "Vase1", "Vase2", "Vase3", "Vase4" });
        group = new DoodadGroup(assets, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Vase, true, 2, 1, 7, 3, 0.8f, 1.8f, true, true);
        doodadGroups.Add(group);

        assets = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/", new string[] { "Bones1", "Bones2", "Bones3" });
        // Bones use MapBlockMaterial.Both, unlike every other group in this method, which is tied
        // to either Natural or Manmade.
        group = new DoodadGroup(assets, MapBlockMaterial.Both, DoodadCategory.Iceworld_Graves, false, 4, 0, 3, 8, 0.8f, 3.5f, true, false);
        group.markedAsReachable = true;
        doodadGroups.Add(group);
    }

    protected override void setupPath() {
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.65f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = false;
        pathOptions.doubleWidth = false;
    }

    /// <summary>
    /// Builds the level layout: local mob and block templates are created first, then sections are
    /// appended through sectionBuilder in a fixed order, with doors and quests tied to whichever
    /// section sectionBuilder.Last returns at the time of each call.
    /// </summary>
    protected override void setupShape() {

        // Mob variable names are local labels only; each mob lists MonsterUnit entries, given by
        // unit resource path and numeric arguments, that are later passed to AddMob.
        MonsterMob mobT1_1 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Ghoul/Ghoul", 2, 4, false)
        );
        MonsterMob mobT2_2 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Lichs/LichWizard", 1, 2),
            new MonsterUnit("Units/Enemys/Lichs/LichCaster", 1, 2)
        );
        MonsterMob mobT1_2 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Lichs/LichWizard", 0, 1),
            new MonsterUnit("Units/Enemys/Lichs/LichCaster", 0, 1),
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonSwordFighter", 1, 2),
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
        MonsterMob mobT2_4 = new MonsterMob(
            new MonsterUnit("Units/Enemys/Lichs/LichWizard", 1, 1, true),
            new MonsterUnit("Units/Enemys/Skeletons/SkeletonWarrior", 3, 4)
        );
        MonsterMob mobT2_4_b = new MonsterMob(
            new MonsterUnit("Units/Enemys/Lichs/LichCaster", 1, 1, true),
            new MonsterUnit("Units/Enemys/Lichs/LichCaster", 3, 4)
        );


        // Templates are shared objects: levelStartLinkBlock, for example, is used at the start, in
        // both Platforms sections, in the Huge area, in the Cage quest and in the final segment,
        // so changing a template here changes every section that uses it.
        MapBlockTemplate levelStartBlock = new MapBlockTemplate(2, 0, 0, 16);
        levelStartBlock.maxChilds = 1;

        MapBlockTemplate levelStartLinkBlock = new MapBlockTemplate(2, 1, 0, 16);
        levelStartLinkBlock.maxChilds = 1;
        levelStartLinkBlock.connectOnOppositeFace = true;
        levelStartLinkBlock.material = MapBlockMaterial.Manmade;

        MapBlockTemplate huge = new MapBlockTemplate(6, 6, 0, 16);
        huge.material = MapBlockMaterial.Manmade;
        huge.connectSize = 3;

        MapBlockTemplate bossArea = new MapBlockTemplate(6, 2, 0, 16);
        bossArea.connectSize = 3;
        bossArea.material = MapBlockMaterial.Manmade;

        MapBlockTemplate bossAreaEntrance = new MapBlockTemplate(8, 8, 0, 16);
        bossAreaEntrance.material = MapBlockMaterial.Manmade;
        bossAreaEntrance.connectSize = 3;

        // shrine is the only block here with maxChilds 0 and isShrineBlock set; it is the last
        // template of both Platforms sections.
        MapBlockTemplate shrine = new MapBlockTemplate(4, 4, 0, 16);
        shrine.material = MapBlockMaterial.Manmade;
        shrine.connectSize = 3;
        shrine.maxChilds = 0;
        shrine.isShrineBlock = true;

        MapBlockTemplate closeGate = new MapBlockTemplate(2, 0, 0, 16);
        closeGate.connectSize = 3;
        closeGate.maxChilds = 1;
        closeGate.isGate = true;
        closeGate.material = MapBlockMaterial.Manmade;
        closeGate.connectOnOppositeFace = true;

        MapBlockTemplate connectorWithoutChilds = new MapBlockTemplate(2, 3, 0, 16);
        connectorWithoutChilds.maxChilds = 1;
        connectorWithoutChilds.material = MapBlockMaterial.Manmade;
        connectorWithoutChilds.connectOnOppositeFace = true;
        connectorWithoutChilds.heightThreshold = 0.1f;

        MapBlockTemplate connector = new MapBlockTemplate(2, 0, 0, 16);
        connector.connectSize = 3;
        connector.maxChilds = 1;
        connector.material = MapBlockMaterial.Manmade;
        connector.connectOnOppositeFace = true;
        connector.heightThreshold = 0.1f;
        connector.isGate = true;

        MapBlockTemplate naturalConnector = new MapBlockTemplate(4, 1, 0, 16);
        naturalConnector.connectSize = 3;
        naturalConnector.maxChilds = 1;
        naturalConnector.material = MapBlockMaterial.Natural;
        naturalConnector.connectOnOppositeFace = true;
        naturalConnector.heightThreshold = 0.1f;
        naturalConnector.isGate = true;

        MapBlockTemplate manmadeConnector = new MapBlockTemplate(4, 1, 0, 0);
        manmadeConnector.connectSize = 3;
        manmadeConnector.maxChilds = 1;
        manmadeConnector.material = MapBlockMaterial.Manmade;
        manmadeConnector.connectOnOppositeFace = true;
        manmadeConnector.heightThreshold = 0.1f;

        MapBlockTemplate smallConnectorWithoutChilds = new MapBlockTemplate(3, 3, 0, 16);
        smallConnectorWithoutChilds.connectSize = 1;
        smallConnectorWithoutChilds.connectOnOppositeFace = true;
        smallConnectorWithoutChilds.material = MapBlockMaterial.Manmade;
        smallConnectorWithoutChilds.isGate = true;
        smallConnectorWithoutChilds.heightThreshold = 0.1f;

        // The start block goes to the builder constructor; the link block and closeGate are then
        // added by two separate Add calls, and the first door is tied to the closeGate one.
        LevelSectionBuilder sectionBuilder = new LevelSectionBuilder(levelStartBlock);
        sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock });
        sectionBuilder.Add(new MapBlockTemplate[] { closeGate });
        questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 8));
        // totalAreas is passed to GetRandomAreas and GetQuestSetup and bounds the loop; since the
        // loop reads availableAreas[i] and questTypes[i] for every i below it, both results must
        // hold at least totalAreas entries.
        int totalAreas = 2;
        List<int> availableAreas = GetRandomAreas(totalAreas, new int[] { Area.Platforms, Area.Platforms, Area.Huge, Area.Huge });
        availableAreas.Add(Area.Boss);
        // The SetupQuest calls come before GetQuestSetup; the quest switch below has cases for
        // these two types, and any other value falls to default.
        SetupQuest(QuestType.Iceworld_Cage, 1);
        SetupQuest(QuestType.Key, 1);
        QuestType[] questTypes = GetQuestSetup(totalAreas);
        List<LevelSection> coinHeaps = new List<LevelSection>();

        // With totalAreas 2 the loop runs twice; for example Huge with Cage then Platforms with
        // Key makes 1 + 2 + 2 + 2 Add calls, which with the 2 before the loop and 2 after gives 11
        // in total.
        for (int i = 0; i < totalAreas; i++) {
            switch (availableAreas[i]) {
                case Area.Platforms:
                    sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock, huge, shrine });
                    // Only the first Platforms section turns off shuffleTemplates; the second
                    // keeps whatever the builder gives it.
                    sectionBuilder.Last.shuffleTemplates = false;
                    // Each AddMob follows the Add it belongs to, here five mobs for the first
                    // Platforms section and three for the second.
                    sectionBuilder.AddMob(mobT1_2, mobT1_2, mobT2_2, mobT2_2, mobT1_1);
                    sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock, huge, bossArea, shrine });
                    sectionBuilder.AddMob(mobT1_2, mobT2_2, mobT1_1);
                    coinHeaps.Add(sectionBuilder.Last);
                    break;
                case Area.Huge:
                    // A Huge area is one section of five templates with huge listed twice, plus
                    // five mobs.
                    sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock, bossAreaEntrance, huge, huge, bossArea });
                    sectionBuilder.AddMob(mobT1_2, mobT1_2, mobT2_2, mobT2_2, mobT1_1);
                    break;
            }
            // questTypes[i] pairs one quest with area i. Any quest type without its own case gets a
            // plain gate.
            switch (questTypes[i]) {
                case QuestType.Iceworld_Cage:
                    // The Cage segment is two sections: the first gets two mobs, a door and the
                    // CageQuest, the second, starting with closeGate, gets another door.
                    sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock, smallConnectorWithoutChilds });
                    sectionBuilder.Last.shuffleTemplates = false;
                    sectionBuilder.AddMob(mobT1_1, mobT1_2);
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 8));
                    this.quests.Add(new CageQuest(sectionBuilder.Last,
                                        "Passed Iceworld2 Cage Quest"));
                    sectionBuilder.Add(new MapBlockTemplate[] { closeGate, levelStartLinkBlock });
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 8));
                    break;
                case QuestType.Key:
                    // AddItem is called while the first manmadeConnector section is the latest,
                    // while the door, with third argument 12 rather than 8, and the KeyQuest use
                    // the second manmadeConnector section.
                    sectionBuilder.Add(new MapBlockTemplate[] { manmadeConnector });
                    sectionBuilder.AddMob(pickRandom(mobT0_5, mobT0_5_b));
                    sectionBuilder.AddItem(standardKey);
                    sectionBuilder.Add(new MapBlockTemplate[] { manmadeConnector });
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 12));
                    this.quests.Add(new KeyQuest(this.standardKey, sectionBuilder.Last, "Passed Iceworld2 Key Quest"));
                    break;
                default:
                    // Any other quest type gets one closeGate section with a door whose third
                    // argument is 2.
                    sectionBuilder.Add(new MapBlockTemplate[] { closeGate });
                    questItemManager.doors.Add(new QuestItemTemplate(_IceworldGate, sectionBuilder.Last, 2));
                    break;
            }
        }
        // After the loop come two fixed sections, link block then huge; the huge one gets one mob
        // chosen by pickRandom from four.
        sectionBuilder.Add(new MapBlockTemplate[] { levelStartLinkBlock });
        sectionBuilder.Add(new MapBlockTemplate[] { huge });
        sectionBuilder.AddMob(pickRandom(mobT2_3, mobT2_3_b, mobT2_4, mobT2_4_b));

        // chestSection must be read here, while Last still returns the huge section added just
        // above.
        chestSection = sectionBuilder.Last;

        // The section list is given to Game.SectionManager and also kept in sections.
        Game.SectionManager.InitSections(sectionBuilder.Sections);
        sections = sectionBuilder.Sections;
    }
}
