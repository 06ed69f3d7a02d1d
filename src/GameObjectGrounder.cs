using UnityEngine;

//in update we move the verts of the mesh along the height info of the ground

public class GameObjectGrounder : MonoBehaviour {
	/// <summary>
	/// aboveGround is a world-space offset. It is divided by localScale.z, so an axis scale of zero
	/// would divide by zero.
	/// </summary>
	[Range(0f, 1f)]
	public float aboveGround = 0.2f;

	Mesh mesh;
	Vector3[] vertices;
	Vector3 lastPos;
	Quaternion lastRota;
	Transform trans;

	Vector3[] debugLines;

	// Use this for initialization
	void Start () {
		MeshFilter mf = GetComponentInChildren<MeshFilter>();
		mesh = mf.mesh;
		vertices = mesh.vertices;
		trans = transform;

		debugLines = new Vector3[vertices.Length];
	}

	void Update()
	{
		// The mesh is rebuilt only when the transform has moved or rotated. Vertices are read from
		// the original mesh, so heights do not accumulate.
		if(trans.position != lastPos || trans.rotation != lastRota )
		{
			for(int i = 0; i < vertices.Length; i++)
			{
				Vector3 worldPos = mesh.vertices[i];
				worldPos = transform.TransformPoint(worldPos);
				worldPos.y = TerrainManager.Instance.HeightAt(worldPos);

				Vector3 localPos = transform.InverseTransformPoint(worldPos);
				// Only local z is changed, so this assumes the mesh's local z axis maps to world
				// height.
				vertices[i].z = localPos.z + aboveGround / transform.localScale.z;
			}

			mesh.vertices = vertices;
			lastPos = trans.position;
			lastRota = trans.rotation;
		}
	}

	void OnDrawGizmos(){
	}
}
