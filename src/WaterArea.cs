/*
 * Builds and animates a water surface on a MonoBehaviour with MeshFilter and MeshRenderer.
 * generateMesh lays out resolution × resolution quads per tile and fills a sine lookup table. It
 * then creates the mesh and calls Init, which raises vertices once by a sine wave along x at the
 * current time. Update only scrolls the material's texture offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterArea : MonoBehaviour {

	private int triCount;
	private int vertCount;
	private float height;

    private Mesh mesh;

	private Vector3[] vertices;
	private Vector3[] verts;
	private Vector2[] uvs;
	private int[] triangles;

	private Material waterMaterial;

    private float[] sinusValues;

	public float waveLength = .4f;

	private float waveHeight = .05f;
	public float waveSpeed = 2.0f;
	public Vector2 textureSpeed = Vector2.right;
	public int resolution = 2;
    public int sinusAccuracy = 1000;
	public float textureScale = .1f;
	public float heightOffset = 1f;

	public void generateMesh(List<Vector2> tiles, int xMin, int yMin, float height)
	{
		this.height = height;

		// resolution 2 and 10 tiles give 40 quads, 160 vertices and 240 indices.
		int tileCount = tiles.Count * resolution * resolution;
		
		vertices = new Vector3[tileCount*4];
		triangles = new int[tileCount*6];
		uvs = new Vector2[tileCount*4];

		for (int i = 0; i < tiles.Count; i++)
		{
			for (int rx = 0; rx < resolution; rx++)
			{
				for (int ry = 0; ry < resolution; ry++)
				{
					addQuad(tiles[i].x - xMin, tiles[i].y - yMin, rx, ry);
				}
			}
		}

		// Create sinusCache-------------------------
        float period = Mathf.PI * 2.0f;
        sinusValues = new float[sinusAccuracy];
        // Index k holds sin(2πk / sinusAccuracy), one full period.
        for (float i = 0; i < sinusAccuracy; i++)
        {
            sinusValues[(int)i] = Mathf.Sin(i / sinusAccuracy * period);
        }

		// Create Mesh-------------------------
		mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();

		this.GetComponent<MeshFilter>().mesh = mesh;

        // Works on a copy of the mesh's vertices, written back in Init.
        verts = mesh.vertices;
        Init();

		waterMaterial = this.GetComponent<MeshRenderer>().material;
	}
	
	/// <summary>
	/// x and y are tile offsets from the area's minimum. With TileSize 4 and resolution 2, each
	/// sub-quad is 2 wide, so tile x 1 with rx 1 spans 6 to 8. UVs advance by textureScale per
	/// tile.
	/// </summary>
	void addQuad (float x, float y, float rx, float ry)
	{
		float scale = textureScale;
		float size = (float)TerrainManager.Instance.TileSize;
		float rSize = size / resolution;

		vertices[vertCount  ] = new Vector3(x * size + rSize * rx, 	0,	y * size + rSize * ry);
		vertices[vertCount+1] = new Vector3(x * size + rSize * (rx+1),0,	y * size + rSize * ry);
		vertices[vertCount+2] = new Vector3(x * size + rSize * rx, 	0,	y * size + rSize * (ry+1));
		vertices[vertCount+3] = new Vector3(x * size + rSize * (rx+1),0,	y * size + rSize * (ry+1));

		uvs[vertCount  ] = new Vector2(scale * (x + rx / (float)resolution), 		scale * (y + ry       / (float)resolution));
		uvs[vertCount+1] = new Vector2(scale * (x + (rx+1) / (float)resolution), 	scale * (y + ry       / (float)resolution));
		uvs[vertCount+2] = new Vector2(scale * (x + rx / (float)resolution), 		scale * (y + (ry+1) / (float)resolution));
		uvs[vertCount+3] = new Vector2(scale * (x + (rx+1) / (float)resolution), 	scale * (y + (ry+1) / (float)resolution));

		triangles[triCount+0] = vertCount + 1;
		triangles[triCount+1] = vertCount + 0;
		triangles[triCount+2] = vertCount + 3;
		triangles[triCount+3] = vertCount + 2;
		triangles[triCount+4] = vertCount + 3;
		triangles[triCount+5] = vertCount + 0;

		vertCount += 4;
		triCount += 6;
	}

	/// <summary>
	/// The phase is x / waveLength · π + time · waveSpeed, wrapped by 2π and turned into a table
	/// index. x 0.4, waveLength 0.4 and time 0 give π, index N/2 and sine about 0, so y = height -
	/// heightOffset. References are dropped afterwards, so the wave shape stays as set here.
	/// </summary>
	void Init()
	{
		Vector3 v;
		int len = verts.Length;
		float p;

		float period = Mathf.PI * 2.0f;
		float timeOffset = Time.time;
		for (int i = 0; i < len; i++)
		{
			v = verts[i];
			
			p = (v.x/waveLength * Mathf.PI + timeOffset * waveSpeed) % period;
            p = sinusValues[(int)(p/period*sinusAccuracy)];

			v.y = height - heightOffset + p * waveHeight;

			verts[i] = v;
		}
		mesh.vertices = verts;

		verts = null;
		vertices = null;
		uvs = null;
		mesh = null;
	}

	void Update()
	{
		// Modulo 1 keeps the offset within one texture repeat for positive time and speed.
		waterMaterial.mainTextureOffset = new Vector2((Time.time * textureSpeed.x) % 1, (Time.time * textureSpeed.y) % 1);
	}
}
