using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the level's sections and, once MapGenerator has placed their blocks (PostInit), the main
/// path from the start block to the end block. Answers which block a world position lies in and
/// draws sections and block rects as gizmos for DebugDrawer.
/// </summary>
public class SectionManager
{
	LevelSection[] sections = new LevelSection[0];
	List<MapBlock> mainPathBlocks = new List<MapBlock>();

	/// <summary>
	/// The level keeps the same section objects, whose blocks MapGenerator fills in later.
	/// </summary>
	public void InitSections(LevelSection[] sections)
	{
		this.sections = sections;
	}

	/// <summary>
	/// Walks from the end block up through the parents to the start block, then turns the list
	/// round. Each section's blocks get a gizmo colour of their own, from green to red.
	/// </summary>
	public void PostInit()
	{
		mainPathBlocks = new List<MapBlock>();
		for (int s = 0; s < sections.Length; s++)
		{
			Color color = Color.Lerp(Color.green, Color.red, (float)s / sections.Length);
			foreach (MapBlock block in sections[s].blocks)
			{
				block.debugColor = color;
				if (block.positionType == MapBlockPositionType.End)
				{
					for (MapBlock b = block; b != null; b = b.parent)
					{
						mainPathBlocks.Add(b);
					}
				}
			}
		}
		mainPathBlocks.Reverse();
	}

	/// <summary>
	/// The block whose world rect holds the position's x and z, or null between blocks.
	/// </summary>
	public MapBlock FindMapBlockByPosition(Vector3 position)
	{
		foreach (LevelSection section in sections)
		{
			foreach (MapBlock block in section.blocks)
			{
				if (block.ContainsWorldPos(position))
				{
					return block;
				}
			}
		}
		return null;
	}

	public List<MapBlock> GetMainPathMapBlocks()
	{
		return mainPathBlocks;
	}

	public void DrawLevelSections()
	{
		foreach (LevelSection section in sections)
		{
			foreach (MapBlock block in section.blocks)
			{
				Gizmos.color = block.debugColor;
				Gizmos.DrawCube(new Vector3(block.worldRect.center.x, 8, block.worldRect.center.y), new Vector3(block.worldRect.width, 1, block.worldRect.height));
			}
		}
	}

	public void DrawGroundRects()
	{
		Gizmos.color = Color.yellow;
		foreach (LevelSection section in sections)
		{
			foreach (MapBlock block in section.blocks)
			{
				drawGridRect(block.groundRect);
			}
		}
	}

	public void DrawBaseRects()
	{
		Gizmos.color = Color.blue;
		foreach (LevelSection section in sections)
		{
			foreach (MapBlock block in section.blocks)
			{
				drawGridRect(block.baseRect);
			}
		}
	}

	/// <summary>
	/// A rect of map cells in world units: cell x spans x * 4 - 4 to x * 4, as in worldRect.
	/// </summary>
	void drawGridRect(Rect rect)
	{
		Vector3 center = new Vector3((rect.center.x - 1) * 4, 8, (rect.center.y - 1) * 4);
		Gizmos.DrawWireCube(center, new Vector3(rect.width * 4, 1, rect.height * 4));
	}
}
