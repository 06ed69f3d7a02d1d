/*
 * Sets up a small arena on top of the iceworld base: base drops with a raised gold range, forest
 * lighting, no doodads, fixed path options, and three manmade blocks added through the section
 * builder with a single troll mob and the chest in the last section.
 */
using System.Collections.Generic;

public class LevelArena : LevelIceworldBase
{
    private static class Area
    {
        public const int Halls = 0;
        public const int Platforms = 1;
        public const int Boss = 2;
    }

    public LevelArena() : base() { }

    protected override void setupDrops()
    {
        // Base drops are registered first and goldDrop is then replaced, so the 10 to 30 range
        // wins over whatever the base assigned.
        base.setupDrops();
        goldDrop = new Range(10, 30);
    }

    protected override void setupLight()
    {
        globalLight = "GlobalLightForest1";
        playerLight = "PlayerLightForest";
    }

    /// <summary>
    /// Empty override, so the inherited music hook does nothing for this level.
    /// </summary>
    protected override void setupMusic()
    {
    }

    protected override void setupDoodads()
    {
        doodadGroups = new List<DoodadGroup>();
    }

    protected override void setupPath()
    {
        pathOptions = new PathOptions();
        pathOptions.pathDistortion = 0.4f;
        pathOptions.closePathHoles = true;
        pathOptions.forcePathTroughConnector = true;
        pathOptions.doubleWidth = false;
    }

    protected override void setupShape()
    {
        MonsterMob trollBoss = new MonsterMob(new MonsterUnit(pathTroll, 1, 1, true));

        // build shape
        MapBlockTemplate startFalling = new MapBlockTemplate(5, 5, 4, 0);
        startFalling.connectSize = 2;
        startFalling.maxChilds = 1;
        startFalling.material = MapBlockMaterial.Manmade;

        MapBlockTemplate tempSpawn = new MapBlockTemplate(2, 2, 5, 0);
        tempSpawn.material = MapBlockMaterial.Manmade;

        MapBlockTemplate mid = new MapBlockTemplate(4, 4, 6, 0);
        mid.material = MapBlockMaterial.Manmade;

        LevelSectionBuilder lb = new LevelSectionBuilder(startFalling);

        lb.Add(tempSpawn);
        lb.Add(mid);

        lb.AddMob(trollBoss);

        // Read after the last Add so the chest section is the final one the builder created.
        chestSection = lb.Last;

        // edti sections
        Game.SectionManager.InitSections(lb.Sections);
        // Sections are registered with the section manager before being stored on the level.
        sections = lb.Sections;     
    }
}
