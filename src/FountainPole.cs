/*
 * Spawns a collectable life at the pole's position and respawns it 40 seconds after each pickup.
 * SpawnLife subscribes CollectLife to the pickup event. CollectLife unsubscribes, stops the life
 * effect and starts RespawnLife, which calls SpawnLife again, while Update fades the lamp colour
 * in during the wait.
 */
using UnityEngine;
using System.Collections;

public class FountainPole : MonoBehaviour
{

    public GameObject lifePrefab;
    public ParticleSystem lampEffect;
    public ParticleSystem lifeEffect;

    private const float respawnTime = 40f;

    private float spawnedTime;
    private bool isWaiting;
    private Color startColor;

    private void Start()
    {
        // Stores the lamp colour as its full brightness for the fade. Both particle systems end
        // this method stopped.
        startColor = lampEffect.startColor;
        lampEffect.Play();
        lampEffect.Stop();
        lifeEffect.Play();
        lifeEffect.Stop();
    }

    public void SpawnLife()
    {
        
        isWaiting = false;

        // Instantiate the Prefab
        GameObject life = (GameObject)Instantiate(lifePrefab, Vector3.zero, Quaternion.identity);
		life.transform.position = transform.position;

        Collectable pickupEvent = life.GetComponentInChildren<Collectable>();
		pickupEvent.OnPickUp += CollectLife;

        // start the glowing effect, reset the timer
        spawnedTime = CustomTime.RealtimeSinceStartup;
        if (!lampEffect.IsAlive())
            lampEffect.Play();

        lifeEffect.Play();
    }    


    private void Update()
    {
        // fade in of the pole
        if (isWaiting)
        {
            // Fraction of respawnTime elapsed since pickup. For example, 10 seconds in gives 0.25
            // of each start colour channel.
            float percentage = (CustomTime.RealtimeSinceStartup - spawnedTime) / respawnTime;
            lampEffect.startColor = new Color(startColor.r * percentage, startColor.g * percentage, startColor.b * percentage);
        }

    }

    private void CollectLife(Collectable collectable)
    {
        // unsubscribing
        collectable.OnPickUp -= CollectLife;

        // stop the glowing effect, start the fade timer from pickup
        spawnedTime = CustomTime.RealtimeSinceStartup;
        isWaiting = true;
        lifeEffect.Stop();        

        StartCoroutine(RespawnLife());
    }

    private IEnumerator RespawnLife()
    {
        yield return new WaitForSeconds(respawnTime);

        SpawnLife();
    }

}
