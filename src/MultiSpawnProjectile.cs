/*
 * After the projectile has gone minDistance, spawns objectsToSpawn copies of spawnedObject fanned
 * around its flight direction, then pushes each copy forward at speed every frame. The projectile
 * itself is never moved here. After maxLifeTime it deactivates. Calling setupObjects before
 * initTarget overrides the count and lifetime and enables copying objectValue into each copy's
 * source buff; the lifetime timeout clears that setup.
 */
using System;
using UnityEngine;

public class MultiSpawnProjectile : Projectile
{
    public GameObject spawnedObject;

    public float maxLifeTime = 4;
    private float curLifeTime = 0;

    private float minDistance = 0.2f;
    private float curDistance = 0;
    private float totalRange = 0;

    public int spawnObjectsNum = 5;
    public float offsetDeg = 15;

    private int objectsToSpawn = 0;

    private BuffType objectBuff;
    private float objectValue = 0.0f;

    /// <summary>
    /// Set only by setupObjects; it decides whether init keeps the custom count and whether spawned
    /// buffs are written.
    /// </summary>
    bool setup = false;

    Transform[] spawnedTrans;

    public void setupObjects(int objectsToSpawn, float lifetime)
    {
        this.objectsToSpawn = objectsToSpawn;
        spawnedTrans = new Transform[objectsToSpawn];
        maxLifeTime = lifetime;
        setup = true;
    }

    protected override void init()
    {
        Debug.Log("inited");
        curLifeTime = 0;
        // Starting at minDistance makes the spawn condition true on the very first update, which
        // initTarget runs at once.
        curDistance = minDistance;

        if (!setup)
        {
            objectsToSpawn = spawnObjectsNum;
        }
        // With setup, the size comes from setupObjects; without it, the size comes from
        // spawnObjectsNum.
        spawnedTrans = new Transform[objectsToSpawn];
        objectsSpawned = false;
    }

    protected override void HandleHitUnit()
    {
        // This replaces the base behaviour, so a hit does not deactivate the projectile. The
        // spawned objects keep moving until the lifetime runs out.
        GetComponent<Collider>().enabled = false;
        FadeOutFX();
    }

    private bool objectsSpawned = false;

    protected override void updatePosition()
    {
        if (!IsActivated)
        {
        }
        else
        {
            if (curLifeTime > maxLifeTime)
            {
                // Restores the inspector count and drops setup, so the next pooled use falls back
                // to spawnObjectsNum unless setupObjects runs again.
                objectsToSpawn = spawnObjectsNum;
                setup = false;
                IsActivated = false;
                return;
            }
            curLifeTime += Time.deltaTime;
            curDistance += speed * Time.deltaTime;

            if (objectsSpawned)
            {
                for (int i = 0; i < objectsToSpawn; i++)
                {
                    if (spawnedTrans[i] != null)
                    {
                        spawnedTrans[i].Translate(Vector3.forward * speed * Time.deltaTime);
                    }
                }
            }

            if (!objectsSpawned && curDistance >= minDistance)
            {
                for (int i = 0; i < objectsToSpawn; i++)
                {
                    Quaternion target = Quaternion.LookRotation(direction);
                    // Spreads the copies evenly around the flight yaw. For example, 5 copies at 15
                    // degrees get offsets i*15 - 30, which gives -30, -15, 0, 15 and 30.
                    target.eulerAngles = target.eulerAngles + new Vector3(0, i * offsetDeg - (objectsToSpawn - 1) * 0.5f * offsetDeg, 0);

                    GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(spawnedObject, trans.position, target);

                    if (spawned.GetComponent<GroundEffect>() != null)
                    {
                        // Copies that carry a GroundEffect get the same lifetime as this
                        // projectile.
                        spawned.GetComponent<GroundEffect>().maxLifeTime = maxLifeTime;
                    }

                    if (setup)
                    {
                        // With setup on, every spawned object needs a BuffableObject, or this line
                        // throws.
                        SourceBuff sb = spawned.GetComponent<BuffableObject>().GetSourceBuff(objectBuff);
                        if (sb != null)
                        {
                            sb.value = objectValue;
                        }
                    }
                    spawnedTrans[i] = spawned.transform;

                    // Each copy starts curDistance ahead along its own heading, matching the
                    // distance travelled so far.
                    spawnedTrans[i].Translate(Vector3.forward * curDistance);
                }
                objectsSpawned = true;
            }
        }
    }

    void ActivateFX()
    {
    }

    void FadeOutFX()
    {
    }

    void DeactivateFX()
    {
    }

    protected override void Activate(bool nowActive)
    {
        GetComponent<Collider>().enabled = nowActive;
        if (nowActive)
        {
            ActivateFX();
        }
        else
        {
            DeactivateFX();
        }
    }
}
