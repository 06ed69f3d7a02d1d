/*
 * Runs a pooled ground effect that applies its buffs while its lifetime lasts and then fades out.
 * Awake stores the configured lifetime so ToggleOn can restore it each time the pool reuses the
 * object. When the time runs out, Update turns off emission and waits until every particle system
 * is empty. It then hands the object back to the pool or destroys it. When collideWithObjects is
 * set, touching a standing object that is neither an enemy nor the player ends the lifetime at
 * once.
 */
using UnityEngine;

public class GroundEffect : PooledObject
{
    public float maxLifeTime;
    public bool collideWithObjects;

    private BuffableObject buffableObj;
    private ParticleSystem[] emiters;
    private float savedMaxLifeTime;

    protected void Awake()
    {
        savedMaxLifeTime = maxLifeTime;
        buffableObj = GetComponent<BuffableObject>();
        emiters = GetComponents<ParticleSystem>();
        // If the root has no particle systems, the children's are used instead.
        if (emiters.Length == 0)
            emiters = GetComponentsInChildren<ParticleSystem>();
    }

    protected void Update()
    {
        //if controlled by pool, dont update automaticlly
        if (!isActive) return;
        // Buffs update only while time remains; once maxLifeTime reaches zero the effect only
        // waits for its particles.
        if (maxLifeTime > 0)
        {
            maxLifeTime -= Time.deltaTime;
            buffableObj.UpdateUnit();
        }
        else
        {
            bool noParticlesLeft = true;
            foreach (var emiter in emiters)
            {
                // Emission stops but live particles finish, so the object lingers until the last
                // one dies.
                emiter.enableEmission = false;
                if (emiter.particleCount != 0)
                    noParticlesLeft = false;
            }

            if (noParticlesLeft)
            {
                if (isUsedByObjectPool)
                {
                    NotifyDisabled();
                }
                else
                {
                    DestroyImmediate(gameObject);
                }
            }
        }
    }

    public override void ToggleOn()
    {
        base.ToggleOn();

        foreach (var emiter in emiters)
        {
            emiter.Play();
        }
        maxLifeTime = savedMaxLifeTime;

        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().enabled = true;

    }

    public override void ToggleOff()
    {
        base.ToggleOff();
        foreach (var emiter in emiters)
        {
            // Emission is turned back on, since Update turned it off during fade-out; otherwise
            // Play in the next ToggleOn would emit nothing.
            emiter.enableEmission = true;
            emiter.Stop();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (maxLifeTime > 0 && collideWithObjects && other.gameObject.GetComponent<StandingObject>() != null && other.gameObject.GetComponent<Enemy>() == null && other.gameObject.GetComponent<Player>() == null)
        {
            // Zeroing the lifetime sends the effect into its fade-out on the next Update.
            maxLifeTime = 0;

            if (GetComponent<Collider>() != null)
                GetComponent<Collider>().enabled = false;

        }
    }
}
