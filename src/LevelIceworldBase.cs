/*
 * Shared base for ice-world levels. It sets terrain height, the frozen chest model, a gold drop
 * range, white fog, the ice-world material and textures, and lighting, which subclasses inherit.
 */
using UnityEngine;

public abstract class LevelIceworldBase : LevelAbstract
{
  protected TerrainTexture textureSnow;
  protected TerrainTexture textureIce;
  protected TerrainTexture textureGravel;
  protected TerrainTexture textureGreyFloor;

  protected LevelIceworldBase()
  {
  }

  /// <summary>
  /// Subclasses that call base.Setup() and then assign heightFactor or heightPersistence replace
  /// the values set here.
  /// </summary>
  public override void Setup()
  {
    base.Setup();
    heightFactor = 8f;
    heightPersistence = 0.5f;
    chestModel = "Gameitems/Chests/ChestFrozen";
  }

  protected override void setupDrops()
  {
    AddStandardDropItems();
    goldDrop = new Range(15f, 30f);
  }

  protected override void setupFog()
  {
    RenderSettings.fogColor = new Color(1f, 1f, 1f);
  }

  protected override void setupTextures()
  {
    materialName = "IceworldMaterial";
    terrainName = "terrain";
    railMaterial = MapBlockMaterial.Manmade;
    texturedEmpty = true;
    // Every texture uses gravel footsteps. Snow is the base texture and appears in both arrays,
    // while gravel serves only as the natural path texture.
    textureSnow = new TerrainTexture(1, 1f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Gravel);
    textureGravel = new TerrainTexture(2, 0.4f, new Vector2(0.0f, 0.0f), false, SoundType.Footstep_Gravel);
    textureGreyFloor = new TerrainTexture(3, 0.3f, new Vector2(0.5f, 0.0f), false, SoundType.Footstep_Gravel);
    textureIce = new TerrainTexture(4, 0.2f, new Vector2(0.0f, 0.5f), false, SoundType.Footstep_Gravel);
    pathTextureManmade = textureGreyFloor;
    pathTextureNatural = textureGravel;
    naturalTextures = new TerrainTexture[2]
    {
      textureSnow,
      textureIce
    };
    manmadeTextures = new TerrainTexture[3]
    {
      textureSnow,
      textureGreyFloor,
      textureIce
    };
    baseTexture = textureSnow;
  }

  protected override void setupLight()
  {
    globalLight = "GlobalLightIceworld";
    playerLight = "PlayerLightDesert";
  }
}
