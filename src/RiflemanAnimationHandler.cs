using UnityEngine;

public class RiflemanAnimationHandler : AnimationHandler {

    private ParticleSystem system;
    private Light myLight;

    private const float lightDuration = 0.2f;
    private float effectStartTime;
    private bool shotEffectStarted;

    private void Start() {
        system = GetComponentInChildren<ParticleSystem>();
        myLight = GetComponentInChildren<Light>(); 
    }
    /// <summary>
    /// Each shot restarts the muzzle flash. The light goes off after 0.2 seconds, counted in
    /// Update.
    /// </summary>
    public void ShotEffect() {
        system.Play();
        system.enableEmission = true;
        myLight.enabled = true;
        shotEffectStarted = true;
    }

    private void Update() {
        if (shotEffectStarted) {
            // Despite its name, this field counts seconds since the shot and returns to zero when
            // the flash ends.
            effectStartTime += Time.deltaTime;

            if (effectStartTime > lightDuration) {
                effectStartTime = 0;
                myLight.enabled = false;
                shotEffectStarted = false;
                system.enableEmission = false;
            }
        }
    }
}
