using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Game object's store of prefabs from Resources. Get loads a prefab once and hands out the
/// same one afterwards (paths are folder + name; models and doodads live under "Models/").
/// GetPrefabFromPool instantiates an effect or projectile under "Effects & Projectiles", or under
/// the given parent, and keeps the instances that carry a pooled object: once one reports itself
/// disabled, the pool switches it off and hands it out again, switched on, for the next request of
/// the same prefab. An instance without a pooled object is only instantiated, and null is returned.
/// </summary>
public class AssetLibrary : MonoBehaviour
{
	const string groundSlamPath = "Effects/Attacks/GroundSlam";

	Dictionary<string, GameObject> prefabs;
	Dictionary<GameObject, List<IPooledObject>> freeByPrefab;
	Dictionary<IPooledObject, List<IPooledObject>> poolOf;
	Transform effectsParent;

	/// <summary>
	/// Called for each level build. Restart has destroyed the old effects, so the pools start
	/// empty under a new parent.
	/// </summary>
	public void InitLibrary()
	{
		prefabs = new Dictionary<string, GameObject>();
		freeByPrefab = new Dictionary<GameObject, List<IPooledObject>>();
		poolOf = new Dictionary<IPooledObject, List<IPooledObject>>();
		effectsParent = new GameObject("Effects & Projectiles").transform;
	}

	public GameObject Get(string path, string folder)
	{
		string fullPath = folder + path;
		GameObject prefab;
		if (!prefabs.TryGetValue(fullPath, out prefab))
		{
			prefab = Resources.Load<GameObject>(fullPath);
			prefabs.Add(fullPath, prefab);
		}
		return prefab;
	}

	/// <summary>
	/// The prefabs named, in the order given, from Models/ + folder; a name given twice is in the
	/// array twice.
	/// </summary>
	public GameObject[] GetAllFromFolder(string folder, params string[] names)
	{
		GameObject[] result = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			result[i] = Get(names[i], "Models/" + folder);
		}
		return result;
	}

	/// <summary>
	/// A one-off copy of the prefab that is destroyed after lifeTime seconds.
	/// </summary>
	public void GetPrefab(GameObject prefab, Vector3 position, float lifeTime)
	{
		GameObject instance = (GameObject)Instantiate(prefab, position, prefab.transform.rotation);
		instance.transform.parent = effectsParent;
		Destroy(instance, lifeTime);
	}

	public IPooledObject GetPrefabFromPool(string path, Vector3 position, Transform parent = null)
	{
		return GetPrefabFromPool(Get(path, string.Empty), position, parent);
	}

	public IPooledObject GetPrefabFromPool(GameObject prefab, Vector3 position, Transform parent = null)
	{
		List<IPooledObject> free;
		if (!freeByPrefab.TryGetValue(prefab, out free))
		{
			free = new List<IPooledObject>();
			freeByPrefab.Add(prefab, free);
		}

		IPooledObject pooled;
		if (free.Count > 0)
		{
			pooled = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			Transform trans = ((Component)pooled).transform;
			trans.parent = (parent != null) ? parent : effectsParent;
			trans.position = position;
			trans.rotation = prefab.transform.rotation;
		}
		else
		{
			GameObject instance = (GameObject)Instantiate(prefab, position, prefab.transform.rotation);
			instance.transform.parent = (parent != null) ? parent : effectsParent;
			pooled = instance.GetComponent<IPooledObject>();
			if (pooled == null)
			{
				return null;
			}
			pooled.isUsedByObjectPool = true;
			pooled.isDisabled += pooledObjectDisabled;
			pooled.isDestroyed += pooledObjectDestroyed;
			poolOf.Add(pooled, free);
		}

		pooled.ToggleOn();
		return pooled;
	}

	/// <summary>
	/// The ground slam effect of the player's heavy and jump attacks.
	/// </summary>
	public static void FXGroundSlam(Vector3 position)
	{
		Game.AssetLibrary.GetPrefabFromPool(groundSlamPath, position);
	}

	/// <summary>
	/// An object may report itself disabled more than once; it goes back into the pool once.
	/// </summary>
	void pooledObjectDisabled(IPooledObject pooled)
	{
		List<IPooledObject> free = poolOf[pooled];
		if (!free.Contains(pooled))
		{
			pooled.ToggleOff();
			free.Add(pooled);
		}
	}

	void pooledObjectDestroyed(IPooledObject pooled)
	{
		poolOf[pooled].Remove(pooled);
		poolOf.Remove(pooled);
	}
}
