/*
 * Supplies settings shared by desert levels: standard drops with 5 to 10 gold, a fixed fog colour,
 * sand and stone terrain textures, desert lights and an ambient sound, leaving doodads, path and
 * shape to each concrete level.
 */
using UnityEngine;
using Expression = System.Linq.Expressions;

public abstract class LevelDesertBase : LevelAbstract
{
    protected TerrainTexture textureBrownStones;
    protected TerrainTexture textureDesertSand;
    protected TerrainTexture texturePathSand;
    protected TerrainTexture textureYellowSand;

    protected LevelDesertBase() : base() { }

    public override void Setup()
    {
        // All hooks run inside base.Setup before these assignments, so any hook reading
        // heightFactor, heightPersistence or chestModel still sees the earlier values, such as 0
        // and the basic chest path.
        base.Setup();
        heightFactor = 5f;
        heightPersistence = 0.2f;
        chestModel = "Gameitems/Chests/ChestDesert";
    }

    protected override void setupDrops()
    {
        AddStandardDropItems();
        goldDrop = new Range(5, 10);
    }

    protected override void setupFog()
    {
        // Writes Unity's global RenderSettings, so the colour applies to the whole scene, not only
        // to this level object.
        RenderSettings.fogColor = new Color(0.44705883f, 0.5019608f, 0.5019608f, 1);
    }

    protected override void setupTextures()
    {
        materialName = "DesertMaterial";
        terrainName = "terrain";
        railMaterial = MapBlockMaterial.Manmade;
        texturedEmpty = true;

        textureDesertSand = new TerrainTexture(1, 1.0f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Sand);
        textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0f, 0f), false, SoundType.Footstep_Concrete);
        texturePathSand = new TerrainTexture(4, 0.3f, new Vector2(0.5f, 0f), false, SoundType.Footstep_Gravel);

        pathTextureManmade = texturePathSand;
        pathTextureNatural = texturePathSand;
        naturalTextures = new TerrainTexture[]{textureDesertSand, textureBrownStones };
        // No manmade textures here, and the same sand texture serves both manmade and natural
        // paths.
        manmadeTextures = new TerrainTexture[] { };
        baseTexture = textureDesertSand;
    }

    protected override void setupLight()
    {
        globalLight = "GlobalLightDesert";
        playerLight = "PlayerLightDesert";
    }

    protected override void setupMusic()
    {
        ambientSound = "Sounds/Sfx/Atmos/DustyPaths";
    }


}
