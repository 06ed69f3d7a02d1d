/*
 * Builds the Stronghold end-boss level as a fixed corridor with no random area choice. Setup marks
 * it as an end-boss level and sets the monster spread values. The hooks set textures, lava, four
 * doodad groups, straight path options and music. setupShape chains a hub, a small block and three
 * gated halls, then an end hall holding the OgerLord boss, and finally an exit gate that becomes
 * the chest section.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LevelStrongholdSecretInTheDeep : LevelStrongholdBase
{
    enum Area { Halls, Platforms, Boss };

    public LevelStrongholdSecretInTheDeep()
    {
    }

    public override void Setup()
    {
        base.Setup();

        // Set after base.Setup, which has already supplied heightFactor, heightPersistence and the
        // chest model.
        isEndBossLevel= true;
        monsterSpread= 6f;
        monsterSpreadThreshold= 0f;
    }

    protected override void setupDrops()
    {
        base.setupDrops();
    }

    /// <summary>
    /// Uses the same texture layout as the Forgotten Stronghold, except that the footstep sounds of
    /// cave rock and stone path are swapped between Concrete and Gravel.
    /// </summary>
    protected override void setupTextures()
    {
        materialName= "StrongholdMaterial";
        terrainName= "terrainStronghold";

        railMaterial= MapBlockMaterial.Manmade;
        texturedEmpty= false;

        textureCaveRock= new TerrainTexture(   1,       1.0f,  new Vector2(.375f, .25f), true, SoundType.Footstep_Concrete);
        textureStonePath= new TerrainTexture(  2,       0.6f,  new Vector2(0f, .5f), false, SoundType.Footstep_Gravel);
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

    protected override void setupDoodads()
    {
        doodadGroups= new List<DoodadGroup>();

        // boss ogre - hall
        var pillars= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Cage/", new string[]{"CageSet"});
        // This cage group takes its ground texture from pathTextureManmade, so setupTextures must
        // already have run. It also uses one rotation step and sets markedAsReachable to false.
        var doodad= new DoodadGroup(pillars, MapBlockMaterial.Manmade, DoodadCategory.Stronghold_PillarSet, false, 0, 0, 1, 1, 1f, 1f, false, true);
        doodad.groundTexture= pathTextureManmade;
        doodad.rotationSteps= 1;
        doodad.isCentered= true;
        doodad.markedAsReachable= false;
        doodadGroups.Add(doodad);

        var doodads_rock= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Stronghold/Rocks/", new string[]{ "StonePillar1", "StonePillar3", "StonePillar4", "Rock4", "Rock5" });
        doodad= new DoodadGroup(doodads_rock, MapBlockMaterial.Natural, DoodadCategory.Stronghold_StonePillar, false, 1, 2, 4, 5, 0.8f, 2f, true, true);
        doodadGroups.Add(doodad);

        var doodads_spike= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/", new string[]{ "SpikeLarge","SpikeMedium","SpikeSmall" });
        doodad= new DoodadGroup(doodads_spike, MapBlockMaterial.Natural, DoodadCategory.Stronghold_Spikes, false, 4, 0, 1, 2, 1f, 2f, true, true);
        doodad.rotationRange= new Range3( new Vector3(-15, 0, 0), new Vector3(15, 0, 0));
        // Avoids pathTextureNatural, the stone path texture, so this group too depends on
        // setupTextures having run first.
        doodad.setTexturesToAvoid(new TerrainTexture[]{ pathTextureNatural} );
        doodadGroups.Add(doodad);

        var doodads_rubbish= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/", new string[]{ "Bones1", "Bones2", "Bones3"});
        doodad= new DoodadGroup(doodads_rubbish, MapBlockMaterial.Natural, DoodadCategory.Rubbish, false, 3, 1, 2, 6, 1.3f, 3.5f, true, true);
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);
    }

    protected override void setupPath()
    {
        pathOptions= new PathOptions();
        pathOptions.pathDistortion= 0f;
        pathOptions.closePathHoles= true;
        pathOptions.forcePathTroughConnector= true;
        pathOptions.doubleWidth= false;
    }

    protected override void setupShape()
    {
        // Monster mobs
        var mob0= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit("Units/Enemys/Trolls/TrollAxeThrower", 4, 4, false)
        });

        var mob1= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfRifle, 5, 5, false),
        });

        var mob2= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfMortar,5,5,false),

        });

        var mob_main_hall_2= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathDwarfMortar, 0, 1, false),
            new MonsterUnit(pathDwarfRifle, 1, 3, false),
            new MonsterUnit(pathOgreSlave, 2, 3, false),
        });

        var mob_main_hall_2b= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathOgreSlave, 3, 3, false),
        });

        var mob_dorpold_castle= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit(pathOgreSlave, 5, 5, false),
        });

        var mob_boss= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit("Units/Enemys/Bosses/OgerLord", 1, 1, true)
        });

        // shape
        MapBlockTemplate hub_tp= new MapBlockTemplate(4, 3, 3, 16); hub_tp.connectorChances= new float[]{ 0f, 0f, 1f, 0f }; hub_tp.material= MapBlockMaterial.Natural; hub_tp.maxChilds= 1;
        MapBlockTemplate small_tp= new MapBlockTemplate(2, 3, 0, 16);    small_tp.material= MapBlockMaterial.Manmade; small_tp.connectOnOppositeFace= true;
        // The same gate block is reused for all three halls, and each one is followed by its own
        // door.
        MapBlockTemplate hall_tp= new MapBlockTemplate(4, 1, 0, 0);      hall_tp.connectSize= 3; hall_tp.material= MapBlockMaterial.Manmade; hall_tp.isGate= true; hall_tp.connectOnOppositeFace= true;
        // The boss hall sets isOccupied to false and keeps connectOnOppositeFace like the halls
        // before it.
        MapBlockTemplate end_hall_tp= new MapBlockTemplate(4, 6, 0, 20); end_hall_tp.material= MapBlockMaterial.Manmade; end_hall_tp.connectSize= 3; end_hall_tp.isOccupied= false; end_hall_tp.connectOnOppositeFace= true;
        MapBlockTemplate end_mob_tp= new MapBlockTemplate(4, 0, 0, 16);  end_mob_tp.material= MapBlockMaterial.Manmade; end_mob_tp.maxChilds= 0; end_mob_tp.connectOnOppositeFace = true;
        MapBlockTemplate exit_tp= new MapBlockTemplate(2, 0, 0, 0);      exit_tp.material= MapBlockMaterial.Manmade; exit_tp.maxChilds= 0; exit_tp.connectSize= 3; exit_tp.connectOnOppositeFace= true;
        exit_tp.isGate= true;
        var builder= new LevelSectionBuilder(hub_tp);

        // The sequence is hub, small_tp, three gated halls, boss hall, exit. Each Add here is a
        // single-template section and this method makes no random choice.
        builder.Add(new MapBlockTemplate[]{ small_tp });
        builder.Add(new MapBlockTemplate[]{ hall_tp });
        questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));
        builder.Add(new MapBlockTemplate[]{ hall_tp });
        questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));
        // The second and third halls each get mob_main_hall_2b; the first hall gets no mob.
        builder.AddMob(new MonsterMob[]{mob_main_hall_2b});
        builder.Add(new MapBlockTemplate[]{ hall_tp });
        questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));
        builder.AddMob(new MonsterMob[]{mob_main_hall_2b});
        builder.Add(new MapBlockTemplate[]{ end_hall_tp });
        // The boss section is the only one here that turns off shuffleTemplates and autosortMobs.
        builder.Last.shuffleTemplates= false;
        builder.AddMob(new MonsterMob[]{mob_boss});
        builder.Last.autosortMobs= false;
        // The door is registered on the boss section before the exit gate is appended.
        questItemManager.doors.Add(new QuestItemTemplate( _StrongholdGate, builder.Last, 6f ));
        builder.Add(new MapBlockTemplate[]{ exit_tp });

        // The chest goes into the exit section, the last one appended.
        chestSection= builder.Last;
        Game.SectionManager.InitSections(builder.Sections);
        sections= builder.Sections;
    }

    protected override void setupMusic()
    {
        ambientSound= "Sounds/Sfx/Atmos/SecretInTheDeep";

        fmodMusicAsset= "event:/Act III/rr_music_act3_sitd";
        reverbZonePath= "SecretInTheDeepReverbZone";
    }
}
