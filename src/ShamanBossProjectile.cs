/*
 * A homing projectile that flies at constant speed toward the player's head, then fades out. While
 * its collider is enabled, it turns toward the player by up to followingDamp radians per second.
 * At maxLifeTime or on a hit, the collider turns off and the fade starts. After maxLifeTime plus
 * maxFadeTime, it deactivates itself. Each frame, opacity scales the start alpha cached for each
 * particle system. One sound is created per instance, faded in on each init and faded out when the
 * fade begins.
 */
using UnityEngine;

public class ShamanBossProjectile : Projectile
{
    public float followingDamp = 1.5f;

    public float maxLifeTime = 4;
    public SoundEffectClip soundFX;
    private float curLifeTime = 0;
    private float opacity = 1;

    public float fadeDur = 1;

    public GameObject impactFX;
    private float totalDistance;

    private ParticleSystem[] particleSystems;
    private float[] particleAlphas;

    private bool fadeOut;
    private float maxFadeTime;

    private SoundFader sound;

    private void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        particleAlphas = new float[particleSystems.Length];

        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleAlphas[i] = particleSystems[i].startColor.a;
            maxFadeTime = Mathf.Max(particleSystems[i].duration, maxFadeTime);
        }
        // maxFadeTime is the longest particle duration plus fadeDur. For example, durations 2 and
        // 3 with fadeDur 1 give 4 seconds after maxLifeTime.
        maxFadeTime += fadeDur;        
    }

    protected override void init()
    { 
        curLifeTime = 0;
        opacity = 1;
        fadeOut = false;
        GetComponent<Collider>().enabled = true;

        if (soundFX != SoundEffectClip.NONE)
        {
            // The sound is kept across pooled reuses, so it is only created on the first init and
            // is just faded back in later.
            if (sound == null)
            {
                sound = SoundManager.Instance.CreateSound(soundFX, transform);
                sound.Source.minDistance = 1;
                sound.Source.maxDistance = 10;
                sound.Source.spatialBlend = 0.5f;
                sound.Play(true);
            }
            sound.FadeTo(1, 0.5f);
        }
        UpdateDirection(1); //always look at player on first init!
    }

    protected override void HandleHitUnit()
    {
        if (impactFX != null)
        {
            Game.AssetLibrary.GetPrefabFromPool(impactFX, transform.position, null);
        }
        GetComponent<Collider>().enabled = false;
        curLifeTime = maxLifeTime; //Force fade out
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.startSpeed = 3;
        }
        FadeOutFX();
        DeactivateFX(); //remove renderer but keep sound
    }

    public void Deactivate()
    {
        GetComponent<Collider>().enabled = false;
        FadeOutFX();

        curLifeTime = maxLifeTime; //Force fade out        
    }

    protected override void updatePosition()
    {
        if (!IsActivated) return;

        if (curLifeTime >= maxLifeTime && !fadeOut) 
        {
            Deactivate();
        }
        if (curLifeTime > maxLifeTime + maxFadeTime)
        {
            IsActivated = false;
            return;
        }
        curLifeTime += Time.deltaTime;

        // The enabled collider marks the homing phase; after a hit or timeout, the projectile
        // flies straight on.
        if (GetComponent<Collider>().enabled)
        {
            UpdateDirection(followingDamp * Time.deltaTime);
        }        

        transform.position += direction * speed * Time.deltaTime;
        transform.rotation = Quaternion.LookRotation(direction);

        if (fadeOut)
        {
            // opacity falls by 1/fadeDur per second, so with fadeDur 1 it reaches 0 after one
            // second.
            opacity = Mathf.Max(opacity - Time.deltaTime/fadeDur, 0);
        }
        AssignOpacity();
    }

    private void UpdateDirection(float maxRadiansDelta)
    {
        Vector3 target = Game.UnitManager.Player.transform.position;
        target.y += 1; //to head level

        Vector3 newDir = (target - transform.position).normalized;
        // A maxMagnitudeDelta of 0 keeps the vector's length, so the speed stays at whatever
        // length initTarget gave direction.
        direction = Vector3.RotateTowards(direction, newDir, maxRadiansDelta, 0);

        Debug.DrawRay(transform.position, direction, Color.red);
    }

    private void AssignOpacity()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            Color c = particleSystems[i].startColor;
            c.a = particleAlphas[i]*opacity;
            particleSystems[i].startColor = c;
        }
    }

    void ActivateFX()
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in renderers)
        {
            meshRenderer.enabled = true;
        }
    }

    void FadeOutFX()
    {
        // Both fadeOut and the sound fade only start when a sound was created.
        if (sound != null)
        {
            fadeOut = true;
            sound.FadeTo(0, fadeDur);
        }
    }

    void DeactivateFX()
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Stop();
        }

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in renderers)
        {
            meshRenderer.enabled = false;
        }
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
