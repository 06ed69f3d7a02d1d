using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts the level's quest items (QuestItemManager) into the map in three steps of LevelBuilder:
/// PlaceQuestItems picks block, position and rotation once the path exists and keeps perforation
/// away from them, BlockQuestItemAreas keeps doodads off their squares, and SpawnQuestItems
/// creates them on the built terrain. A door stands in the entrance of its block (blockIndex of its
/// section); a button or shrine stands in the middle of a free button or shrine block of its
/// section, or of any section when it has none. Every item faces the way into its block.
/// </summary>
public static class QuestItemGenerator
{
	public static void PlaceQuestItems(LevelAbstract level)
	{
		QuestItemManager manager = level.questItemManager;

		foreach (QuestItemTemplate door in manager.doors)
		{
			MapBlock block = door.section.blocks[door.blockIndex];
			place(level, door, block, block.connectPos);
		}
		// Buttons first: a block flagged for both holds a button rather than a shrine.
		foreach (QuestItemTemplate button in manager.buttons)
		{
			placeInFreeBlock(level, button, false);
		}
		foreach (QuestItemTemplate shrine in manager.shrines)
		{
			placeInFreeBlock(level, shrine, true);
		}
	}

	/// <summary>
	/// Needs the doodad grid of DoodadManager.CreateDoodadMap and GenerateMap.
	/// </summary>
	public static void BlockQuestItemAreas(LevelAbstract level)
	{
		foreach (QuestItemTemplate template in allTemplates(level.questItemManager))
		{
			if (template.block != null)
			{
				DoodadManager.Instance.BlockArea(new Vector2(template.position.x, template.position.z), (int)template.areaSize, template.groundTexture);
			}
		}
	}

	/// <summary>
	/// Needs the terrain of TerrainBuilder, for the height. A spawned QuestItem (gate, button)
	/// learns its section, which the quests look it up by.
	/// </summary>
	public static void SpawnQuestItems(LevelAbstract level)
	{
		QuestItemManager manager = level.questItemManager;
		Transform questItems = new GameObject("QuestItems").transform;
		Transform shrines = new GameObject("Shrines").transform;

		spawn(manager.doors, questItems);
		spawn(manager.buttons, questItems);
		spawn(manager.shrines, shrines);
	}

	static void placeInFreeBlock(LevelAbstract level, QuestItemTemplate template, bool isShrine)
	{
		LevelSection[] sections = (template.section != null) ? new LevelSection[] { template.section } : level.sections;
		List<MapBlock> candidates = new List<MapBlock>();
		foreach (LevelSection section in sections)
		{
			foreach (MapBlock block in section.blocks)
			{
				bool fits = isShrine ? block.isShrineBlock : block.isButtonBlock;
				if (fits && block.canPlaceQuestitem)
				{
					candidates.Add(block);
				}
			}
		}

		if (candidates.Count == 0)
		{
			Debug.LogWarning("No free block for quest item " + template.path);
			return;
		}

		MapBlock chosen = candidates[Random.Range(0, candidates.Count)];
		chosen.canPlaceQuestitem = false;
		place(level, template, chosen, chosen.GridCenter);
	}

	/// <summary>
	/// cell is a map cell; its node is the item's spot. The side the block's parent lies on (0 =
	/// y-min, 1 = x-max, 2 = y-max, 3 = x-min) turns the item toward it: 180, 90, 0 or -90 degrees.
	/// </summary>
	static void place(LevelAbstract level, QuestItemTemplate template, MapBlock block, Vector2 cell)
	{
		template.block = block;
		template.position = TerrainNode.Grid2World(cell);
		template.rotation = Quaternion.Euler(0f, 180f - block.parentConnector * 90f + template.rotationOffset, 0f);

		// No hole is punched under the item or right next to it.
		for (int y = (int)cell.y - 1; y <= (int)cell.y + 1; y++)
		{
			for (int x = (int)cell.x - 1; x <= (int)cell.x + 1; x++)
			{
				level.nodes[y, x].denyPerforate = true;
			}
		}
	}

	static void spawn(List<QuestItemTemplate> templates, Transform parent)
	{
		foreach (QuestItemTemplate template in templates)
		{
			if (template.block == null)
			{
				continue;
			}
			Vector3 position = template.position;
			position.y = TerrainManager.Instance.HeightAt(position);

			GameObject instance = (GameObject)Object.Instantiate(Game.AssetLibrary.Get(template.path, "Models/"), position, template.rotation);
			instance.transform.parent = parent;

			QuestItem questItem = instance.GetComponent<QuestItem>();
			if (questItem != null)
			{
				questItem.Section = template.block.section;
			}
		}
	}

	static List<QuestItemTemplate> allTemplates(QuestItemManager manager)
	{
		List<QuestItemTemplate> all = new List<QuestItemTemplate>(manager.doors);
		all.AddRange(manager.buttons);
		all.AddRange(manager.shrines);
		return all;
	}
}
