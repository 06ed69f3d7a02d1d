using UnityEngine;

/// <summary>
/// Throws a dropped object (a boss's loot, a potion) towards the player: over throwTime seconds it
/// moves along the ground to minDist short of where the player stood when the throw began, while
/// the DroppingObject on its model throws it up and lets it fall. Then it removes itself.
/// </summary>
public class ThrowTowardsPlayer : MonoBehaviour
{
	public float minDist;
	public float throwTime;

	private Vector3 startPos;
	private Vector3 targetPos;
	private float time;

	void Start()
	{
		startPos = transform.position;
		Vector3 toPlayer = Game.UnitManager.Player.transform.position - startPos;
		toPlayer.y = 0f;
		// A drop already within minDist of the player stays where it is.
		float distance = Mathf.Max(0f, toPlayer.magnitude - minDist);
		targetPos = startPos + toPlayer.normalized * distance;
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.position = Vector3.Lerp(startPos, targetPos, time / throwTime);
		if (time >= throwTime)
		{
			Destroy(this);
		}
	}
}
