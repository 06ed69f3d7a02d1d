using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods on lists and arrays; random picks go through the engine's seeded Random.
/// </summary>
public static class ListExtensions
{
	public static void Shuffle<T>(this List<T> list)
	{
		GeneralHelper.Shuffle(list);
	}

	/// <summary>
	/// The default (null) for an empty list.
	/// </summary>
	public static T PickRandom<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// Removes a random element and returns it; the default for an empty list.
	/// </summary>
	public static T PopRandom<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		int index = Random.Range(0, list.Count);
		T item = list[index];
		list.RemoveAt(index);
		return item;
	}

	public static T First<T>(this T[] array)
	{
		return array[0];
	}

	public static T Last<T>(this T[] array)
	{
		return array[array.Length - 1];
	}

	public static T Last<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}

	public static List<T> Clone<T>(List<T> list)
	{
		return new List<T>(list);
	}
}
