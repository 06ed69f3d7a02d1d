/*
 * Spawns a burst of coin copies at this object's position, parents them to it and animates them as
 * a short ballistic spray, then destroys itself and its coin children. Start fills three parallel
 * arrays indexed by coin (instances, upward speeds, horizontal drift vectors), and Update advances
 * them each frame. animationSpeedScale speeds up the motion and shortens the lifetime by the same
 * factor.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
	public GameObject coinObject;
	public int numberOfCoins = 5;
	public float lifeTime = 2.2f;
	public int animationSpeedScale = 3;
	public float velocity = 5;
	public float gravity = 4f;
	public float rotPerSec = 2f;
	public float distributionRadius = 0.6f;

	GameObject[] coins;
	float[] velocities;
	Vector3[] directions;
	float endTime;

	void Start ()
	{
		Transform thisT = transform;
		coins = new GameObject[numberOfCoins];
		velocities = new float[numberOfCoins];
		directions = new Vector3[numberOfCoins];

		for (int i = 0; i < numberOfCoins; i++) {
			int random = Random.Range (0, 360);
			coins [i] = (GameObject)Instantiate (coinObject, thisT.position, Quaternion.Euler (random, random, random));
			coins[i].transform.parent = thisT;

			directions [i] = new Vector3 (Random.Range (-1.0f, 1.0f), 0, Random.Range (-1.0f, 1.0f));
			directions [i].Normalize ();
			// The direction is scaled to a random length from 0 to 1, so coins drift outward at
			// varied speeds.
			directions [i] *= Random.Range (0.0f, 1.0f);
			// Coins that drift farther get a lower launch speed. With velocity 5, a full-length
			// direction and factor 1 give 5 - 1.25 = 3.75, while a zero-length direction keeps 5.
			velocities [i] = velocity - (velocity/4)*directions[i].magnitude * Random.Range (0.5f, 1.0f);
			// The radius is applied after the launch speed is computed, so it widens the spread
			// without changing the upward speed.
			directions [i] *= distributionRadius;

		}

		// Lifetime is divided by the speed scale, so 2.2 / 3 gives about 0.73 s of real time.
		endTime = Time.time + lifeTime / animationSpeedScale;

		SoundManager.Instance.PlayClip (SoundEffectClip.GOLDDROP, transform.position, 1.0f);
	}

	void Update ()
	{
		if (Time.time >= endTime) {
			Destroy (gameObject);
			return;
		}

		for (int i = 0; i < numberOfCoins; i++)
		{
			// Speed is reduced before position is integrated, so this frame's gravity already
			// affects this frame's height.
			velocities [i] -= gravity * Time.deltaTime*animationSpeedScale;
			Vector3 pos = coins [i].transform.localPosition;
			pos += directions[i] * Time.deltaTime*animationSpeedScale;
			pos.y += velocities [i] * Time.deltaTime * animationSpeedScale;
			coins [i].transform.localPosition = pos;
			coins [i].transform.Rotate (Vector3.left, 360 * animationSpeedScale * Time.deltaTime);
		}
	}
}
