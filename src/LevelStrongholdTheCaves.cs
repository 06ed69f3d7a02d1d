/*
 * Configures one stronghold level: terrain height noise, lighting, fog, ground textures, sounds,
 * decoration groups, path options and the chain of map sections with their monsters and quest
 * gates. setupTextures fills the TerrainTexture fields that setupDoodads and setupShape later
 * read, such as textureCaveRock and pathTextureNatural, so those groups get the right textures
 * only if the texture hook has run first. setupShape feeds a LevelSectionBuilder a fixed opening,
 * two randomly picked cave areas each closed by a quest gate, and a final cave square that holds
 * the chest, then hands the sections to the section manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelStrongholdTheCaves : LevelStrongholdBase {
	public LevelStrongholdTheCaves () {
	}

	/// <summary>
	/// Integer codes for area kinds, passed as the pool to GetRandomAreas and matched in the
	/// setupShape loop; Boss is appended after the random pick and has no case in that loop.
	/// </summary>
	private static class Area {
		public const int Cave = 0;
		public const int Labyrinth = 1;
		public const int Abyss = 2;
		public const int Boss = 3;
	}

	/// <summary>
	/// The base setup runs first, so the two height values below replace whatever it assigned.
	/// </summary>
	public override void Setup () {
		base.Setup ();

		heightFactor = 7;
		heightPersistence = 0.2f;
	}

	/// <summary>
	/// Only forwards to the base class, so this level keeps the base drop setup unchanged.
	/// </summary>
	protected override void setupDrops () {
		base.setupDrops ();
	}

	protected override void setupLight () {
		globalLight = "GlobalLightStrongholdCaves";
		playerLight = "PlayerLightCaves";
	}

	protected override void setupFog () {
		// Only the fog colour is set here, to black; no other fog setting is touched.
		RenderSettings.fogColor = new Color (0, 0, 0);
	}

	protected override void setupTextures () {
		materialName = "StrongholdMaterial";
		terrainName = "terrainStronghold";
		railMaterial = MapBlockMaterial.Manmade;
		texturedEmpty = false;

		// This one cave rock instance serves as base texture, as the only natural texture, and as
		// ground under the smoke pipes.
		textureCaveRock = new TerrainTexture (1, 1, new Vector2 (0.375f, 0.25f), true, SoundType.Footstep_Gravel);
		textureRedStones = new TerrainTexture (2, 0.8f, new Vector2 (0, 0), false, SoundType.Footstep_Concrete);
		textureStonePath = new TerrainTexture (3, 0.2f, new Vector2 (0, 0.5f), false, SoundType.Footstep_Concrete);

		// These assign references to the same instances, so pathTextureNatural and
		// textureStonePath are one object when setupDoodads uses it as ground or in an avoid list.
		pathTextureManmade = textureRedStones;
		pathTextureNatural = textureStonePath;

		naturalTextures = new TerrainTexture [] {textureCaveRock};
		manmadeTextures = new TerrainTexture [] {textureRedStones};

		baseTexture = textureCaveRock;
		chestGroundTexture = textureRedStones;
	}

	protected override void setupMusic () {
		ambientSound = "Sounds/Sfx/Atmos/TheCaves";
		fmodMusicAsset = "event:/Act III/rr_music_act3_tc";
		reverbZonePath = "TheCavesReverbZone";
	}

	protected override void setupDoodads () {
		// A new list is created on each call, so any groups from an earlier call are dropped;
		// groups are added below in a fixed order.
		doodadGroups = new List<DoodadGroup> ();
		GameObject [] models;
		DoodadGroup group;

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Rocks/", new string [] {
			"StonePillarSet1",
			"StonePillarSet2"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_StonePillarSet, false, 14, 0, 2, 1, 20, 20, false, true);
		group.markedAsReachable = true;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Pipes/", new string[] {
			"SmokePipe1",
			"SmokePipe2",
			"SmokePipe3"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_SmokePipes, false, 3, 1, 1, 3, 3, 8, true, true);
		group.groundTexture = textureCaveRock;
		group.rotationRange = new Range3 (new Vector3 (-20, 0, 0), new Vector3 (20, 0, 0));
		doodadGroups.Add (group);

		// The same five rock models are registered again further down under the StonePillar
		// category with other numbers, so they can appear under both categories.
		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Rocks/", new string [] {
			"Rock1",
			"Rock2",
			"Rock3",
			"Rock4",
			"Rock5"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_Rock, false, 10, 0, 12, 8, 1, 2.5f, true, true);
		group.groundTexture = pathTextureNatural;
		group.markedAsReachable = true;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Rocks/", new string [] {
			"DestrRock1",
			"DestrRock2",
			"DestrRock3"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_Rock, false, 4, 0, 4, 3, 1, 1.5f, true, true);
		group.groundTexture = pathTextureNatural;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Rocks/", new string[] {
			"StonePillar1",
			"StonePillar3",
			"StonePillar4"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_StonePillar, false, 4, 1, 50, 5, 0.8f, 2, true, true);
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Rocks/", new string[] {
			"Rock1",
			"Rock2",
			"Rock3",
			"Rock4",
			"Rock5"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_StonePillar, false, 2, 1, 24, 4, 0.8f, 2, true, true);
		group.groundTexture = pathTextureNatural;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Gameitems/Misc/", new string [] {
			"RockTrapSpawner"});
		// The rock trap spawner is the first group here created with the fourth argument true; the
		// vases below are the only other one.
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Trap, true, 2, 0, 5, 2, 5, 20, false, false);
		doodadGroups.Add (group);

		// Spike models come from the desert foliage folder even though the category is a
		// stronghold one.
		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Desert/Foliage/", new string [] {
			"SpikeLarge",
			"SpikeMedium",
			"SpikeSmall"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Stronghold_Spikes, false, 4, 0, 2, 2, 1, 2, true, true);
		group.rotationRange = new Range3 (new Vector3 (-15, 0, 0), new Vector3 (15, 0, 0));
		// Spikes avoid the natural path texture, which is textureStonePath, the same texture rocks
		// and campfires use as their ground.
		group.setTexturesToAvoid (new TerrainTexture [] { pathTextureNatural });
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Shared/", new string [] {
			"Bones1",
			"Bones2",
			"Bones3"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Rubbish, false, 4, 0, 2, 8, 0.8f, 3.5f, true, true);
		group.markedAsReachable = true;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Shared/", new string[] {
			"Campfire1",
			"Campfire2"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Shared_Campfire, false, 6, 0, 2, 1, 30, 30, false, true);
		group.groundTexture = pathTextureNatural;
		group.markedAsReachable = true;
		doodadGroups.Add (group);

		models = Game.AssetLibrary.GetAllFromFolder ("Doodads/Deco/Stronghold/Vases/", new string [] {
			"Vase1",
			"Vase2",
			"Vase3",
			"Vase4"});
		group = new DoodadGroup (models, MapBlockMaterial.Natural, DoodadCategory.Vase, true, 1, 1, 10, 3, 0.8f, 1.8f, true, true);
		group.setTexturesToAvoid (new TerrainTexture [] { pathTextureNatural });
		doodadGroups.Add (group);
	}

	protected override void setupPath () {
		pathOptions = new PathOptions ();
		pathOptions.pathDistortion = 0.3f;
		pathOptions.closePathHoles = true;
		pathOptions.forcePathTroughConnector = false;
		pathOptions.doubleWidth = false;
	}

	protected override void setupShape () {
		// Named mob sets that the section loop assigns; ogresSpawn is the only one built with a
		// unit carrying a fourth, true argument.
		var trolls = new MonsterMob (new MonsterUnit (pathWarTroll, 2, 3),
			new MonsterUnit ("Units/Enemys/Trolls/TrollAxeThrower", 2, 3),
			new MonsterUnit (pathTrollDruid, 2, 3));
		var ogres = new MonsterMob (new MonsterUnit (pathOgreClub, 2, 5));
		var ogresEasy = new MonsterMob (new MonsterUnit (pathOgreClub, 1, 0));
		var ogresSpawn = new MonsterMob (new MonsterUnit (pathOgreClub, 1, 1, true),
			new MonsterUnit (pathOgreClub, 3, 3));

		// Block templates follow; the gate-like ones set isGate with connectOnOppositeFace, and
		// blocks with maxChilds 0 are shrine blocks.
		var blockSetup = new MapBlockTemplate (3, 3, 3);
		blockSetup.connectSize = 2;
		blockSetup.maxChilds = 1;

		var blockRound1 = new MapBlockTemplate (2, 3, 3);

		var blockSpawn = new MapBlockTemplate (4, 4, 3);
		blockSpawn.maxChilds = 0;
		blockSpawn.isShrineBlock = true;

		var blockClear = new MapBlockTemplate (6, 6, 7);

		var blockLabSquare = new MapBlockTemplate (2, 4, 2, 3);
		blockLabSquare.borderTypes = new MapCellType [] { MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderVisible, MapCellType.BorderVisible };
		blockLabSquare.outlineDeeps = true;

		var blockLabBoss = new MapBlockTemplate (2, 2, 3, 3);
		blockLabBoss.borderTypes = new MapCellType [] { MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderVisible, MapCellType.BorderVisible };
		blockLabBoss.outlineDeeps = true;
		blockLabBoss.maxChilds = 0;
		blockLabBoss.isShrineBlock = true;

		var blockLab4 = new MapBlockTemplate (4, 4, 4, 6);
		blockLab4.borderTypes = new MapCellType [] { MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderHidden, MapCellType.BorderHidden };
		blockLab4.outlineDeeps = true;
		blockLab4.connectSize = 2;

		var blockDoorH = new MapBlockTemplate (3, 1, 0, 0);
		blockDoorH.maxChilds = 1;
		blockDoorH.connectSize = 1;
		blockDoorH.connectOnOppositeFace = true;
		blockDoorH.isGate = true;

		var blockDoor = new MapBlockTemplate (2, 2, 1, 12);
		blockDoor.maxChilds = 1;
		blockDoor.connectSize = 1;
		blockDoor.connectOnOppositeFace = true;
		blockDoor.isGate = true;

		var blockCaveSquare = new MapBlockTemplate (5, 7, 5, 0);

		var blockDoorToCave = new MapBlockTemplate (2, 5, 0, 16);
		blockDoorToCave.material = MapBlockMaterial.Manmade;
		blockDoorToCave.connectSize = 3;
		blockDoorToCave.connectOnOppositeFace = true;
		blockDoorToCave.isGate = true;
		blockDoorToCave.heightThreshold = 1;

		var blockDoorToBoss = new MapBlockTemplate (6, 1, 0, 0);
		blockDoorToBoss.connectSize = 3;
		blockDoorToBoss.connectOnOppositeFace = true;
		blockDoorToBoss.isGate = true;
		blockDoorToBoss.heightThreshold = 0.5f;

		var blockKillsquare = new MapBlockTemplate (3, 5, 6, 0);
		blockKillsquare.connectSize = 1;
		blockKillsquare.connectOnOppositeFace = true;
		blockKillsquare.isGate = true;

		var blockTunnel = new MapBlockTemplate (6, 2, 3);
		blockTunnel.connectOnOppositeFace = true;

		// Sections: structure - setup, caves and rewards

		var builder = new LevelSectionBuilder (blockSetup);
		// The builder already starts at blockSetup, so this adds a round block straight after it.
		builder.Add (blockRound1);

		int numberOfCaveAreas = 2;
		// Picks numberOfCaveAreas entries from a pool that lists Cave and Abyss twice each and
		// Labyrinth once; Boss is added at index 2 afterwards, which the loop below never reaches.
		var areas = GetRandomAreas (numberOfCaveAreas, new int [] { Area.Cave, Area.Cave, Area.Labyrinth, Area.Abyss, Area.Abyss });
		areas.Add (Area.Boss);

		// Registers three quest kinds, one of each, then asks for one quest type per cave area;
		// the loop reads setup[i] for every i below numberOfCaveAreas.
		SetupQuest (QuestType.Stronghold_Cage, 1);
		SetupQuest (QuestType.Key, 1);
		SetupQuest (QuestType.None, 1);
		QuestType [] setup = GetQuestSetup (numberOfCaveAreas);

		// Each iteration appends an area's blocks and mobs, then a gate chosen by that area's
		// quest type, so with two areas the chain is area, gate, area, gate.
		for (int i = 0; i < numberOfCaveAreas; i++) {
			switch (areas [i]) {
			case Area.Cave:
				builder.Add (blockRound1, blockRound1, blockClear, blockClear, blockSpawn);
				builder.AddMob (ogres, ogres, trolls, trolls, trolls);
				break;
			case Area.Labyrinth:
				builder.Add (blockRound1, blockRound1, blockRound1, blockSpawn, blockSpawn);
				builder.AddMob (ogres, ogres, trolls, trolls);
				break;
			case Area.Abyss:
				builder.Add (blockLabSquare, blockLabSquare, blockLab4, blockLab4, blockLabBoss);
				builder.AddMob (ogres, ogres, ogres, trolls, trolls);
				break;
			}

			switch (setup [i]) {
			case QuestType.Stronghold_Cage:
				builder.Add (blockKillsquare);
				builder.AddMob (ogres, trolls);
				// Last is the killsquare just added, so its mobs are raised by half; the door and
				// the CageQuest below bind to that same section.
				builder.Last.mobMultiplier = 1.5f;
				questItemManager.doors.Add (new QuestItemTemplate (_CloseGate, builder.Last, 8));
				quests.Add (new CageQuest (builder.Last));

				// A second gate closes the exit of the cage area, again with value 8.
				builder.Add (blockDoorH);
				questItemManager.doors.Add (new QuestItemTemplate (_CloseGate, builder.Last, 8));
				break;
			case QuestType.Key:
				builder.Add (blockTunnel);
				builder.AddMob (ogresEasy);
				// The key sits in the tunnel before the door added next, and KeyQuest ties that
				// key to the door section, so the key is always reached first.
				builder.AddItem (standardKey);

				builder.Add (blockDoorH);
				questItemManager.doors.Add (new QuestItemTemplate ("Gameitems/Doors/Door/Door", builder.Last, 8));
				quests.Add (new KeyQuest (standardKey, builder.Last));
				break;
			// Covers QuestType.None and any other value: a plain close gate with 12 instead of the
			// 8 the quest gates use.
			default:
				builder.Add (blockDoorH);
				questItemManager.doors.Add (new QuestItemTemplate (_CloseGate, builder.Last, 12));
				break;
			}
		}

		// After the loop a final cave square with the ogresSpawn mob ends the chain; the shrine
		// template passes null instead of a section.
		builder.Add (blockCaveSquare);
		builder.AddMob (ogresSpawn);
		questItemManager.shrines.Add (new QuestItemTemplate ("Gameitems/Misc/ShrineStronghold", null, 8, 0, pathTextureNatural));

		// Read before anything else is added, so the chest section is the final cave square.
		chestSection = builder.Last;

		// The section manager gets the builder's list before this class stores it in sections.
		Game.SectionManager.InitSections (builder.Sections);

		sections = builder.Sections;
	}
}
