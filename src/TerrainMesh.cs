/*
 * Collects terrain quads into arrays preallocated for a maximum node count and turns them into one
 * mesh object. Each AddQuad appends four vertices, six triangle indices and four UV channels, then
 * advances the counters. Instantiate comes last: it trims the arrays to what was added, derives
 * vertex colours from world positions and builds the Mesh.
 */
using UnityEngine;

public class TerrainMesh
{
    private Vector3[] vertices;
    private Vector3[] normals;
    private int[] triangles;
    private Vector2[][] uvs;    
    private Color[] colors;

    private int vertCount;
    private int triCount;

    /// <summary>
    /// Capacity is maxNodes quads, at four vertices and six indices each; uvs holds four UV
    /// channels.
    /// </summary>
    public TerrainMesh(int maxNodes)
    {
        vertices = new Vector3[maxNodes * 4];
        normals = new Vector3[maxNodes * 4];
        triangles = new int[maxNodes * 6];
        uvs = new Vector2[4][];
        for (int i = 0; i < 4; i++)
        {
            uvs[i] = new Vector2[maxNodes * 4];
        }
    }

    public void AddQuad(TerrainNode[] nodes, Vector2[][] uvCoords) {
        AddQuad(nodes, uvCoords, Vector3.zero);
    }

    /// <summary>
    /// Corners come in node order 0 to 3; triangles (1,0,3) and (2,3,0) split the quad along the
    /// 0–3 diagonal. uvCoords is indexed [channel][corner].
    /// </summary>
    public void AddQuad(TerrainNode[] nodes, Vector2[][] uvCoords, Vector3 offset)
    {
        for (int i = 0; i < 4; i++)
        {
            vertices[vertCount + i] = nodes[i].position + offset;
            normals[vertCount + i] = nodes[i].normal;
        }

        triangles[triCount + 0] = vertCount + 1;
        triangles[triCount + 1] = vertCount + 0;
        triangles[triCount + 2] = vertCount + 3;
        triangles[triCount + 3] = vertCount + 2;
        triangles[triCount + 4] = vertCount + 3;
        triangles[triCount + 5] = vertCount + 0;

        for (int i = 0; i < 4; i++)
        {
            uvs[i][vertCount + 0] = uvCoords[i][0];
            uvs[i][vertCount + 1] = uvCoords[i][1];
            uvs[i][vertCount + 2] = uvCoords[i][2];
            uvs[i][vertCount + 3] = uvCoords[i][3];
        }

        vertCount += 4;
        triCount += 6;
    }




    public GameObject Instantiate(Transform parentTransform, Material material)
    {
        GameObject go = new GameObject("TerrainMesh", typeof(MeshRenderer), typeof(MeshFilter));
        go.transform.parent = parentTransform;
        go.transform.localPosition = Vector3.zero;

        // Must run before the arrays are handed to the mesh, since it trims them and creates the
        // colours.
        PrepareMeshData(go.transform);

        MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
        Mesh m = new Mesh();
        m.vertices = vertices;
        m.triangles = triangles;
        // Bounds are computed once vertices and triangles are set.
        m.RecalculateBounds();
        m.normals = normals;
        m.uv = uvs[2];  // base
        m.uv2 = uvs[3]; // top
        m.uv3 = uvs[1]; // blend
        m.colors = colors;

        filter.mesh = m;

        go.GetComponent<Renderer>().material = material;
        go.GetComponent<Renderer>().receiveShadows = true;
        go.GetComponent<Renderer>().castShadows = false;
        go.isStatic = true;

        return go;
    }

    /// <summary>
    /// Copies only the first vertCount and triCount entries, so the mesh carries no unused zero
    /// vertices.
    /// </summary>
    private void PrepareMeshData(Transform trans)
    {
        //shrink to fit
        Vector3[] v = new Vector3[vertCount];
        int i;
        for (i = 0; i < vertCount; i++)
        {
            v[i] = vertices[i];
        }
        this.vertices = v;

        Vector3[] n = new Vector3[vertCount];
        for (i = 0; i < vertCount; i++)
        {
            n[i] = normals[i];
        }
        this.normals = n;

        int[] t = new int[triCount];
        for (i = 0; i < triCount; i++)
        {
            t[i] = triangles[i];
        }
        this.triangles = t;


        Vector2[][] u = new Vector2[4][];
        for (int uvi = 0; uvi < 4; uvi++)
        {
            u[uvi] = new Vector2[vertCount];
            for (i = 0; i < vertCount; i++)
            {
                u[uvi][i] = uvs[uvi][i];
            }
        }
        this.uvs = u;




        // Calculate vertex colors
        colors = new Color[vertCount];
        for (i = 0; i < vertCount; i++)
        {
            Vector3 worldPos = trans.TransformPoint(vertices[i]);
            // World x and z divided by 256 go into red and green; a vertex at world (128, h, 64)
            // gets (0.5, 0.25, 0, 0). The values depend on the parent transform.
            colors[i] = new Color(worldPos.x / 256.0f, worldPos.z / 256.0f, 0, 0);
        }

    }
}
