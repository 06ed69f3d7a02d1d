/*
 * Places decoration doodads on the manager's tile grid from the level's group definitions,
 * handling one group per GenerateDoodads call so a caller can step through generation and show
 * Process. Groups that don't need reachable tiles go first; once that queue is empty, tiles under
 * the colliders of reachable-marked doodads are reset, the manager's CalculateReachability runs,
 * and the placeOnReachable groups follow. For each group a candidate tile list is built, then each
 * cluster tries centres, checks footprint and spacing, marks grid tiles and grows through
 * neighbours. When both queues are empty the templates are handed to the level, and SpawnDoodads
 * instantiates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class generates a list of DoodadGroups that were given through the leveldefinition, the placement of all the doodads is randomized and a limited number of tries to place a group based upon the given
/// parameters is done before the generator moves on.
/// </summary>
public class DoodadGenerator
{

	// Variables

	private int maxTrysToPlaceAGroup = 35;
	/// <summary>
	/// Groups asking for more clusters than this are cut by splitDoodadGroups into chunks of at
	/// most this many.
	/// </summary>
	private const int maxGroupsToSpawnPerDoodadGroup = 20;

	/// <summary>
	/// Templates are only added once a whole cluster is placed; the list becomes level.doodads when
	/// generation ends.
	/// </summary>
	private List<DoodadTemplate> doodads; // All placed Doodads

	/// <summary>
	/// checkDistanceTo reads these lists so new clusters keep minDistance from earlier ones of the
	/// same category.
	/// </summary>
	private Dictionary<DoodadCategory, List<DoodadTemplate>> doodadsByCategory = new Dictionary<DoodadCategory, List<DoodadTemplate>>(); //Placed doods by category

	/// <summary>
	/// Both queues are consumed from the front, one group per generateGroups call.
	/// </summary>
	private List<DoodadGroup> nonReachableDoods;
	private List<DoodadGroup> reachableDoods;

	private LevelAbstract level;
	private bool generateFinished = false;

	/// <summary>
	/// Counted after splitting, so each chunk weighs the same in Process.
	/// </summary>
	private int groupsToSpawn;

	/// <summary>
	/// Lets chunks of one split group share a single tile list and lets later chunks be skipped
	/// once one chunk placed nothing.
	/// </summary>
	private DoodadGroup lastProcessedGroup;
	private List<DoodadTile> cachedValidTiles;


	#region DoodadGenertor

	/// <summary>
	/// Initializes the generator.
	/// </summary>
	/// <param name="level">The levelabstract that gets generated</param>
	public DoodadGenerator(LevelAbstract level)
	{
		this.level = level;
		doodads = new List<DoodadTemplate>();
		// On this early return the queues are never created and groupsToSpawn stays 0, which makes
		// Process report 1.
		if (level.doodadGroups == null)
		{
			Debug.LogError("No Doodadgroups found in leveldefinition");
			return;
		}
		// Splitting runs before the queues are filled so the extra chunks land in them too.
		splitDoodadGroups();
		nonReachableDoods = level.doodadGroups.FindAll(doodGroup => !doodGroup.placeOnReachable);
		reachableDoods = level.doodadGroups.FindAll(doodGroup => doodGroup.placeOnReachable);
		groupsToSpawn = nonReachableDoods.Count + reachableDoods.Count;
	}

	private void splitDoodadGroups()
	{
		// Ids are given by index before any insertion, so every chunk inserted later carries its
		// source's id.
		for(int i = 0; i < level.doodadGroups.Count; i++)
		{
			level.doodadGroups[i].groupId = i;
		}
		for(int i = 0; i < level.doodadGroups.Count; i++)
		{
			DoodadGroup current = level.doodadGroups[i];
			// A group of 45 is cut to 20 and a copy of 25 is inserted next; the loop then reaches
			// that copy, cuts it to 20 and inserts 5, giving three chunks with one groupId.
			if(current.groupsToSpawn > maxGroupsToSpawnPerDoodadGroup)
			{
				DoodadGroup added = new DoodadGroup(current.models, current.appereance, current.category, current.placeOnReachable, current.sizeInGrid, current.minProtectionLevel,
					current.groupsToSpawn - maxGroupsToSpawnPerDoodadGroup, current.maxGroupSize, current.minDistance, current.maxDistance, current.canOverlap, current.blockGrid, current.groundTexture,
					current.TexturesToAvoid.ToArray(), current.groupId);
				level.doodadGroups.Insert(i + 1, added);
				current.groupsToSpawn = maxGroupsToSpawnPerDoodadGroup;
			}
		}
	}

	/// <summary>
	/// creates a list of all DoodadGroups to spawn and places them around the level.
	/// </summary>
	public void GenerateDoodads()
	{
		// Callers repeat this method until GenerateFinished is true.
		if(nonReachableDoods.Count > 0)
		{
			generateGroups(nonReachableDoods);
		}
		excludeCollidersFromReachables();
		// Once the first queue is empty, CalculateReachability runs on every call, including the
		// call that emptied it.
		if(nonReachableDoods.Count == 0)
		{
			DoodadManager.Instance.CalculateReachability();
		}
		// Running the reset again after the calculation makes tiles under reachable-marked
		// doodads' colliders end up unreachable, whatever the calculation set.
		excludeCollidersFromReachables();
		// The first branch may have just emptied its queue, so the same call can also place the
		// first reachable group.
		if(nonReachableDoods.Count == 0 && reachableDoods.Count > 0)
		{
			generateGroups(reachableDoods);
		}
		if(nonReachableDoods.Count == 0 && reachableDoods.Count == 0)
		{
			level.doodads = doodads.ToArray();
			generateFinished = true;
		}
	}

	private void generateGroups(List<DoodadGroup> groups)
	{
		DoodadGroup group = groups[0];
		groups.RemoveAt(0);

		// Creates the category's list the first time that category is met.
		if(doodadsByCategory == null || !doodadsByCategory.ContainsKey(group.category) || doodadsByCategory[group.category] == null)
		{
			doodadsByCategory.Add(group.category, new List<DoodadTemplate>());
		}
		List<DoodadTile> validTiles;
		if(lastProcessedGroup != null && lastProcessedGroup.groupId == group.groupId)
		{
			// If the previous chunk of the same source placed nothing, this chunk is dropped
			// without trying.
			if(!lastProcessedGroup.spawned)
			{
				Debug.Log("Skip group: " + group.category);
				return;
			}
			// The cached list isn't refreshed; occupancy is checked later per attempt by
			// isValidPosition.
			validTiles = cachedValidTiles;
		}
		else
		if(group.isCentered)
		{
			validTiles = getCenteredTiles(group);
		}
		else
		{
			// Only protection level and material are filtered here; texture, reachability and
			// occupancy are checked per attempt.
			validTiles = DoodadManager.Instance.MapTiles.FindAll(tile => tile.ProtectionLevel >= group.minProtectionLevel && tile.cell.block != null && (tile.cell.block.template.material == group.appereance || group.appereance == MapBlockMaterial.Both));
		}

		cachedValidTiles = validTiles;
		lastProcessedGroup = group;

		// The first failed cluster ends the group, so its remaining clusters are dropped; spawned
		// becomes true after one success.
		for(int j = group.groupsToSpawn; j > 0; j--)
		{
			bool randomPlacing = true;
			if(group.isCentered)
			{
				// Centred candidates are rebuilt before every cluster because each placement
				// occupies tiles.
				validTiles = getCenteredTiles(group);
				randomPlacing = false;
			}
			if(!spawnGroup(group, validTiles, randomPlacing))
			{
				break;
			}
			group.spawned = true;
		}
	}


	/// <summary>
	/// Clears reachability on the tiles under every non-trigger collider of each doodad marked
	/// reachable.
	/// </summary>
	private void excludeCollidersFromReachables()
	{
		foreach(DoodadTemplate d in doodads)
		{
			if(d.markedAsReachable)
			{
				excludeDoodadCollider(d, d.gameObject);
			}
		}
	}

	/// <summary>
	/// Recurses through the child objects so that colliders on sub-objects are counted as well.
	/// </summary>
	private void excludeDoodadCollider(DoodadTemplate dood, GameObject go)
	{
		Transform transf = go.transform;
		if(go.GetComponent<Collider>() != null && !go.GetComponent<Collider>().isTrigger)
		{
			// Rotates the collider's bounds centre by the doodad's yaw before adding it to the
			// doodad position.
			Vector3 offsetToCenterRotation = Quaternion.AngleAxis(dood.rotation.y, Vector3.up)* go.GetComponent<Collider>().bounds.center;
			float worldPosX = dood.x + offsetToCenterRotation.x;
			float worldPosZ = dood.y + offsetToCenterRotation.z;

			// With a bounds width of 1 and worldPosX 10, minX is floor(8)-1 = 7 and maxX is
			// ceil(12)+1 = 13, so map columns 11 to 17 are touched.
			int minX = Mathf.FloorToInt(go.GetComponent<Collider>().bounds.size.x * (-0.5f * 4) + worldPosX) - 1;
			int maxX = Mathf.CeilToInt(go.GetComponent<Collider>().bounds.size.x * 0.5f * 4 + worldPosX) + 1;
			int minZ = Mathf.FloorToInt(go.GetComponent<Collider>().bounds.size.z * (-0.5f * 4) + worldPosZ) - 1;
			int maxZ = Mathf.CeilToInt(go.GetComponent<Collider>().bounds.size.z * 0.5f * 4 + worldPosZ) + 1;

			for(int ix = minX; ix <= maxX; ix++)
			{
				for(int iz = minZ; iz <= maxZ; iz++)
				{
					// Each index is shifted by 4; a shifted index off the map or a null tile only
					// logs a warning and is skipped.
					if(ix + 4 < 0 || iz + 4 < 0 || DoodadManager.Instance.DoodadMap.GetLength(0) <= ix + 4 || DoodadManager.Instance.DoodadMap.GetLength(1) <= iz + 4 || DoodadManager.Instance.DoodadMap[ix + 4, iz + 4] == null)
					{
						Debug.LogWarning("excludeDoodadCollider failed with: " + go.name);
					}
					else
					{
						DoodadManager.Instance.DoodadMap[ix + 4, iz + 4].reachabilityChecked = false;
						DoodadManager.Instance.DoodadMap[ix + 4, iz + 4].reachable = false;
					}
				}
			}
		}
		for(int i = 0, count = transf.childCount; i < count; i++)
		{
			excludeDoodadCollider(dood, transf.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Builds one candidate tile per block that is large enough, taken from the grid cell just
	/// before the block's centre on both axes.
	/// </summary>
	private List<DoodadTile> getCenteredTiles(DoodadGroup group)
	{
		int sizeInGrid = group.sizeInGrid;
		List<MapBlock> possibleBlocks = new List<MapBlock>();
		foreach(LevelSection section in level.sections)
		{
			for(int i = 0; i < section.blocks.Length; i++)
			{
				MapBlock current = section.blocks[i];
				if(current.baseRect.width * DoodadManager.resolution >= sizeInGrid && current.baseRect.height * DoodadManager.resolution >= sizeInGrid)
				{
					possibleBlocks.Add(current);
				}
			}
		}
		MapBlock[] blocksSortedBySize = possibleBlocks.ToArray();

		// Largest blocks first; the comparer never returns 0, so equal-size blocks have no fixed
		// order.
		Array.Sort(blocksSortedBySize, delegate(MapBlock block1, MapBlock block2) { return block1.size > block2.size ? -1 : 1; });

		List<DoodadTile> validTiles = new List<DoodadTile>();
		for (int i = 0; i < blocksSortedBySize.Length; i++)
		{
			Vector2 gridPos = DoodadManager.Instance.WorldToGrid(blocksSortedBySize[i].worldRect.center);
			gridPos.x--;
			gridPos.y--;

			if(canPlaceDoodadOnTile(DoodadManager.Instance.DoodadMap[(int)gridPos.x, (int)gridPos.y], group))
			{
				validTiles.Add(DoodadManager.Instance.DoodadMap[(int)gridPos.x, (int)gridPos.y]);
			}
		}		

		return validTiles;
	}

	private bool spawnGroup(DoodadGroup group, List<DoodadTile> validTiles, bool placeOnRandom = true)
	{
		int j = 0;
		List<DoodadTemplate> placedDoodads = new List<DoodadTemplate>();
		if(group.populatedSection != null)
		{
			// Filtering builds a new list, so the cached list in generateGroups keeps all tiles.
			validTiles = filterToSection(validTiles, group.populatedSection);
		}
		while(j < maxTrysToPlaceAGroup && j < validTiles.Count)
		{
			j++;

			DoodadTile center;
			if(placeOnRandom)
			{
				// Random picks can repeat a tile; each pick still uses up a try.
				center = validTiles[UnityEngine.Random.Range(0, validTiles.Count)];
			}
			else
			{
				// Ordered mode tries the tiles in list order, which for centred groups is largest
				// block first.
				center = validTiles[j - 1];
			}
			// Needs a free footprint and minDistance from every earlier doodad of the same
			// category.
			if(isValidPosition(center.gridPos, group) && checkDistanceTo(doodadsByCategory[group.category], center, group))
			{
				placedDoodads.Add(placeDoodadOnTile(center.gridPos, group));
				for(int i = 1; i < group.maxGroupSize; i++)
				{
					// Candidates are rebuilt after each added doodad, since it occupies tiles and
					// shifts the spacing limits.
					List<DoodadTile> possibleNeighbours = collectAllPossibleNeighbours(placedDoodads, group);
					if(possibleNeighbours.Count == 0)
					{
						// Stops short of maxGroupSize when nothing fits and keeps what was placed.
						doodads.AddRange(placedDoodads);
						doodadsByCategory[group.category].AddRange(placedDoodads);
						return true;
					}
					int randomChosenIndex = UnityEngine.Random.Range(0, possibleNeighbours.Count);
					placedDoodads.Add(placeDoodadOnTile(possibleNeighbours[randomChosenIndex].gridPos, group));
				}
				doodads.AddRange(placedDoodads);
				doodadsByCategory[group.category].AddRange(placedDoodads);
				return true;
			}
		}
		// No try succeeded, and no grid tile was marked, since marking only happens after a
		// successful check.
		return false;

	}


	private List<DoodadTile> filterToSection(List<DoodadTile> validTiles, LevelSection section)
	{
		List<DoodadTile> valid = new List<DoodadTile>();
		foreach(DoodadTile tile in validTiles)
		{
			if(section.IsInsideSection(tile.position))
			{
				valid.Add(tile);
			}
		}
		return valid;
	}

	/// <summary>
	/// checks if the passed in Position is valid for the given DoodadGroup
	/// </summary>
	/// <param name="position"> approximately the center of the given group</param>
	/// <param name="group"> the group with arameters of how the group should be "build"</param>
	/// <returns></returns>
	private bool isValidPosition(Vector2 position, DoodadGroup group)
	{
		// sizeInGrid 1 gives offsets 0..0, 3 gives -1..1, and 4 gives ceil(-1.5)=-1..ceil(1.5)=2,
		// so even sizes extend one tile further on the positive side.
		float size = Mathf.Max((group.sizeInGrid - 1), 0);

		int minGridOffsetToCenter = Mathf.CeilToInt(size * -0.5f);
		int maxGridOffsetToCenter = Mathf.CeilToInt(size * 0.5f);
		for(int ix = minGridOffsetToCenter; ix <= maxGridOffsetToCenter; ix++)
		{
			for(int iy = minGridOffsetToCenter; iy <= maxGridOffsetToCenter; iy++)
			{
				Vector2 tilePos = new Vector2(position.x + ix, position.y + iy);

				//check if the tile is still in bounds of the doodadmap
				if(!DoodadManager.Instance.isInGrid(tilePos))
				{
					return false;
				}
				DoodadTile tile = DoodadManager.Instance.DoodadMap[(int)tilePos.x, (int)tilePos.y];

				//check if the tile is free of doodads, inside the level bounds and doesn't overlapp with anything
				if(!canPlaceDoodadOnTile(tile, group))
				{
					return false;
				}

			}
		}
		return true;
	}

	private bool canPlaceDoodadOnTile(DoodadTile tile, DoodadGroup group)
	{
		// Tiles without a block or flagged to block all doodads reject every group.
		if(tile.cell.block == null || tile.blockAllDoodads)
		{
			return false;
		}

		// Nodes are indexed row by y, and several grid tiles map to one node.
		TerrainTexture current = level.nodes[(int)(tile.gridPos.y / DoodadManager.resolution), (int)(tile.gridPos.x / DoodadManager.resolution)].texture;
		bool isOnReachableSpot = !(group.placeOnReachable && !tile.reachable); //if the reachable attribute of the wanted group is false the doodad will not be checked for the reachable attribute
		// A material of Both on either the tile or the group matches anything.
		bool isOnRightApperance = tile.cell.block.template.material == group.appereance || tile.cell.block.template.material == MapBlockMaterial.Both || group.appereance == MapBlockMaterial.Both;
		bool isOnAllowedTerrainTexture = !group.TexturesToAvoid.Contains(current);
		// An occupied tile blocks only a group with blockGrid set whose overlap is off or whose
		// category differs; ignoreBlocked and reachable-seeking groups on reachable tiles bypass
		// this.
		bool overlapPossible = group.ignoreBlocked ||
			!(group.blockGrid && tile.doodadPlaced &&
				(!group.canOverlap || tile.placedGroup.category != group.category)) || (group.placeOnReachable && tile.reachable);
		bool isProtected = tile.ProtectionLevel >= group.minProtectionLevel;
		// Every condition must hold, including the tile's own IsProtected flag.
		return tile.IsProtected && isProtected && isOnRightApperance && isOnReachableSpot && overlapPossible && isOnAllowedTerrainTexture;
	}

	private DoodadTemplate placeDoodadOnTile(Vector2 tilePos, DoodadGroup group)
	{
		// Marks the same footprint that isValidPosition checked, centred on tilePos.
		float sizeMinusOne = group.sizeInGrid - 1;

		int minOffSetFromCenter = Mathf.CeilToInt(sizeMinusOne * -0.5f);
		int maxOffSetFromCenter = Mathf.CeilToInt(sizeMinusOne * 0.5f);
		for(int ix = minOffSetFromCenter; ix <= maxOffSetFromCenter; ix++)
		{
			for(int iz = minOffSetFromCenter; iz <= maxOffSetFromCenter; iz++)
			{
				Vector2 position = new Vector2(tilePos.x + ix, tilePos.y + iz);
				DoodadTile tileToBlock = DoodadManager.Instance.DoodadMap[(int)position.x, (int)position.y];
				tileToBlock.placedGroup = group;
				if(group.blockGrid)
				{
					tileToBlock.doodadPlaced = true;
				}
				// Tiles of reachable-marked groups are set reachable and flagged for a fresh
				// reachability check.
				if(group.markedAsReachable)
				{
					tileToBlock.reachable = true;
					tileToBlock.reachabilityChecked = false;
				}
				if(group.groundTexture != null)
				{
					// Paints the group's ground texture on the node under each footprint tile.
					level.nodes[(int)(position.y / DoodadManager.resolution), (int)(position.x / DoodadManager.resolution)].texture = group.groundTexture;
				}
			}
		}

		DoodadTile center = DoodadManager.Instance.DoodadMap[(int)tilePos.x, (int)tilePos.y];
		return group.generateDoodadTemplate(center);
	}

	#endregion

	/// <summary>
	/// Collects tiles within reach of any cluster member that still fit the footprint and spacing
	/// rules.
	/// </summary>
	private List<DoodadTile> collectAllPossibleNeighbours(List<DoodadTemplate> placedDoodads, DoodadGroup group)
	{
		List<DoodadTile> possibleNeightbours = new List<DoodadTile>();
		foreach(DoodadTemplate doodad in placedDoodads)
		{
			Vector2 doodadCenterGridPos = doodad.center.gridPos;

			// The distance is truncated and scanned as a square, so diagonal offsets can exceed
			// maxDistance.
			int maxDistanceRounded = (int)group.maxDistance;
			for(int ix = -maxDistanceRounded; ix <= maxDistanceRounded; ix++)
			{
				for(int iy = -maxDistanceRounded; iy <= maxDistanceRounded; iy++)
				{
					Vector2 offset = new Vector2(ix, iy);
					Vector2 gridPosition = doodadCenterGridPos + offset;

					//check if the tile is still in bounds of the doodadmap
					if(!DoodadManager.Instance.isInGrid(gridPosition))
					{
						continue;
					}

					DoodadTile tile = DoodadManager.Instance.DoodadMap[(int)gridPosition.x, (int)gridPosition.y];

					//check for minimum distance
					bool satisfiesDistanceConstraint = offset.magnitude >= group.minDistance;

					//check for minimum distance to all already placed doods
					bool minDistanceToOtherDoods = checkDistanceTo(placedDoodads, tile, group);
					//check if the tile is free of doodads, inside the level bounds and doesn't overlapp with anything
					if(satisfiesDistanceConstraint && minDistanceToOtherDoods && isValidPosition(gridPosition, group))
					{
						// A tile within reach of several members is added once per member, which
						// weights the random choice toward it.
						possibleNeightbours.Add(tile);
					}
				}
			}
		}
		return possibleNeightbours;
	}

	private bool checkDistanceTo(List<DoodadTemplate> doods, DoodadTile tile, DoodadGroup group)
	{
		foreach(DoodadTemplate d in doods)
		{
			debugCalls++;
			Vector2 staticOffset = d.center.position - tile.position;
			// Comparing squared lengths avoids a square root; any doodad closer than minDistance
			// rejects the tile.
			if(staticOffset.sqrMagnitude < (group.minDistance * group.minDistance))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Spawn all the DoodadGroups that got created earlier
	/// </summary>
	public void SpawnDoodads()
	{
		// Instantiates the collected templates under one new parent object.
		Game.Statistic.doodadCount = doodads.Count;

		GameObject parent = new GameObject("Doodads");
		foreach(DoodadTemplate doodad in doodads)
		{
			// Adding 0.5 puts the doodad at the middle of its cell; the height is sampled from the
			// terrain there.
			Vector3 position = new Vector3(doodad.x + 0.5f, 0, doodad.y + 0.5f);
			position.y = TerrainManager.Instance.HeightAt(position);
			GameObject spawnable = UnityEngine.Object.Instantiate(doodad.gameObject, position, Quaternion.Euler(doodad.rotation)) as GameObject;
			spawnable.transform.parent = parent.transform;
			doodad.assignCustomValues(spawnable);
			// Ambient occlusion is baked for each doodad unless quality is Low.
			if(Main.Options.qualitySetting != Options.Quality.Low)
			  AOBaker.Instance.BakeToMap(spawnable);
		}
	}

	#region Deconstructor

	/// <summary>
	/// clears all references and nulls them lets the garbagecollector do his job
	/// </summary>
	public void Deconstruct()
	{
		// Afterwards Process returns 1, because the queues are null.
		level = null;
		doodads = null;
		doodadsByCategory = null;
		nonReachableDoods = null;
		reachableDoods = null;
	}

	#endregion

	#region getter&setter

	public bool GenerateFinished
	{
		get
		{
			return generateFinished;
		}
	}

	public float Process
	{
		get
		{
			if(groupsToSpawn == 0 || reachableDoods == null || nonReachableDoods == null)
			{
				return 1;
			}
			// With 10 groups in total and 4 still queued, this gives 1 - 4/10 = 0.6.
			return 1 - (float)(reachableDoods.Count + nonReachableDoods.Count) / (float)groupsToSpawn;
		}
	}
	#endregion
	/// <summary>
	/// Incremented once per distance comparison in checkDistanceTo.
	/// </summary>
	public int debugCalls = 0;
}
