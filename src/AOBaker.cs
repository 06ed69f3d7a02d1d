using UnityEngine;

/// <summary>
/// Bakes the ambient occlusion of the doodads into the terrain's AO map. The terrain shader looks
/// the map up at world x / 256 and z / 256 (TerrainMesh's vertex colours), so the map covers world
/// x and z from 0 to 256. InitAOMap clears it to white (no occlusion), BakeToMap darkens the ground
/// under and around each solid collider of a placed doodad, and FinishBaking writes the pixels into
/// the texture.
/// </summary>
public class AOBaker
{
	const float worldSize = 256f;
	const float darkness = 0.6f;
	/// <summary>
	/// World units over which the shade fades out around a collider's footprint.
	/// </summary>
	const float spread = 2f;

	static AOBaker instance;

	Texture2D aoMap;
	Color[] pixels;
	int width;
	int height;

	public static AOBaker Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AOBaker();
			}
			return instance;
		}
	}

	public void InitAOMap(Texture2D aoMap)
	{
		this.aoMap = aoMap;
		width = aoMap.width;
		height = aoMap.height;
		pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = Color.white;
		}
	}

	/// <summary>
	/// A doodad without a solid collider casts no shade.
	/// </summary>
	public void BakeToMap(GameObject doodad)
	{
		foreach (Collider collider in doodad.GetComponentsInChildren<Collider>())
		{
			if (!collider.isTrigger)
			{
				bake(collider.bounds);
			}
		}
	}

	public void FinishBaking()
	{
		aoMap.SetPixels(0, 0, width, height, pixels);
		aoMap.Apply();
	}

	/// <summary>
	/// Full shade inside the footprint, fading linearly to none at spread units outside it; shades
	/// that overlap multiply.
	/// </summary>
	void bake(Bounds bounds)
	{
		float pixelsPerUnit = width / worldSize;
		int minX = Mathf.Max(0, Mathf.FloorToInt((bounds.min.x - spread) * pixelsPerUnit));
		int maxX = Mathf.Min(width - 1, Mathf.CeilToInt((bounds.max.x + spread) * pixelsPerUnit));
		pixelsPerUnit = height / worldSize;
		int minY = Mathf.Max(0, Mathf.FloorToInt((bounds.min.z - spread) * pixelsPerUnit));
		int maxY = Mathf.Min(height - 1, Mathf.CeilToInt((bounds.max.z + spread) * pixelsPerUnit));

		for (int y = minY; y <= maxY; y++)
		{
			for (int x = minX; x <= maxX; x++)
			{
				// The pixel's centre in world units and its distance to the footprint.
				float worldX = (x + 0.5f) * worldSize / width;
				float worldZ = (y + 0.5f) * worldSize / height;
				float dx = Mathf.Max(0f, Mathf.Max(bounds.min.x - worldX, worldX - bounds.max.x));
				float dz = Mathf.Max(0f, Mathf.Max(bounds.min.z - worldZ, worldZ - bounds.max.z));
				float distance = Mathf.Sqrt(dx * dx + dz * dz);
				if (distance < spread)
				{
					float shade = 1f - darkness * (1f - distance / spread);
					Color c = pixels[y * width + x];
					pixels[y * width + x] = new Color(c.r * shade, c.g * shade, c.b * shade, c.a);
				}
			}
		}
	}
}
