/*
 * Finds connected regions of hidden-border cells and may place water in each. The constructor does
 * all the work. collectAreas flood-fills regions of BorderHidden cells and cells next to one,
 * recording bounds and tiles. buildWaterAreas then draws against the spawn chance per area,
 * instantiates the prefab at the lowest terrain height sampled in the area, and builds its mesh.
 * Heights come from TerrainManager, so its tiles must be set.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterGenerator
{
	/// <summary>
	/// Bounds hold map indices in (first, second) order until buildWaterAreas swaps them; tiles are
	/// stored as (second, first).
	/// </summary>
	private class Area {

		public int 		  xMin, yMin;
		public int 		  xMax, yMax;
		public List<Vector2>  tiles = new List<Vector2>();

		public Area(int startX, int startY) {
			xMin = xMax = startX;
			yMin = yMax = startY;
		}

		public bool Contains(int x, int y) {
			return tiles.Contains(new Vector2(x, y));
		}
	}

	private bool[,]			visited;
	private MapCell[,] 		map;
	private LevelAbstract 	level;

	private List<Area> areas = new List<Area>();

	private WaterGenerator (LevelAbstract level)
	{
		this.level = level;
		this.map = level.map;
		visited = new bool[map.GetLength(0), map.GetLength(1)];

		collectAreas();
		buildWaterAreas();

		Debug.Log("Water Generator: " + areas.Count + " areas were found");
	}

	public static void GenerateWaterAreas(LevelAbstract level)
	{
		new WaterGenerator(level);
	}

	private void collectAreas ()
	{
		// Here x runs over dimension 0, the opposite of the [y, x] naming used elsewhere.
		for (int x = 0; x < map.GetLength(0); x++)
		{
			for (int y = 0; y < map.GetLength(1); y++)
			{
				if (map[x, y].type == MapCellType.BorderHidden)
				if (!isInsideArea(x, y))
				{
					collectArea(x, y);
				}
			}
		}
	}

	/// <summary>
	/// A start cell only joins the area when a qualifying neighbour leads back to it; areas that
	/// end up empty are dropped.
	/// </summary>
	private void collectArea (int x, int y)
	{
		Area area = new Area(x, y);
		expandArea(area, x, y);
		if (area.tiles.Count > 0)
			areas.Add(area);
	}

	private void expandArea (Area area, int x, int y)
	{
		expandTo(area, x+1, y);
		expandTo(area, x-1, y);
		expandTo(area, x, y+1);
		expandTo(area, x, y-1);
	}

	private void expandTo (Area area, int x, int y)
	{
		if (x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
			return;
		// A cell joins if it is BorderHidden or touches one, and no earlier fill has visited it.
		if (map[x, y].type == MapCellType.BorderHidden || hasBorderNeighbour(x, y))
		if (!visited[x, y])
		{
			if (x < area.xMin)
				area.xMin = x;
			if (x > area.xMax)
				area.xMax = x;

			if (y < area.yMin)
				area.yMin = y;
			if (y > area.yMax)
				area.yMax = y;

			// Stored as (second index, first index), matching the swapped bounds used for the
			// mesh.
			area.tiles.Add(new Vector2(y, x));
			visited[x, y] = true;

			expandArea(area, x, y);
		}
	}
	

	private bool hasBorderNeighbour (int x, int y) {

		MapCellType type = MapCellType.BorderHidden;

		// Cells on the outer edge never count as touching a border.
		if (x <= 0 || y <= 0 || x >= map.GetLength(0) - 1 || y >= map.GetLength(1) - 1)
			return false;

		return 
			map[x + 1, y].type == type ||
			map[x - 1, y].type == type ||
			map[x, y + 1].type == type ||
			map[x, y - 1].type == type;
	}
	
	private bool isInsideArea (int x, int y)
	{
		foreach (Area a in areas)
		{
			if (a.Contains(x, y))
				return true; 
		}
		
		return false;
	}

	private void buildWaterAreas ()
	{
		// Nothing is built when the spawn chance is 0 or there is no prefab.
		if (level.liquidSpawnChance == 0 || level.liquidPrefab == null) return;

		int count = 0;
		int ts = TerrainManager.Instance.TileSize;

		GameObject prefab = level.liquidPrefab;
		GameObject waterParent = new GameObject("Water");

		foreach (Area area in areas)
		{
			// A draw above the chance skips the area, so a chance of 0.3 keeps about 30% of areas.
			if (Random.Range(0f, 1f) > level.liquidSpawnChance)
			{
				Debug.LogWarning("skip water");
				continue;
			}

			// Swaps bounds so xMin and xMax refer to the second map index, as the tile vectors' x
			// does.
			int t = area.yMin;
			area.yMin = area.xMin;
			area.xMin = t;


			t = area.yMax;
			area.yMax = area.xMax;
			area.xMax = t;

			float height = calculateHeight(area);

			GameObject go = GameObject.Instantiate(prefab);
			go.transform.parent   = waterParent.transform;
			// With ts 4 and xMin 3 the object sits at x 8; mesh vertices are relative to this
			// point.
			go.transform.position = new Vector3(area.xMin * ts - ts, 0, area.yMin * ts - ts);
			go.name = "Water_" + ++count;

			WaterArea wa = go.GetComponent<WaterArea>();
			wa.generateMesh(area.tiles, area.xMin, area.yMin, height);
		}
	}

	/// <summary>
	/// Samples HeightAt at (x·ts, y·ts) for x from xMin up to but excluding xMax, likewise for y,
	/// and keeps the lowest. An area with equal min and max returns float.MaxValue.
	/// </summary>
	float calculateHeight (Area area)
	{
		int ts =TerrainManager.Instance.TileSize;
		float min = float.MaxValue;
		for (int x = area.xMin; x < area.xMax; x++)
		{
			for (int y = area.yMin; y < area.yMax; y++)
			{
				float h = TerrainManager.Instance.HeightAt(new Vector3(x * ts, 0, y * ts));
				if (h < min)
				{
					min = h;
				}
			}
		}
		
		return min;
	}
}
