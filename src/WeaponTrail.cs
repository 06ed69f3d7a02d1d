using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ribbon drawn behind a swinging weapon or a flying projectile. While activated, each frame adds
/// a section (TronTrailSection) where the object is, reaching height along its up direction; a
/// section lives `time` seconds and fades out with age. `time` moves towards `desiredTime` at the
/// speed SetTime gives, so a trail can grow during a swing and shrink after it. The ribbon is a mesh
/// on a child object, rebuilt every frame.
/// </summary>
public class WeaponTrail : MonoBehaviour
{
	public float height = 1f;
	public Material material;

	public bool activated;
	public float time = 0.5f;
	public float desiredTime = 0.5f;

	private float tweenSpeed;
	private List<TronTrailSection> sections = new List<TronTrailSection>();
	private Transform trailTrans;
	private Mesh mesh;

	void Awake()
	{
		GameObject trail = new GameObject("Trail");
		trailTrans = trail.transform;
		trailTrans.parent = transform;
		trailTrans.localPosition = Vector3.zero;
		trailTrans.localRotation = Quaternion.identity;
		mesh = trail.AddComponent<MeshFilter>().mesh;
		trail.AddComponent<MeshRenderer>().material = material;
	}

	/// <summary>
	/// Sets the trail's time now and the time it moves to, at tweenSpeed seconds per second.
	/// </summary>
	public void SetTime(float trailTime, float timeToTweenTo, float tweenSpeed)
	{
		time = trailTime;
		desiredTime = timeToTweenTo;
		this.tweenSpeed = tweenSpeed;
	}

	public void ClearTrail()
	{
		sections.Clear();
		mesh.Clear();
	}

	void LateUpdate()
	{
		float now = Time.time;
		time = Mathf.MoveTowards(time, desiredTime, tweenSpeed * Time.deltaTime);

		if (activated)
		{
			TronTrailSection section = new TronTrailSection(transform.position, now);
			section.upDir = transform.up;
			sections.Insert(0, section);
		}
		while (sections.Count > 0 && now - sections[sections.Count - 1].time > time)
		{
			sections.RemoveAt(sections.Count - 1);
		}

		BuildMesh(now);
	}

	/// <summary>
	/// Two vertices per section, the newest first; alpha and u run from 1 and 0 at the weapon to 0
	/// and 1 at the trail's end.
	/// </summary>
	private void BuildMesh(float now)
	{
		mesh.Clear();
		if (sections.Count < 2)
		{
			return;
		}

		Vector3[] vertices = new Vector3[sections.Count * 2];
		Vector2[] uv = new Vector2[sections.Count * 2];
		Color[] colors = new Color[sections.Count * 2];
		int[] triangles = new int[(sections.Count - 1) * 6];

		for (int i = 0; i < sections.Count; i++)
		{
			TronTrailSection section = sections[i];
			float u = (float)i / (sections.Count - 1);
			float alpha = time > 0f ? Mathf.Clamp01(1f - (now - section.time) / time) : 0f;

			vertices[i * 2] = trailTrans.InverseTransformPoint(section.point);
			vertices[i * 2 + 1] = trailTrans.InverseTransformPoint(section.point + section.upDir * height);
			uv[i * 2] = new Vector2(u, 0f);
			uv[i * 2 + 1] = new Vector2(u, 1f);
			colors[i * 2] = colors[i * 2 + 1] = new Color(1f, 1f, 1f, alpha);

			if (i > 0)
			{
				int t = (i - 1) * 6;
				int v = (i - 1) * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 1;
				triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 2;
				triangles[t + 4] = v + 1;
				triangles[t + 5] = v + 3;
			}
		}

		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
