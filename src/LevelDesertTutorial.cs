/*
 * Configures a desert tutorial level by overriding the setup hooks of LevelDesertBase: terrain
 * textures, item drops, doodad groups, path options, a fixed chain of sections with their monsters
 * and quest items, and music. Each hook fills level fields or registers objects with shared
 * managers (Game.DropManager, Game.SectionManager, questItemManager). Sections are added in one
 * fixed order from the start block to the boss block. The shrine sits in the third section, a door
 * is placed on a one-block gate, and the chest goes into the boss section.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelDesertTutorial : LevelDesertBase
{
	private SpawnerGroup skeletonSpawner;

	private SpawnerGroup houseGroup;

	public static class Area
	{
		public const int WalledDeeps = 0;

		public const int Deeps = 1;

		public const int Platforms = 2;

		public const int Boss = 3;
	}

	public LevelDesertTutorial()
	{
	}

	/// <summary>
	/// Material and terrain names are set before the textures. TerrainTexture indices 1 to 4 are
	/// assigned in order, and the first three become the natural fill set.
	/// </summary>
	protected override void setupTextures()
	{
		base.materialName = "DesertMaterial";
		base.terrainName = "terrainDesert";
		this.railMaterial = MapBlockMaterial.Manmade;
		this.texturedEmpty = true;
		this.textureDesertSand = new TerrainTexture(1, 1f, new Vector2(0.375f, 0.25f), true, SoundType.Footstep_Sand);
		this.textureBrownStones = new TerrainTexture(2, 0.5f, new Vector2(0f, 0f), false, SoundType.Footstep_Concrete);
		this.textureYellowSand = new TerrainTexture(3, 0.4f, new Vector2(0.5f, 0f), false, SoundType.Footstep_Gravel);
		this.texturePathSand = new TerrainTexture(4, 0.3f, new Vector2(0.5f, 0f), false, SoundType.Footstep_Gravel);
		// Both path kinds share the same texturePathSand object, which is not among
		// naturalTextures, so path ground stays distinct from the natural fill.
		this.pathTextureManmade = this.texturePathSand;
		this.pathTextureNatural = this.texturePathSand;
		this.naturalTextures = new TerrainTexture[]
		{
			this.textureDesertSand,
			this.textureBrownStones,
			this.textureYellowSand
		};
		// An empty array rather than null, so code reading manmadeTextures sees zero entries.
		this.manmadeTextures = new TerrainTexture[0];
		this.baseTexture = this.textureDesertSand;
	}

	/// <summary>
	/// Registers four drop templates with the shared Game.DropManager. Gold lists both
	/// GameTag.Enemy and GameTag.Destructible, Health and Mana list only Enemy, and Nothing has no
	/// tags or model.
	/// </summary>
	protected override void setupDrops()
	{
		Game.DropManager.Add(new DropTemplate(DropType.Nothing, 1f, 0f));
		Game.DropManager.Add(new DropTemplate(DropType.Gold, 0.5f, 0f, new GameTag[]
		{
			GameTag.Enemy,
			GameTag.Destructible
		}, Game.AssetLibrary.Get("Gameitems/GoldRunes/CoinSpawner", "Models/")));
		Game.DropManager.Add(new DropTemplate(DropType.Health, 0.3f, 0.05f, new GameTag[]
		{
			GameTag.Enemy
		}, Game.AssetLibrary.Get("Gameitems/HealthItems/HealthGlobe", "Models/")));
		Game.DropManager.Add(new DropTemplate(DropType.Mana, 0.2f, 0.05f, new GameTag[]
		{
			GameTag.Enemy
		}, Game.AssetLibrary.Get("Gameitems/HealthItems/ManaGlobe", "Models/")));
		// Gold amount range of 5 to 15, a third to a half of the 15 to 30 that LevelForestBase
		// uses.
		this.goldDrop = new Range(5f, 15f);
	}

	/// <summary>
	/// Rebuilds doodadGroups from a new list. Each asset set is fetched by folder plus a name
	/// filter, wrapped in a DoodadGroup, tuned through groundTexture, markedAsReachable,
	/// rotationRange or setTexturesToAvoid, and then appended.
	/// </summary>
	protected override void setupDoodads()
	{
		this.doodadGroups = new List<DoodadGroup>();
		GameObject[] allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/", new string[]
		{
			"Plants1",
			"Plants2"
		});
		DoodadGroup doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 3, 0, 20, 3, 1.5f, 3f, true, false);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.textureBrownStones
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Rocks/", new string[]
		{
			"RockSet1",
			"RockSet2",
			"RockSet3"
		});
		// Inner rock sets are flagged reachable and get the path texture as ground, the same
		// treatment the destructible rocks receive below.
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Desert_InnerRocks, false, 12, 0, 5, 3, 2f, 3f, true, true);
		doodadGroup.markedAsReachable = true;
		doodadGroup.groundTexture = this.pathTextureNatural;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Rocks/", new string[]
		{
			"Rock1",
			"Rock2",
			"Rock3",
			"Rock4",
			"Rock5"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Desert_Rock, false, 2, 2, 40, 4, 4f, 10f, true, true);
		// Large rocks and trees sit on brown stones, the texture the foliage group above was told
		// to avoid.
		doodadGroup.groundTexture = this.textureBrownStones;
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/", new string[]
		{
			"DesertTree1",
			"DesertTree2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Desert_Tree, false, 2, 2, 8, 3, 4f, 5f, true, true);
		doodadGroup.groundTexture = this.textureBrownStones;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Rocks/", new string[]
		{
			"DestrRock1",
			"DestrRock2",
			"DestrRock3"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Desert_Rock, true, 2, 2, 5, 3, 0.8f, 2f, true, true);
		doodadGroup.markedAsReachable = true;
		doodadGroup.groundTexture = this.pathTextureNatural;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Foliage/", new string[]
		{
			"SpikeLarge",
			"SpikeMedium",
			"SpikeSmall"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Spikes, false, 2, 1, 8, 2, 1.5f, 5f, true, true);
		// Spikes may tilt between -20 and 20 on X only. The Y and Z bounds are both zero.
		doodadGroup.rotationRange = new Range3(new Vector3(-20f, 0f, 0f), new Vector3(20f, 0f, 0f));
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/", new string[]
		{
			"Bones1",
			"Bones2",
			"Bones3",
			"Rubbish1",
			"Rubbish2",
			"Rubbish3"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Rubbish, false, 2, 1, 3, 4, 0.3f, 2f, true, false);
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Desert/Vases/", new string[]
		{
			"VaseSet1",
			"VaseSet2",
			"VaseSet3",
			"VaseSet4"
		});
		// Vases are the only group in this method built with false in the second-to-last
		// constructor argument.
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Vase, true, 3, 1, 8, 1, 10f, 10f, false, true);
		this.doodadGroups.Add(doodadGroup);
	}

	/// <summary>
	/// Distortion is 0.65 here, against 0.4 in LevelForestOfThorns, and paths are not forced
	/// through connector blocks.
	/// </summary>
	protected override void setupPath()
	{
		this.pathOptions = new PathOptions();
		this.pathOptions.pathDistortion = 0.65f;
		this.pathOptions.closePathHoles = true;
		this.pathOptions.forcePathTroughConnector = false;
		this.pathOptions.doubleWidth = false;
	}

	/// <summary>
	/// Declares mobs and block templates, then chains sections in a LevelSectionBuilder from the
	/// start block to the boss block. The shrine, the door and chestSection each capture
	/// levelSectionBuilder.Last right after the Add they belong to. Reordering an Add between them
	/// would attach the item to a different section.
	/// </summary>
	protected override void setupShape()
	{
		MonsterMob trollMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathTroll, 4, 0, false)
		});
		MonsterMob warTrollMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathWarTroll, 2, 2, false),
			new MonsterUnit(pathTroll, 4, 4, false)
		});
		// The tutorial boss is the only unit in this level constructed with its final flag set to
		// true.
		MonsterMob bossMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit("Units/Enemys/Trolls/WartrollTutorialBoss", 1, 1, true),
			new MonsterUnit(pathTroll, 4, 4, false)
		});
		MapBlockTemplate startBlock = new MapBlockTemplate(4, 4, 4, 0)
		{
			maxChilds = 1
		};
		MapBlockTemplate connectorBlock = new MapBlockTemplate(2, 3, 4, 0)
		{
			connectOnOppositeFace = true
		};
		MapBlockTemplate largeBlock = new MapBlockTemplate(6, 6, 6, 0);
		MapBlockTemplate deepsBlock = new MapBlockTemplate(3, 5, 6, 8)
		{
			borderTypes = new MapCellType[]
			{
				MapCellType.BorderHidden,
				MapCellType.BorderHidden,
				MapCellType.BorderVisible,
				MapCellType.BorderVisible
			},
			outlineDeeps = true
		};
		MapBlockTemplate wideDeepsBlock = new MapBlockTemplate(6, 7, 8, 8)
		{
			outlineDeeps = true
		};
		MapBlockTemplate gateBlock = new MapBlockTemplate(2, 1, 4, 0)
		{
			maxChilds = 1,
			connectSize = 1,
			connectOnOppositeFace = true,
			isGate = true
		};
		MapBlockTemplate shrineBlock = new MapBlockTemplate(3, 5, 5, 0)
		{
			connectSize = 2,
			maxChilds = 0,
			isShrineBlock = true
		};
		MapBlockTemplate bossBlock = new MapBlockTemplate(5, 5, 6, 0);
		LevelSectionBuilder levelSectionBuilder = new LevelSectionBuilder(startBlock);
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			largeBlock,
			deepsBlock
		});
		// Read right after the Add, so this disables shuffleTemplates for the large-plus-deeps
		// section.
		levelSectionBuilder.Last.shuffleTemplates = false;
		levelSectionBuilder.AddMob(new MonsterMob[]
		{
			trollMob,
			trollMob
		});
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			wideDeepsBlock,
			deepsBlock
		});
		levelSectionBuilder.AddMob(new MonsterMob[]
		{
			warTrollMob,
			trollMob
		});
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			largeBlock,
			wideDeepsBlock,
			shrineBlock
		});
		levelSectionBuilder.AddMob(new MonsterMob[]
		{
			trollMob,
			warTrollMob,
			warTrollMob
		});
		// Applies to the section ending in shrineBlock. That same Last reference is handed to the
		// shrine template on the next line.
		levelSectionBuilder.Last.shuffleTemplates = false;
		// The shrine is bound to the third section and receives pathTextureNatural as its texture
		// argument.
		this.questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineDesert", levelSectionBuilder.Last, 8, 0f, this.pathTextureNatural, 0));
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			gateBlock
		});
		// The door belongs to the one-block gate section, which lies between the shrine section
		// and the boss section.
		this.questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", levelSectionBuilder.Last, 4, 0f, null, 0));
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			bossBlock
		});
		levelSectionBuilder.AddMob(new MonsterMob[]
		{
			bossMob
		});
		// The boss section also holds the chest.
		this.chestSection = levelSectionBuilder.Last;
		// The same Sections collection is registered with the shared SectionManager and stored on
		// the level.
		Game.SectionManager.InitSections(levelSectionBuilder.Sections);
		this.sections = levelSectionBuilder.Sections;
	}

	protected override void setupMusic()
	{
		// The base runs first, so the event path and reverb zone assigned after it are the values
		// left in place.
		base.setupMusic();
		this.fmodMusicAsset = "event:/Act  I/rr_music_act1_dp";
		this.reverbZonePath = "DustyPathsReverbZone";
	}
}
