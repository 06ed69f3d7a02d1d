/*
 * Sets up the end-boss level of the Iceworld set by overriding the setup hooks of
 * LevelIceworldBase. Setup changes the terrain height values, and the other hooks fill in drop
 * templates, music paths, four terrain textures, fog, one tower doodad group and path options.
 * setupShape builds a short chain: a starting platform, then one large section that holds the
 * DarkMage boss. It hands the sections to Game.SectionManager and marks that last section as the
 * chest section.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class LevelIceworldTheLich : LevelIceworldBase
{
    enum Area {Platforms, Huge, Boss};

    TerrainTexture textureGreyFloorBase;


    public LevelIceworldTheLich()
    {
        // The seed is fixed in the constructor, so every instance starts with the same value
        // before Setup or any setup hook can run.
        seed= -929419328;
    }

    public override void Setup()
    {
        base.Setup();

        // These are assigned after base.Setup, so they win over anything that call put into the
        // same fields.
        heightFactor= 0f;
        heightPersistence= 0.2f;

        isEndBossLevel= true;
    }

    protected override void setupDrops()
    {
        // base.setupDrops is not called, so this override registers only these two templates; the
        // Mana entry is limited to the Enemy tag and carries the ManaGlobe model.
        Game.DropManager.Add(new DropTemplate(DropType.Nothing, 1.0f, 0f));

        Game.DropManager.Add(new DropTemplate( DropType.Mana,  0.2f,
                                               0.0f,
                                               new GameTag[]{GameTag.Enemy},
                                               Game.AssetLibrary.Get("Gameitems/HealthItems/ManaGlobe", "Models/")
                                              ));

    }

    protected override void setupMusic()
    {
        ambientSound= "Sounds/Sfx/Atmos/TheLich";

        fmodMusicAsset= "event:/Act IV/rr_music_act4_tl";
        reverbZonePath= "TheLichReverbZone";
    }

    protected override void setupTextures()
    {
        materialName= "IceworldMaterial";
        terrainName= "terrain";

        railMaterial= MapBlockMaterial.Manmade;
        texturedEmpty= true;

        textureSnow= new TerrainTexture(   1,       1.0f,  new Vector2(.375f, .25f), true, SoundType.Footstep_Snow);
        textureIce= new TerrainTexture(    2,       0.5f,  new Vector2(0f, .5f), false, SoundType.Footstep_Concrete);
        textureGravel= new TerrainTexture( 3,       0f,  new Vector2(0, 0), false, SoundType.Footstep_Gravel);
        textureGreyFloor= new TerrainTexture( 4,    0.4f,  new Vector2(.5f, 0), false, SoundType.Footstep_Concrete);

        // Both path kinds and both texture lists use the same entries, so a block's Manmade or
        // Natural material does not change how it is textured here.
        pathTextureNatural= textureGreyFloor;
        pathTextureManmade= textureGreyFloor;

        naturalTextures= new TerrainTexture[]{  textureSnow, textureGreyFloor };
        manmadeTextures= new TerrainTexture[]{  textureSnow, textureGreyFloor };

        baseTexture= textureSnow;
    }

    protected override void setupFog()
    {
        RenderSettings.fogColor= new Color(   0.196078435f, 0.3921569f, 0.4901961f );
        RenderSettings.fogEndDistance= 2000f;
    }

    protected override void setupDoodads()
    {
        doodadGroups= new List<DoodadGroup>();

        var towers= Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Iceworld/Boss/", new string[]{"BossLevelTower"});
        // This is the only doodad group of the level: every BossLevelTower asset, placed on
        // Manmade blocks, with one rotation step where the Stronghold levels use four.
        var doodad= new DoodadGroup(towers, MapBlockMaterial.Manmade, DoodadCategory.Iceworld_Buildings, false, 20, 0, 1, 1, 1f, 1f, false, true);
        doodad.rotationSteps= 1;
        doodad.isCentered= true;
        doodad.markedAsReachable= true;
        doodadGroups.Add(doodad);
    }

    protected override void setupPath()
    {
        pathOptions= new PathOptions();
        pathOptions.pathDistortion= 0.65f;
        pathOptions.closePathHoles= true;
        pathOptions.forcePathTroughConnector= false;
        pathOptions.doubleWidth= false;
    }

    protected override void setupShape()
    {
        // Monster mobs
        var the_lich= new MonsterMob(new MonsterUnit[]{
            new MonsterUnit("Units/Enemys/BossDarkMage/DarkMage", 1, 1, true)
        });

        // This is the start block of the chain; in its connectorChances only the third of four
        // entries is nonzero, and maxChilds is 1.
        MapBlockTemplate platform_a_tp= new MapBlockTemplate(4, -1, 0,  20); platform_a_tp.material= MapBlockMaterial.Manmade; platform_a_tp.maxChilds= 1; platform_a_tp.connectorChances= new float[]{ 0f, 0f, 1f, 0f }; platform_a_tp.connectOnOppositeFace= true;
        MapBlockTemplate platform_b_tp= new MapBlockTemplate(4, 1, 0,   20); platform_b_tp.connectOnOppositeFace= true; platform_b_tp.material= MapBlockMaterial.Manmade;
        MapBlockTemplate huge_tp= new MapBlockTemplate(6, 6, 0,         20); huge_tp.material= MapBlockMaterial.Manmade;
        // It is used three times after huge_tp in the boss section; maxChilds 0 means no further
        // block is chained onto these.
        MapBlockTemplate small_end_tp= new MapBlockTemplate(4, -1, 0,   20); small_end_tp.material= MapBlockMaterial.Manmade; small_end_tp.maxChilds= 0;

        var builder= new LevelSectionBuilder(platform_a_tp);

        builder.Add(new MapBlockTemplate[]{ huge_tp, small_end_tp, small_end_tp, small_end_tp });
        // Keeps huge_tp first and the three small_end_tp after it, in the order given.
        builder.Last.shuffleTemplates= false;
        // The boss mob goes straight into the section's mobs list instead of through
        // builder.AddMob.
        builder.Last.mobs.Add(the_lich);

        // The boss section is also the chest section; InitSections gets the same list that is then
        // stored in sections.
        chestSection= builder.Last;
        Game.SectionManager.InitSections(builder.Sections);
        sections= builder.Sections;
    }
}
