/*
 * Handles a house that spawns mobs. Awake fetches the animated, behaviour and standing components
 * and wakes each one. Start starts them and subscribes to the Spawner's spawn and removal events.
 * Each spawned mob is moved to the house with its spawn point as a forced target, so it walks out
 * to that point. Removed mobs that are still active sink and are destroyed.
 */
using UnityEngine;

public class House : SpawnerItem {
	private AnimatedObject animated;
	private HouseBehaviour behaviour;
	private StandingObject standingObject;

	// Use this for initialization
	void Awake () {
		animated = GetComponent(typeof(AnimatedObject)) as AnimatedObject;
		behaviour = GetComponent(typeof(HouseBehaviour)) as HouseBehaviour;
		standingObject = GetComponent(typeof(StandingObject)) as StandingObject;

		animated.AwakeUnit();
		behaviour.AwakeUnit();
		standingObject.AwakeUnit();
	}

	// Use this for initialization
	void Start () {
		// The components start in the reverse of their Awake order.
		standingObject.StartUnit();
		behaviour.StartUnit();
		animated.StartUnit();

		Spawner.OnMobSpawned += initMobTarget;
		Spawner.OnMobRemoved += OnMobRemoved;
	}
	
	// Update is called once per frame
	void Update () {
		behaviour.UpdateUnit();
	}

	void initMobTarget(GameObject spawnedObject)
	{
		Vector3 targetPos = spawnedObject.transform.position;
		// Terrain height is sampled at the mob's local position, and the forced target keeps the
		// world x and z.
		float height = TerrainManager.Instance.HeightAt(spawnedObject.transform.localPosition);
		targetPos.y = height;

		spawnedObject.GetComponent<FollowBehaviour>().ForceTargetPosition = targetPos;
		// The mob is moved to the house only after its spawn point is saved as the target.
		spawnedObject.transform.position = transform.position;
	}

	void OnMobRemoved(GameObject spawnedObject) {
		// Only mobs that exist and are active get the sink effect; here that is 2.5 and 0.3.
		if(spawnedObject != null && spawnedObject.activeSelf && spawnedObject.activeInHierarchy) {
			SinkAndDestroy sad = spawnedObject.AddComponent<SinkAndDestroy>();
			sad.Sink(2.5f, 0.3f);
		}
	}
}
