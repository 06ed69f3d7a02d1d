/*
 * Holds the Stronghold settings that the derived levels share. Setup sets the terrain height
 * values and the chest model after base.Setup runs. setupDrops adds the standard items plus a gold
 * range, and the other hooks set fog, textures, lights and an empty music hook. SetupLava is a
 * helper that derived levels call from their own setupLiquid.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class LevelStrongholdBase : LevelAbstract
{
    /// <summary>
    /// These are created in setupTextures here and again in each derived override, which replaces
    /// this one without calling it.
    /// </summary>
    protected TerrainTexture textureCaveRock,
                             textureStonePath,
                             textureRedStones,
                             textureMetalPlates;

    protected LevelStrongholdBase()
    {
    }

    public override void Setup()
    {
        base.Setup();

        heightFactor= 2f;
        heightPersistence= 0.5f;

        chestModel= "Gameitems/Chests/ChestStronghold";
    }

    protected override void setupDrops()
    {
        AddStandardDropItems();

        // The gold range is set after the standard drop items are added.
        goldDrop= new Range(10f, 40f);
    }

    protected override void setupFog()
    {
        RenderSettings.fogColor= new Color( 1.0f, 0.17254902f, 0.03137255f );
    }

    protected override void setupTextures()
    {
        materialName= "StrongholdMaterial";
        terrainName= "terrainStronghold";

        railMaterial= MapBlockMaterial.Manmade;
        texturedEmpty= false;

        textureCaveRock= new TerrainTexture(   1,       1.0f,  new Vector2(.375f, .25f), true, SoundType.Footstep_Gravel);
        textureStonePath= new TerrainTexture(  2,       0.6f,  new Vector2(0f, .5f), false, SoundType.Footstep_Concrete);
        textureRedStones= new TerrainTexture(  3,       1.0f,  new Vector2(0, 0), false, SoundType.Footstep_Concrete);
        textureMetalPlates= new TerrainTexture(5,       0f,    new Vector2(.5f, 0), false, SoundType.Footstep_Concrete);

        // Manmade paths use red stones here, while the derived levels switch them to metal plates.
        pathTextureManmade= textureRedStones;
        pathTextureNatural= textureStonePath;
        naturalTextures= new TerrainTexture[]{  textureCaveRock };
        manmadeTextures= new TerrainTexture[]{  textureRedStones, textureMetalPlates };
    }

    protected override void setupLight()
    {
        globalLight= "GlobalLightStronghold";
        playerLight= "PlayerLightDesert";
    }

    protected override void setupMusic()
    {
    }

    protected void SetupLava()
    {
        // The derived levels call this from their setupLiquid overrides to set the lava prefab and
        // a spawn chance of 1f.
        liquidPrefab= Game.AssetLibrary.Get( "Doodads/Deco/Stronghold/Lava", "Models/");
        liquidSpawnChance= 1f;
    }
}
