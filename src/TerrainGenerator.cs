/*
 * Turns a level's cell map into a grid of terrain nodes. Generate runs in a fixed order. First it
 * fills each cell's height from Perlin noise pulled toward its block's average. Then it builds a
 * natural and a manmade texture map from separate noise. Last, it creates one node per cell with a
 * type, texture, world position and a normal averaged from its neighbours. The map array is the
 * level's own, so the heights written here stay on the level's cells.
 */
using UnityEngine;

public class TerrainGenerator
{
	
    private LevelAbstract level;
    private MapCell[,] map;
    private int mapHeight;
    private int mapWidth;

    private TerrainTexture[,] texturemapNatural;
    private TerrainTexture[,] texturemapManmade;

    /// <summary>
    /// Caches the level's map and its size; the map is indexed [y, x], so dimension 0 is the
    /// height.
    /// </summary>
    public TerrainGenerator(LevelAbstract level)
    {
        this.level = level;
        this.map = level.map;
        this.mapHeight = map.GetLength(0);
        this.mapWidth = map.GetLength(1);
    }

    /// <summary>
    /// Static entry point: builds a generator and stores the resulting node grid on the level.
    /// </summary>
    public static void GenerateTerrain(LevelAbstract level)
    {
        TerrainGenerator tgen = new TerrainGenerator(level);
        level.nodes = tgen.Generate();
    }



    public TerrainNode[,] Generate()
    {
		GenerateHeightmap();
		this.texturemapNatural = GenerateTexturemap(level.naturalTextures);
		this.texturemapManmade = GenerateTexturemap(level.manmadeTextures);
		
        return CreateTerrainNodes();
    }

	private TerrainTexture[,] GenerateTexturemap(TerrainTexture[] textures)
	{
		int height = map.GetLength(0);
		int width = map.GetLength(1);
		TerrainTexture[,] texturemap = new TerrainTexture[height, width];
		
		float[,] noiseMap = PerlinNoise.GenerateNoise2D(width, height);
        // Uses two octaves, fewer than the four used for the heightmap.
        float[,] texturemapPerlin = PerlinNoise.GeneratePerlinNoise2D(noiseMap, 2, 0.5f);
		
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
				// Apply the highest layer where the map-value is above its threshold
				foreach (TerrainTexture texture in textures)
				{
					// Textures are tested in array order and a later match overwrites an earlier
					// one; with mapVals 0.3, 0.6, 0.9 and noise 0.5, both 0.6 and 0.9 match and
					// 0.9 is kept. A cell that no texture matches stays null.
					if (texture.mapVal >= texturemapPerlin[y, x])
						texturemap[y, x] = texture;
				}
            }
        }
		return texturemap;
	}
	
	
    private void GenerateHeightmap()
    {
        int octaves = 4;
        float amplitude = level.heightFactor;
        float persistence = level.heightPersistence;

        
        // Create an empty perlin noise grid
        float[,] noiseMap = PerlinNoise.GenerateNoise2D(mapWidth, mapHeight);
        
        // Calculate smoothed noise
        float[,] heightMap = PerlinNoise.GeneratePerlinNoise2D(noiseMap, octaves, persistence);

		// Blending runs on the raw noise values, before the shift and scale below.
		heightMap = HeightWeighting(heightMap);
        
        // Put the noisemap into the levels heightmap
        int x, y;
        for (x = 0; x < mapWidth; x++)
            for (y = 0; y < mapHeight; y++)
            {
                map[y, x].height = (heightMap[y, x] - 0.5f) * amplitude;
            }
    }
	
	/// <summary>
	/// Two passes. The first averages the noise over the cells inside each block's bounds that
	/// actually belong to that block (xMax and yMax exclusive) and stores it in averageHeight. The
	/// second pulls every cell of a block toward that average by the template's heightThreshold: 0
	/// keeps the noise, 1 flattens the block.
	/// </summary>
	private float[,] HeightWeighting(float[,] heightMap)
	{
		// find average height per block type
		for (int i = 0; i < level.sections.Length; i++)
		{
			MapBlock[] blocks = level.sections[i].blocks;
			for (int j = 0; j < blocks.Length; j++)
			{
				float heightSum = 0;
				int count = 0;
				
				for (int x = (int)blocks[j].bounds.xMin; x < (int)blocks[j].bounds.xMax; x++)
					for (int y = (int)blocks[j].bounds.yMin; y < (int)blocks[j].bounds.yMax; y++)
					{
						if (map[y, x].block == blocks[j])
						{
							heightSum += heightMap[y, x];
							count++;
						}
					}			
				// A block with no matching cell in its bounds gets 0/0, which is NaN in float
				// arithmetic.
				blocks[j].averageHeight = heightSum / count;
			}
		}
		
		
		// apply average height
		for (int x = 0; x < mapWidth; x++)
		{
			for (int y = 0; y < mapHeight; y++)
			{
				if (map[y, x].block != null)
				{
					// Mathf.Lerp clamps its factor to 0..1; noise 0.7, average 0.5 and threshold
					// 0.25 give 0.7 + (0.5 - 0.7) * 0.25 = 0.65.
					heightMap[y, x] = Mathf.Lerp(heightMap[y, x],
						map[y, x].block.averageHeight,
						map[y, x].block.template.heightThreshold);
				}
			}
		}
		return heightMap;
	}


    /// <summary>
    /// Reads the texture maps filled by Generate for ground cells of Natural or Manmade blocks, so
    /// it is meant to run after them.
    /// </summary>
    public TerrainNode[,] CreateTerrainNodes()
    {
        int mapHeight = map.GetLength(0);
        int mapWidth = map.GetLength(1);
        TerrainNode[,] terrain = new TerrainNode[mapHeight, mapWidth];
        
		for (int x = 0; x < mapWidth; x++)
        {
            for (int y = 0; y < mapHeight; y++)
            {
                // Reserved cells become Ground. Cell types not listed in the switch keep the Empty
                // type and the base texture.
                TerrainType type = TerrainType.Empty;
                TerrainTexture texture = level.baseTexture;
                switch (map[y, x].type)
                {
                    case MapCellType.Reserved:
                        type = TerrainType.Ground;
                        break;
                    case MapCellType.BorderVisible:
                        type = TerrainType.Cliff;
                        texture = level.baseTexture;
                        break;
                    case MapCellType.BorderHidden:
                        type = TerrainType.CliffDeep;
                        texture = level.baseTexture;
                        break;
                    case MapCellType.Empty:
                        texture = level.baseTexture;
                        break;
                }
                
                MapBlockMaterial mat = MapBlockMaterial.None;
                if (map[y, x].block != null)
                {
                    mat = map[y, x].block.template.material;
                    // Only ground cells take a noise texture; cliffs and empty cells in a block
                    // keep the base texture but still record the block's material.
                    if (type == TerrainType.Ground)
                    {
                        if (mat == MapBlockMaterial.Natural)
                            texture = texturemapNatural[y, x];
                        else if (mat == MapBlockMaterial.Manmade)
                            texture = texturemapManmade[y, x];
                    }
                }

                // Nodes are 4 units apart and shifted by -2, so cell x=3, y=1 sits at world (10,
                // height, 2), the spacing Grid2World gives for TileSize 4.
                Vector3 position = new Vector3(x * 4 - 2, map[y, x].height, y * 4 - 2);
                // Every node starts with an up normal; nodes on the outer ring keep it because the
                // next loop skips them.
                terrain[y, x] = new TerrainNode(type, texture, position, new Vector3(0, 1, 0), mat);
            }
        }
        
        // Starts at 1 and stops one short of each edge so that all four neighbours exist.
        for (int x = 1; x < mapWidth - 1; x++)
        {
            for (int y = 1; y < mapHeight - 1; y++)
            {
                terrain[y, x].normal = CalculateNormal(x, y, terrain);
            }
        }

        return terrain;
    }



    /// <summary>
    /// Sums the cross products of vectors from the center to each consecutive pair of neighbours,
    /// wrapping from the fourth back to the first, then normalizes. On flat ground, center minus
    /// left is (4,0,0) and center minus the +y neighbour is (0,0,-4); their cross product is
    /// (0,16,0), which normalizes to up.
    /// </summary>
    private Vector3 CalculateNormal(int xpos, int ypos, TerrainNode[,] terrain)
    {
        TerrainNode center = terrain[ypos, xpos];
        TerrainNode[] adjacent = GetAdjacent(xpos, ypos, terrain);

        Vector3 normal = Vector3.zero;
        for (int i = 0; i < 4; i++)
        {
            int j = (i < 3 ? i + 1 : 0);
            Vector3 A = center.position - adjacent[i].position;
            Vector3 B = center.position - adjacent[j].position;
            normal += Vector3.Cross(A, B);
        }
        normal.Normalize();

        return normal;
    }

    private TerrainNode[] GetAdjacent(int xpos, int ypos, TerrainNode[,] terrain)
    {
        // Offsets are (dy, dx) pairs: left, +y, right, -y. This order fixes the sign of the cross
        // products in CalculateNormal.
        int[] adjacentPattern = new int[]{ // y, x
            0, -1,
            1,  0,
            0,  1, 
            -1,  0
        };
        int numAdjacent = adjacentPattern.Length / 2;
        TerrainNode[] adjacent = new TerrainNode[4];
        for (int i = 0; i < numAdjacent; i++)
        {
            int pp = i * 2;
            adjacent[i] = terrain[ypos + adjacentPattern[pp], xpos + adjacentPattern[pp + 1]];
        }

        return adjacent;
    }
	
	
	
    /// <summary>
    /// Checks the pattern with its top-left at (xpos, ypos). A 0 entry requires t0, any other entry
    /// requires t1, and -1 accepts any type. A pattern reaching past the bottom or right edge
    /// fails.
    /// </summary>
    private bool TestPattern(int xpos, int ypos, int[,] pattern, MapCellType t0, MapCellType t1)
    {
        int ph = pattern.GetLength(0); // y
        int pw = pattern.GetLength(1); // x

        for (int y = 0; y < ph; y++)
        {
            for (int x = 0; x < pw; x++)
            {
                MapCellType c = (pattern[y, x] == 0 ? t0 : t1);
                if (ypos + y >= mapHeight || xpos + x >= mapWidth || (map[ypos + y, xpos + x].type != c && pattern[y, x] != -1))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each pass swaps rows and columns; r passes are applied, so an even r returns the original
    /// layout.
    /// </summary>
    private int[,] RotatePattern(int[,] pattern, int r)
    {
        for (int i = 0; i < r; i++)
        {
            int[,] transposed = new int[pattern.GetLength(1), pattern.GetLength(0)];
            for (int y = 0; y < pattern.GetLength(0); y++)
            {
                for (int x = 0; x < pattern.GetLength(1); x++)
                {
                    transposed[x, y] = pattern[y, x];
                }
            }
            pattern = transposed;
        }
        return pattern;
    }
}
