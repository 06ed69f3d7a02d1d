/*
 * Shared base for forest levels. It sets terrain height parameters, the chest model, standard
 * drops with a 15 to 30 gold range, fog colour, leaf and grass textures, water as the liquid, and
 * light names. Subclasses override single hooks, and some call these versions first and then
 * change individual values.
 */
using System;
using UnityEngine;

public abstract class LevelForestBase : LevelAbstract
{
	protected TerrainTexture textureGreenLeafs;

	protected TerrainTexture textureBrightGras;

	protected TerrainTexture textureBrownEarth;

	protected TerrainTexture textureStones;

	protected LevelForestBase()
	{
	}

	public override void Setup()
	{
		// base.Setup runs first, so the height values and chest model set here replace anything it
		// assigned.
		base.Setup();
		this.heightFactor = 5f;
		this.heightPersistence = 0.2f;
		this.chestModel = "Gameitems/Chests/ChestWoods";
	}

	protected override void setupDrops()
	{
		this.AddStandardDropItems();
		this.goldDrop = new Range(15f, 30f);
	}

	protected override void setupFog()
	{
		// The components equal 114/255 for red and 128/255 for green and blue, a grey with a
		// slight blue-green tint.
		RenderSettings.fogColor = new Color(0.44705883f, 0.5019608f, 0.5019608f);
	}

	protected override void setupTextures()
	{
		base.materialName = "WoodMaterial";
		base.terrainName = "terrain";
		this.railMaterial = MapBlockMaterial.Manmade;
		this.texturedEmpty = true;
		this.textureGreenLeafs = new TerrainTexture(1, 1f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Grass);
		this.textureBrightGras = new TerrainTexture(2, 0.3f, new Vector2(0.5f, 0f), false, SoundType.Footstep_Grass);
		this.textureBrownEarth = new TerrainTexture(3, 0.5f, new Vector2(0f, 0f), false, SoundType.Footstep_Gravel);
		// Brown earth serves as the path texture for both kinds and is left out of
		// naturalTextures.
		this.pathTextureManmade = this.textureBrownEarth;
		this.pathTextureNatural = this.textureBrownEarth;
		this.naturalTextures = new TerrainTexture[]
		{
			this.textureGreenLeafs,
			this.textureBrightGras
		};
		this.manmadeTextures = new TerrainTexture[0];
		this.baseTexture = this.textureGreenLeafs;
	}

	protected override void setupLiquid()
	{
		this.liquidPrefab = Game.AssetLibrary.Get("Doodads/Deco/Forest/Water", "Models/");
		this.liquidSpawnChance = 1f;
	}

	protected override void setupLight()
	{
		this.globalLight = "GlobalLightForest";
		this.playerLight = "PlayerLightDesert";
	}
}
