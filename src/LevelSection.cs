/*
 * Holds one section of a level: its placed blocks, the templates they come from, its mobs and
 * per-section flags. Templates are appended as deep copies. The area tests and bounds read each
 * block's worldRect, so blocks must be assigned before IsInsideSection, findBounds or Surface is
 * called, since the constructor leaves it unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSection
{
    #region Properties

    public int id;
    public int parentId;

    public MapBlock[] blocks;
    public MapBlockTemplate[] blockTemplates;
	public List<MonsterMob> mobs;
	/// <summary>
	/// Read by the perforation step to decide whether this section may get holes; it stays false
	/// unless set after construction.
	/// </summary>
	public bool perforate;

	public float mobMultiplier = 1f;

    public List<ErrorReport> reports = new List<ErrorReport>();

	/// <summary>
	/// Sorts the templates randomly if this is true.
	/// </summary>
	public bool shuffleTemplates = true;

	/// <summary>
	/// Sorts the mobs randomly if this is true.
	/// </summary>
	public bool autosortMobs = true;

    #endregion

    public LevelSection(int id, int parentId, MapBlockTemplate[] blockTemplates)
    {
        this.id = id;
        this.parentId = parentId;
        this.blockTemplates = blockTemplates;

        this.mobs = new List<MonsterMob>();
    }

    public void Add(MapBlockTemplate template)
    {
        // A new array is built on each call, so any reference taken earlier to blockTemplates
        // keeps the old contents.
        List<MapBlockTemplate> l = new List<MapBlockTemplate>(this.blockTemplates);
        l.Add(template.DeepCopy());
        this.blockTemplates = l.ToArray();
    }

    public bool IsInsideSection(Vector3 worldPos)
    {
        // World y is dropped and x/z become the 2D point, so block rects are tested in the x/z
        // plane.
        Vector2 testPos = new Vector2(worldPos.x, worldPos.z);
        return this.IsInsideSection(testPos);
    }

    public bool IsInsideSection(Vector2 gridPos)
    {
        foreach (MapBlock block in this.blocks)
        {
            if (block.worldRect.Contains(gridPos))
            {
                return true;
            }
        }
        return false;
    }

    #region Size

    public Rect findBounds()
    {
        // Starts from the first block's rect, so at least one block is required; each block then
        // widens only the edges it exceeds.
        Rect sectionBounds = new Rect(blocks[0].worldRect);
        foreach (MapBlock block in blocks)
        {
            if (sectionBounds.xMin > block.worldRect.xMin)
            {
                sectionBounds.xMin = block.worldRect.xMin;
            }

            if (sectionBounds.yMin > block.worldRect.yMin)
            {
                sectionBounds.yMin = block.worldRect.yMin;
            }

            if (sectionBounds.xMax < block.worldRect.xMax)
            {
                sectionBounds.xMax = block.worldRect.xMax;
            }

            if (sectionBounds.yMax < block.worldRect.yMax)
            {
                sectionBounds.yMax = block.worldRect.yMax;
            }
        }

        return sectionBounds;
    }

	public float Surface {
		get {
			// This is the area of the bounding rectangle, not the sum of block areas: two 10x10
			// blocks at (0,0) and (10,10) give 20x20 = 400.
			Rect bounds = findBounds ();
			return bounds.width * bounds.height;
		}
	}

    #endregion
}
