/*
 * Builds the forest-of-thorns level on top of LevelForestBase. It replaces the gold range, lights,
 * music, doodads and path options, and assembles a partly random section chain. setupShape picks
 * two area ids from a pool, lays out one section group per area, appends the shrine block in one
 * randomly chosen area, and then adds a key or village quest with a gate after an area when the
 * quest setup asks for one. It ends with a small block and the boss block. The shrine, doors,
 * quests and chest are registered by capturing levelSectionBuilder.Last at the right moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelForestOfThorns : LevelForestBase
{
	private SpawnerGroup houseGroup;

	private static class Area
	{
		public const int Wood = 0;

		public const int TreeIsle = 1;

		public const int Village = 2;

		public const int Boss = 3;
	}

	public LevelForestOfThorns()
	{
	}

	protected override void setupDrops()
	{
		// base.setupDrops adds the standard items and sets gold to 15 to 30. The next line then
		// lowers the minimum, giving 10 to 30.
		base.setupDrops();
		this.goldDrop = new Range(10f, 30f);
	}

	/// <summary>
	/// There is no base call, so both light names here fully replace the LevelForestBase values.
	/// </summary>
	protected override void setupLight()
	{
		this.globalLight = "GlobalLightForest1";
		this.playerLight = "PlayerLightForest";
	}

	/// <summary>
	/// There is no base call, so the ambient sound, music event and reverb zone are all set here.
	/// </summary>
	protected override void setupMusic()
	{
		this.ambientSound = "Sounds/Sfx/Atmos/ForestOfThorns";
		this.fmodMusicAsset = "event:/Act II/rr_music_act2_fot";
		this.reverbZonePath = "ForestOfThornsReverbZone";
	}

	/// <summary>
	/// Fills doodadGroups with campfire, tree, rock, hut, trunk and foliage groups, then passes the
	/// complete list to adaptGroupSize with 4 and 3. That call has to stay after the last Add to
	/// cover every group.
	/// </summary>
	protected override void setupDoodads()
	{
		this.doodadGroups = new List<DoodadGroup>();
		GameObject[] allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Shared/", new string[]
		{
			"Campfire2"
		});
		DoodadGroup doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Shared_Campfire, false, 12, 0, 1, 0, 1f, 1f, false, true);
		doodadGroup.groundTexture = this.pathTextureNatural;
		doodadGroup.markedAsReachable = true;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"TreeGreen1",
			"TreeGreen2"
		});
		// TreeGreen and TreeBlue are each loaded twice. Here they form reachable Forest_InnerTrees
		// groups, and below they form Forest_Trees groups that avoid the path texture.
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_InnerTrees, false, 12, 0, 6, 3, 1.5f, 3f, true, true);
		doodadGroup.markedAsReachable = true;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"TreeBlue1",
			"TreeBlue2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_InnerTrees, false, 12, 0, 3, 3, 1.5f, 3f, true, true);
		doodadGroup.markedAsReachable = true;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Rocks/", new string[]
		{
			"DestrRock1",
			"DestrRock2",
			"DestrRock3",
			"Rock1",
			"Rock2",
			"Rock3"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_DestrRock, true, 6, 0, 9, 4, 1f, 2f, true, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		doodadGroup.groundTexture = this.pathTextureNatural;
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"TreeGreen1",
			"TreeGreen2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_Trees, false, 2, 1, 18, 4, 2f, 4f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"TreeBlue1",
			"TreeBlue2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_Trees, false, 2, 1, 18, 3, 2f, 4f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Rocks/", new string[]
		{
			"Rock1",
			"Rock2",
			"Rock3",
			"Rock4",
			"Rock5"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_Trees, false, 2, 1, 12, 4, 1f, 3f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = new GameObject[]
		{
			Game.AssetLibrary.Get(pathHouse, "Models/")
		};
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_TrollHut, true, 4, 0, 2, 1, 5f, 30f, false, true);
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"Trunk1",
			"Trunk2",
			"Trunk3",
			"ForestGrass1",
			"ForestGrass2",
			"Rootage",
			"Rootage"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Forest_Trunk, true, 1, 0, 12, 2, 1f, 2f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"LargePlant1",
			"LargePlant2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Tree, false, 2, 1, 20, 3, 3f, 4f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"Rootage"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 2, 1, 35, 3, 2f, 3f, false, false);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"CurledRoots"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 3, 0, 30, 3, 2.5f, 4f, false, false);
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"ForestGrass1",
			"ForestGrass2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 2, 0, 65, 8, 0.5f, 1f, false, false);
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"BluePlant1",
			"BluePlant2"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 1, 0, 45, 6, 2f, 3f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		allFromFolder = Game.AssetLibrary.GetAllFromFolder("Doodads/Deco/Forest/Foliage/", new string[]
		{
			"Mushrooms"
		});
		doodadGroup = new DoodadGroup(allFromFolder, MapBlockMaterial.Natural, DoodadCategory.Foliage, false, 1, 1, 8, 3, 1f, 2f, false, true);
		doodadGroup.setTexturesToAvoid(new TerrainTexture[]
		{
			this.pathTextureNatural
		});
		this.doodadGroups.Add(doodadGroup);
		this.adaptGroupSize(this.doodadGroups, 4f, 3f);
	}

	protected override void setupPath()
	{
		this.pathOptions = new PathOptions();
		// Compared with the desert tutorial, distortion is lower, and paths are forced through
		// connector blocks.
		this.pathOptions.pathDistortion = 0.4f;
		this.pathOptions.closePathHoles = true;
		this.pathOptions.forcePathTroughConnector = true;
		this.pathOptions.doubleWidth = false;
	}

	/// <summary>
	/// Declares mobs and templates, then builds the start section, a random middle part with
	/// per-area quests and the shrine, and a fixed tail with the boss. Every quest, door and shrine
	/// reference captures levelSectionBuilder.Last, so the order of Add calls decides which section
	/// each one lands in.
	/// </summary>
	protected override void setupShape()
	{
		MonsterMob trollMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathTroll, 3, 4, false)
		});
		MonsterMob shamanMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit("Units/Enemys/Trolls/TrollShaman", 1, 2, false),
			new MonsterUnit(pathTroll, 4, 5, false)
		});
		MonsterMob axeThrowerMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit("Units/Enemys/Trolls/TrollAxeThrower", 2, 3, false),
			new MonsterUnit(pathTroll, 2, 3, false)
		});
		MonsterMob ogreMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathOgreClub, 1, 1, false),
			new MonsterUnit("Units/Enemys/Trolls/TrollAxeThrower", 2, 2, false)
		});
		MonsterMob ogreBossMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathOgreClub, 1, 1, true),
			new MonsterUnit("Units/Enemys/Trolls/TrollAxeThrower", 2, 2, false)
		});
		MonsterMob ogreKeyMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathOgreClub, 1, 0, false)
		});
		MonsterMob satyrMob = new MonsterMob(new MonsterUnit[]
		{
			new MonsterUnit(pathSatyrClawFighter, 1, 0, false)
		});
		MapBlockTemplate startBlock = new MapBlockTemplate(3, 3, 4, 0)
		{
			connectSize = 2,
			maxChilds = 1
		};
		MapBlockTemplate smallBlock = new MapBlockTemplate(2, 2, 5, 0);
		MapBlockTemplate deadEndBlock = new MapBlockTemplate(3, 3, 5, 0);
		deadEndBlock.maxChilds = 0;
		MapBlockTemplate mediumBlock = new MapBlockTemplate(5, 5, 7, 0)
		{
			connectSize = 2
		};
		MapBlockTemplate largeBlock = new MapBlockTemplate(6, 6, 10, 0);
		MapBlockTemplate gateBlock = new MapBlockTemplate(3, 0, 1, 0)
		{
			isGate = true,
			connectOnOppositeFace = true,
			connectSize = 1
		};
		MapBlockTemplate connectorBlock = new MapBlockTemplate(4, 1, 3, 0)
		{
			connectOnOppositeFace = true
		};
		MapBlockTemplate bridgeGateBlock = new MapBlockTemplate(2, 2, 1, 12)
		{
			maxChilds = 1,
			connectSize = 1,
			connectOnOppositeFace = true,
			isGate = true
		};
		MapBlockTemplate bossBlock = new MapBlockTemplate(4, 4, 6, 0);
		MapBlockTemplate villageBlock = new MapBlockTemplate(4, 6, 4, 0)
		{
			connectSize = 1,
			isGate = true
		};
		MapBlockTemplate shrineBlock = new MapBlockTemplate(3, 2, 6, 0)
		{
			connectSize = 1,
			maxChilds = 0,
			isShrineBlock = true
		};
		LevelSectionBuilder levelSectionBuilder = new LevelSectionBuilder(startBlock);
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			smallBlock
		});
		// This count sizes the area pick, the shrine index range and the quest setup array. All
		// three must agree with the loop bound.
		int areaCount = 2;
		// The pool lists Wood and TreeIsle twice each.
		List<int> randomAreas = this.GetRandomAreas(areaCount, new int[]
		{
			Area.Wood,
			Area.Wood,
			Area.TreeIsle,
			Area.TreeIsle
		});
		// Boss is appended after the random picks. The loop below reads only indices below
		// areaCount.
		randomAreas.Add(Area.Boss);
		// Unity's integer Random.Range excludes its upper bound, so with areaCount 2 this is 0 or
		// 1. It therefore always matches one loop iteration, and shrineSection is set before its
		// use after the loop.
		int shrineIndex = UnityEngine.Random.Range(0, areaCount);
		LevelSection shrineSection = null;
		// Both quest types are registered with 1f before GetQuestSetup returns the per-area array
		// indexed by i below.
		this.SetupQuest(LevelAbstract.QuestType.Key, 1f);
		this.SetupQuest(LevelAbstract.QuestType.None, 1f);
		LevelAbstract.QuestType[] questSetup = this.GetQuestSetup(areaCount);
		for (int i = 0; i < areaCount; i++)
		{
			int area = randomAreas[i];
			// Wood and TreeIsle differ only in their block templates. Both add two troll mobs
			// followed by two random picks from the same candidate lists.
			if (area == Area.Wood)
			{
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					smallBlock,
					mediumBlock,
					deadEndBlock,
					mediumBlock
				});
				levelSectionBuilder.AddMob(new MonsterMob[]
				{
					trollMob,
					trollMob,
					this.pickRandom(new MonsterMob[]
					{
						shamanMob,
						axeThrowerMob
					}),
					this.pickRandom(new MonsterMob[]
					{
						axeThrowerMob,
						ogreMob,
						shamanMob
					})
				});
			}
			else if (area == Area.TreeIsle)
			{
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					smallBlock,
					largeBlock,
					largeBlock
				});
				levelSectionBuilder.AddMob(new MonsterMob[]
				{
					trollMob,
					trollMob,
					this.pickRandom(new MonsterMob[]
					{
						shamanMob,
						axeThrowerMob
					}),
					this.pickRandom(new MonsterMob[]
					{
						axeThrowerMob,
						ogreMob,
						shamanMob
					})
				});
			}
			// The shrine block joins whatever section is currently last. If the area matched
			// neither branch above, that is the section from the previous step.
			if (i == shrineIndex)
			{
				levelSectionBuilder.Last.Add(shrineBlock);
				levelSectionBuilder.Last.shuffleTemplates = false;
				shrineSection = levelSectionBuilder.Last;
			}
			// Forest_Village and Key each append extra sections after the area. Any other value,
			// such as None, adds nothing.
			switch (questSetup[i])
			{
			case LevelAbstract.QuestType.Forest_Village:
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					villageBlock
				});
				this.houseGroup.populatedSection = levelSectionBuilder.Last;
				// The village case registers two doors: one in the village section with 12, and
				// one in the following gate section with 4.
				this.questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", levelSectionBuilder.Last, 12, 0f, null, 0));
				this.quests.Add(new CageQuest(levelSectionBuilder.Last, "Passed Forest1 Village Quest"));
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					gateBlock
				});
				this.questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", levelSectionBuilder.Last, 4, 0f, null, 0));
				break;
			case LevelAbstract.QuestType.Key:
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					smallBlock
				});
				// The key-holding ogre, the key item and a trailing troll mob are attached in that
				// order to the same smallBlock section.
				levelSectionBuilder.AddMob(new MonsterMob[]
				{
					ogreKeyMob
				});
				levelSectionBuilder.AddItem(this.standardKey);
				levelSectionBuilder.AddMob(new MonsterMob[]
				{
					trollMob
				});
				levelSectionBuilder.Add(new MapBlockTemplate[]
				{
					gateBlock
				});
				this.questItemManager.doors.Add(new QuestItemTemplate("Gameitems/Doors/Door/Door", levelSectionBuilder.Last, 4, 0f, null, 0));
				// KeyQuest links the key to the gate section whose door was registered on the line
				// above.
				this.quests.Add(new KeyQuest(this.standardKey, levelSectionBuilder.Last, "Passed Forest1 Key Quest"));
				break;
			}
		}
		// A fixed small block separates the random part from the boss block.
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			smallBlock
		});
		levelSectionBuilder.Add(new MapBlockTemplate[]
		{
			bossBlock
		});
		levelSectionBuilder.AddMob(new MonsterMob[]
		{
			ogreBossMob
		});
		// Registered after the loop because shrineSection is known only once the chosen area has
		// been built.
		this.questItemManager.shrines.Add(new QuestItemTemplate("Gameitems/Misc/ShrineForest", shrineSection, 8, 0f, this.pathTextureNatural, 0));
		// The boss section also holds the chest, and it is the last section passed to
		// SectionManager.
		this.chestSection = levelSectionBuilder.Last;
		Game.SectionManager.InitSections(levelSectionBuilder.Sections);
		this.sections = levelSectionBuilder.Sections;
	}
}
