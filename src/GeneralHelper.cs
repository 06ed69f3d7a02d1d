using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small shared helpers. Angles on the ground plane are y rotations in degrees: 0 looks along +z
/// (the vector's y on a Vector2), 90 along +x. Random picks go through the engine's seeded Random,
/// so a level stays reproducible from its seed.
/// </summary>
public static class GeneralHelper
{
	public static float floatParse(string value)
	{
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static List<T> MakeList<T>(T[] array)
	{
		return new List<T>(array);
	}

	/// <summary>
	/// Fisher-Yates shuffle in place, for lists and arrays.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	/// <summary>
	/// The colour as the six hex digits of an NGUI colour tag, e.g. "FFBB00".
	/// </summary>
	public static string ColorToHex(Color color)
	{
		return toByte(color.r).ToString("X2") + toByte(color.g).ToString("X2") + toByte(color.b).ToString("X2");
	}

	private static int toByte(float channel)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
	}

	/// <summary>
	/// Every layer but the unit's own, so its raycasts don't hit itself.
	/// </summary>
	public static int CreateRaycastMaskForUnit(GameObject unit)
	{
		return ~(1 << unit.layer);
	}

	public static float Vec2Deg(Vector2 direction)
	{
		return Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
	}

	public static Vector2 Deg2Vec(float degrees)
	{
		float radians = degrees * Mathf.Deg2Rad;
		return new Vector2(Mathf.Sin(radians), Mathf.Cos(radians));
	}

	/// <summary>
	/// The y rotation that looks from one position towards the other.
	/// </summary>
	public static float GetYRotationFromPosToPos(Vector3 from, Vector3 to)
	{
		return Vec2Deg(new Vector2(to.x - from.x, to.z - from.z));
	}

	public static Vector2 GetPointOnUnitCircle()
	{
		return Deg2Vec(Random.Range(0f, 360f));
	}

	/// <summary>
	/// A random position on the ground plane within radius of center.
	/// </summary>
	public static Vector3 GetRandomPosAroundCenter(Vector3 center, float radius)
	{
		Vector2 offset = Random.insideUnitCircle * radius;
		return new Vector3(center.x + offset.x, center.y, center.z + offset.y);
	}

	public static bool NearlyEqual(float a, float b, float epsilon)
	{
		return Mathf.Abs(a - b) < epsilon;
	}

	public static bool NearlyEqual3(this Vector3 a, Vector3 b, float epsilon)
	{
		return NearlyEqual(a.x, b.x, epsilon) && NearlyEqual(a.y, b.y, epsilon) && NearlyEqual(a.z, b.z, epsilon);
	}

	public static Vector2 QuadricBezier(Vector2 p0, Vector2 p1, Vector2 p2, float t)
	{
		float u = 1f - t;
		return p0 * (u * u) + p1 * (2f * u * t) + p2 * (t * t);
	}

	public static Vector3 Vec3Multiply(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
