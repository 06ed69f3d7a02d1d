/*
 * Builds an ordered list of level sections. Each section gets a sequential id that is also its
 * list index, and the previous id as its parent. Mobs and items always go to the most recently
 * added section.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSectionBuilder
{
    List<LevelSection> levelSections;

    public LevelSection[] Sections { get { return levelSections.ToArray(); } }

    int nextId;

    public LevelSectionBuilder(MapBlockTemplate startBlock)
    {
        levelSections = new List<LevelSection>();
        nextId = 0;

        // The start section gets id 0 and parent -1.
        Add(new MapBlockTemplate[] { startBlock });
    }

    public int Add(params MapBlockTemplate[] templates)
    {
        int id = nextId;
        ++nextId;
        int parentId = id - 1;
        MapBlockTemplate[] copies = new MapBlockTemplate[templates.Length];
        for (int i = 0; i < templates.Length; ++i)
            copies[i] = templates[i].DeepCopy();
        levelSections.Add(new LevelSection(id, parentId, copies));

        return id;
    }

    public void AddMob(params MonsterMob[] mobs)
    {
        Last.mobs.AddRange(mobs);
    }

    public void AddItem(InventoryItem item)
    {
        // The item goes to the last mob of the last section, so AddMob must have run for that
        // section first.
        Last.mobs.Last().PlaceItem(item);
    }

    public LevelSection Id(int id)
    {
        return levelSections[id];
    }
    public LevelSection Last { get { return levelSections[nextId - 1]; } }
}
