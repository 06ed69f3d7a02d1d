/*
 * Builds a randomized Stronghold level that ends in a miniboss room. The setup hooks set textures,
 * lava, music, nine doodad groups and straight path options. setupShape then creates mob groups
 * and block templates and chains sections through a LevelSectionBuilder. After an entry gate it
 * lays two random areas, Halls or Platforms, each followed by a quest segment from GetQuestSetup
 * whose door and quest object point at the same gate section. A fixed boss segment closes the
 * chain and becomes the chest section, and the finished list goes to Game.SectionManager and the
 * sections field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[System.Serializable]
public class LevelStrongholdForgottenStronghold : LevelStrongholdBase
{
    /// <summary>
    /// These are integer ids handed to GetRandomAreas; Boss is appended to the list on its own and
    /// has no case in the area switch, because the boss blocks are added after the loop.
    /// </summary>
    enum Area { Halls, Platforms, Boss };


    public LevelStrongholdForgottenStronghold()
    {
    }

    protected override void setupDrops()
    {
        // Adds nothing beyond base.setupDrops: the standard items and the 10 to 40 gold range.
        base.setupDrops();
    }

    /// <summary>
    /// Replaces the base texture setup without calling it, so every texture field is set again
    /// here. It differs from the base in three ways: Manmade paths use metal plates, the Manmade
    /// list holds only red stones, and baseTexture and chestGroundTexture are set.
    /// </summary>
    protected override void setupTextures()
    {
        materialName= "StrongholdMaterial";
        terrainName= "terrainStronghold";

        railMaterial= MapBlockMaterial.Manmade;
        texturedEmpty= false;

        textureCaveRock= new TerrainTexture(   1,       1.0f,  new Vector2(.375f, .25f), true, SoundType.Footstep_Gravel);
        textureStonePath= new TerrainTexture(  2,       0.6f,  new Vector2(0f, .5f), false, SoundType.Footstep_Concrete);
        textureRedStones= new TerrainTexture(  3,       1.0f,  new Vector2(0f, 0), false, SoundType.Footstep_Concrete);
        textureMetalPlates= new TerrainTexture(5,       0f,    new Vector2(.5f, 0), false, SoundType.Footstep_Concrete);

        pathTextureManmade= textureMetalPlates;
        pathTextureNatural= textureStonePath;
        naturalTextures= new TerrainTexture[]{  textureCaveRock };
        manmadeTextures= new TerrainTexture[]{  textureRedStones };

        baseTexture= textureCaveRock;
        chestGroundTexture= textureRedStones;
    }

    protected override void setupLiquid()
    {
        SetupLava();
    }

    protected override void setupMusic()
    {
        ambientSound= "Sounds/Sfx/Atmos/ForgottenStronghold";

        fmodMusicAsset= "event:/Act III/rr_music_act3_tfs";
        reverbZonePath= "TheSteamyStrongholdReverbZone";
    }

    protected override void setupDoodads()
    {
        doodadGroups= new List<DoodadGroup>();

        // This variable is reused for every asset list below, including pipes and firepits as well
        // as pillars. Each group is fully set up before it is added, so list order is the order
        // the groups are registered in.
        var pillarsOuter= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pillars/", new string[]{"StrongholdPillarSet3"});
        var doodad= new DoodadGroup(pillarsOuter, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_PillarSet, false, 32, 0, 2, 1, 1f, 1f, false, false);
        doodad.rotationSteps= 4;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);

        pillarsOuter= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pillars/", new string[]{"StrongholdPillarSet1"});
        doodad= new DoodadGroup(pillarsOuter, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_PillarSet, false, 24, 0, 2, 1, 1f, 1f, false, false);
        doodad.rotationSteps= 4;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);

        pillarsOuter= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pipes/Sets/", new string[]{"PipesBigSet1", "PipesBigSet2"});
        doodad= new DoodadGroup(pillarsOuter, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_Boilers, false, 32, 0, 1, 1, 1f, 1f, false, true);
        doodad.rotationSteps= 4;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);

        pillarsOuter= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pipes/Sets/", new string[]{"PipeSet1", "PipeSet2", "PipeSet3", "PipeSet4"});
        doodad= new DoodadGroup(pillarsOuter, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_Boilers, false, 16, 0, 3, 1, 1f, 1f, false, true);
        doodad.rotationSteps= 4;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        // Reads textureMetalPlates, so setupTextures must run before this hook; otherwise the
        // field is still null at this point.
        doodad.groundTexture= textureMetalPlates;
        doodadGroups.Add(doodad);

        pillarsOuter= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pillars/", new string[]{"FirepitSet1"});
        doodad= new DoodadGroup(pillarsOuter, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_Firepits, false, 16, 0, 2, 1, 10f, 1f, false, true);
        doodad.rotationSteps= 4;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);

        var doodads_pipes= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pipes/", new string[]{"PipeHoriz", "PipeVert"});
        // The groups from here on skip rotationSteps and isCentered and pass true as the fourth
        // argument, unlike the five groups above.
        doodad= new DoodadGroup(doodads_pipes, MapBlockMaterial.Manmade, DoodadCategory.StrongholdPipes, true, 7, 0, 8, 3, 2f, 3f, true, true);
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);

        var doodads_barrel_dark= Game.AssetLibrary.GetAllFromFolder("Doodads/Destructibles/Barrel/", new string[]{"Barrel"});
        // The barrel groups use MapBlockMaterial.Both instead of Manmade and leave
        // markedAsReachable unset.
        doodad= new DoodadGroup(doodads_barrel_dark, MapBlockMaterial.Both, DoodadCategory.Stronghold_Barrel, true, 2, 2, 4, 3, 1.2f, 2.50f, true, true);
        doodadGroups.Add(doodad);

        var doodads_barrel_colored= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Barrels/", new string[]{"MetalBarrel1", "MetalBarrel2"});
        doodad= new DoodadGroup(doodads_barrel_colored, MapBlockMaterial.Both, DoodadCategory.Stronghold_Barrel, true, 3, 1, 4, 3, 1.2f, 2.50f, true, true);
        doodadGroups.Add(doodad);

        var doodads_small_pipes= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Pipes/", new string[]{"SmallPipes1", "SmallPipes2"});
        doodad= new DoodadGroup(doodads_small_pipes, MapBlockMaterial.Both, DoodadCategory.StrongholdPipes, true, 5, 0, 8, 3, 0.8f, 3.50f, true, true);
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);
    }

    protected override void setupPath()
    {
        pathOptions= new PathOptions();
        // Zero distortion and forced passage through connectors, where TheLich uses 0.65
        // distortion and no forcing.
        pathOptions.pathDistortion= 0f;
        pathOptions.closePathHoles= true;
        pathOptions.forcePathTroughConnector= true;
        pathOptions.doubleWidth= false;
    }

    protected override void setupShape()
    {
        // Monster mobs
        var star_mob= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfMortar, 0, 1, false),
            new MonsterUnit(pathDwarfRifle, 0, 2, false),
            new MonsterUnit(pathDwarfMechanic, 2, 4, false)
        });

        var star_mob2= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfMortar, 0, 2, false),
            new MonsterUnit(pathDwarfRifle, 1, 2, false),
            new MonsterUnit(pathDwarfMechanic, 3, 4, false)
        });

        var star_mob3= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathOgreSlave, 1, 2, false),
            new MonsterUnit(pathDwarfRifle, 0, 2, false)
        });

        // Only the Key quest segment uses this mob.
        var star_mob_quest= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit( pathOgreSlave, 1, 0, false ),
        });

        // There are three miniboss mobs, and pickRandom chooses one of them for the final section.
        // Each starts with a single unit flagged true, followed by other units.
        var miniboss_mob= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathOgreSlave, 1, 1, true ),
            new MonsterUnit(pathDwarfMechanic, 3, 4, false)
        });

        var miniboss_mob2= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfMechanic, 1, 1, true),
            new MonsterUnit(pathDwarfRifle, 3, 4, false)
        });

        var miniboss_mob3= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfRifle, 1, 1, true),
            new MonsterUnit(pathDwarfMechanic, 3, 3, false),
            new MonsterUnit(pathDwarfMortar, 0, 1, false)
        });

        // Map block templates
        // shape
        MapBlockTemplate hub_tp= new MapBlockTemplate(3, 3, 3,    0); hub_tp.material= MapBlockMaterial.Natural; hub_tp.maxChilds= 1;
        // The templates below are shared by reference across sections; for example, small_tp opens
        // each Halls sub-area and entry_gate closes each quest segment.
        MapBlockTemplate small_tp= new MapBlockTemplate(2, 0, 0,     0);   small_tp.maxChilds= 1; small_tp.connectOnOppositeFace= true; small_tp.material= MapBlockMaterial.Manmade;
        MapBlockTemplate hall_tp= new MapBlockTemplate(6, 6, 0,      0);   hall_tp.material= MapBlockMaterial.Manmade; hall_tp.connectSize= 3; hall_tp.isGate= true;
        MapBlockTemplate end_hall_tp= new MapBlockTemplate(6, 6, 0,  0);   end_hall_tp.material= MapBlockMaterial.Manmade; end_hall_tp.connectSize= 3; end_hall_tp.maxChilds= 0;
        MapBlockTemplate huge_tp= new MapBlockTemplate(8, 8, 0,      0);   huge_tp.material= MapBlockMaterial.Manmade; huge_tp.connectSize= 3;
        // Used twice after huge_tp in Halls sub-area 1.
        MapBlockTemplate small_end_tp= new MapBlockTemplate(4, 2, 0, 20);  small_end_tp.material= MapBlockMaterial.Manmade; small_end_tp.connectSize= 3; small_end_tp.maxChilds= 0; small_end_tp.isShrineBlock= true;
        MapBlockTemplate quest_platform_end= new MapBlockTemplate(6, 6, 0, 20);  quest_platform_end.material= MapBlockMaterial.Manmade; quest_platform_end.connectSize= 3; quest_platform_end.isGate= true;
        // Each of these blocks is paired with a button or switch quest item: two in the Button
        // segment and one in the Lever segment.
        MapBlockTemplate small_end_button_tp= new MapBlockTemplate(2, 2, 0, 20); small_end_button_tp.material= MapBlockMaterial.Manmade; small_end_button_tp.maxChilds= 0; small_end_button_tp.isButtonBlock= true; small_end_button_tp.connectSize= 1;
        MapBlockTemplate small_high= new MapBlockTemplate(2, 2, 0, 16);    small_high.maxChilds= 1; small_high.connectOnOppositeFace= true; small_high.material= MapBlockMaterial.Manmade;
        MapBlockTemplate stronghold_halls_3_tp= new MapBlockTemplate(4, 4, 0, 16);  stronghold_halls_3_tp.borderTypes= new MapCellType[]{ MapCellType.BorderHidden, MapCellType.BorderVisible, MapCellType.BorderVisible, MapCellType.BorderHidden}; stronghold_halls_3_tp.material= MapBlockMaterial.Manmade;
        MapBlockTemplate end_high_tp= new MapBlockTemplate(4, 4, 0, 16);   end_high_tp.material= MapBlockMaterial.Manmade; end_high_tp.connectSize= 3; end_high_tp.maxChilds= 0; end_high_tp.isShrineBlock= true; end_high_tp.isButtonBlock= true;
        MapBlockTemplate lever_platform_tp= new MapBlockTemplate(8, 4, 0, 16); lever_platform_tp.material= MapBlockMaterial.Manmade; lever_platform_tp.connectSize= 3; lever_platform_tp.maxChilds= 1;
        // This shared gate block comes right after the hub and closes every quest segment,
        // including the default case, each time with a door registered on builder.Last.
        MapBlockTemplate entry_gate= new MapBlockTemplate(2, 0, 0, 0);   entry_gate.connectSize= 3; entry_gate.maxChilds= 1; entry_gate.isGate= true; entry_gate.material= MapBlockMaterial.Manmade; entry_gate.connectOnOppositeFace= true;
        MapBlockTemplate high_gate= new MapBlockTemplate(2, 3, 0, 16);  high_gate.connectSize= 3; high_gate.maxChilds= 1; high_gate.isGate= true; high_gate.material= MapBlockMaterial.Manmade; high_gate.connectOnOppositeFace= true;
        MapBlockTemplate key_end= new MapBlockTemplate(4, 4, 0, 16);    key_end.material= MapBlockMaterial.Manmade;
        // The hub block opens the chain. Doors and quests registered right after an Add refer to
        // that newly added section through builder.Last.
        var builder= new LevelSectionBuilder(hub_tp);

        builder.Add(new MapBlockTemplate[]{ entry_gate });
        // The door for the first gate uses the shorter 6f value; the quest gates below pass 12f.
        questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));

        // Sets the number of random areas and quest segments; questSetups is requested with the
        // same count, and the loop indexes both lists by i.
        var areaCount= 2;
        // The pool holds Halls and Platforms twice each.
        var areaIds= GetRandomAreas(areaCount, new int[]{ (int)Area.Halls, (int)Area.Halls, (int)Area.Platforms, (int)Area.Platforms });

        // boss
        areaIds.Add((int)Area.Boss);

        // Registers Key, Lever and Button with the same 1f value before GetQuestSetup is called.
        SetupQuest(QuestType.Key, 1f);
        SetupQuest(QuestType.Lever, 1f);
        SetupQuest(QuestType.Button, 1f);

        var questSetups= GetQuestSetup(areaCount);

            // Stronghold 2
        for (int i= 0; i < areaCount; i++)
        {
                // area
            switch (areaIds[i])
            {
                case (int)Area.Halls:
                    // Both sub-areas are always built, in an order set by the shuffle. For
                    // example, 2 then 1 gives small_tp, the three-block hall, small_tp, then the
                    // huge room.
                    var areas= new int[]{ 1, 2 };
                    GeneralHelper.Shuffle(areas);

                    foreach (var area in areas)
                    {
                        builder.Add(new MapBlockTemplate[]{ small_tp });
                        switch (area)
                        {
                            case 1:
                                builder.Add(new MapBlockTemplate[]{ huge_tp, small_end_tp, small_end_tp });
                                builder.Last.shuffleTemplates= false;
                                // Two independent random(0.7f) checks, so this section can get no
                                // extra door, the one passing 1, the one passing 2, or both.
                                if ( random(0.7f) )
                                {
                                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f, 1 ));
                                }
                                if ( random(0.7f) )
                                {
                                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f, 2 ));
                                }
                                builder.AddMob(new MonsterMob[]{star_mob2, star_mob, star_mob3});
                                break;
                            case 2:
                                builder.Add(new MapBlockTemplate[]{ small_tp, hall_tp, end_hall_tp });
                                builder.AddMob(new MonsterMob[]{star_mob2, star_mob, star_mob3});
                                break;
                        }
                    }
                    break;

                case (int)Area.Platforms:
                    builder.Add(new MapBlockTemplate[]{ small_high });
                    builder.Add(new MapBlockTemplate[]{ hall_tp, small_high, lever_platform_tp, end_high_tp, end_high_tp });
                    builder.AddMob(new MonsterMob[]{star_mob2, star_mob, star_mob, star_mob3, star_mob3});
                    break;
            }

                // quest
            switch (questSetups[i])
            {
                // Key segment: the quest mob and standardKey are added before the gate section is
                // appended, and the 12f door and the KeyQuest both reference that gate.
                case QuestType.Key:
                    builder.AddMob(new MonsterMob[]{star_mob_quest});
                    builder.AddItem(standardKey);
                    builder.Add(new MapBlockTemplate[]{ entry_gate });
                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 12f ));
                    quests.Add(new KeyQuest( standardKey, builder.Last, "Passed Stronghold2 Key Quest" ));
                    break;

                case QuestType.Button:
                    // The order is fixed: quest_platform_end, then two button blocks. One
                    // ButtonStronghold item is registered for each button block, both on this
                    // section.
                    builder.Add(new MapBlockTemplate[]{ quest_platform_end, small_end_button_tp, small_end_button_tp });
                    builder.AddMob(new MonsterMob[]{star_mob, star_mob});
                    builder.Last.shuffleTemplates= false;
                    questItemManager.buttons.Add(new QuestItemTemplate( "Gameitems/Misc/ButtonStronghold", builder.Last, 2f ));
                    questItemManager.buttons.Add(new QuestItemTemplate( "Gameitems/Misc/ButtonStronghold", builder.Last, 2f ));
                    builder.Add(new MapBlockTemplate[]{ entry_gate });
                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 12f ));
                    quests.Add(new ButtonQuest(builder.Last, "Passed Stronghold2 Button Quest"));
                    break;

                case QuestType.Lever:
                    // Follows the same pattern as the Button segment, but with one button block
                    // and a single switch item.
                    builder.Add(new MapBlockTemplate[]{ hall_tp, small_end_button_tp });
                    builder.AddMob(new MonsterMob[]{star_mob2});
                    builder.Last.shuffleTemplates= false;
                    questItemManager.buttons.Add(new QuestItemTemplate( "Gameitems/Misc/SwitchStronghold", builder.Last, 2f ));
                    builder.Add(new MapBlockTemplate[]{ entry_gate });
                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 12f ));
                    quests.Add(new LeverQuest(builder.Last, "Passed Stronghold2 Lever Quest"));
                    break;

                // Any other value from questSetups gets a plain gate with the 6f door and no
                // quest.
                default:
                    builder.Add(new MapBlockTemplate[]{ entry_gate });
                    questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));
                    break;
            }
        }

            // boss
        builder.Add(new MapBlockTemplate[]{ small_high });
        builder.Add(new MapBlockTemplate[]{ key_end });
        builder.AddMob(new MonsterMob[]{ pickRandom( miniboss_mob, miniboss_mob2, miniboss_mob3) });
        // The shrine is registered with a null section and the Manmade path texture, which
        // setupTextures set to metal plates.
        questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineStronghold", null, 8f, pathTextureManmade));

        // The chest goes into the miniboss room; InitSections receives the list before it is
        // stored in sections.
        chestSection= builder.Last;
        Game.SectionManager.InitSections(builder.Sections);
        sections= builder.Sections;
    }
}
