/*
 * On ShotEffect, plays the child particle system and turns on the child light. Update turns both
 * off again once more than 0.2 s have passed.
 */
using UnityEngine;

public class RiflemanAnimationHandler : AnimationHandler {

    private ParticleSystem system;
    private Light myLight;

    private const float lightDuration = 0.2f;
    private float timeSinceShot;
    private bool shotEffectStarted;

    private void Start() {
        system = GetComponentInChildren<ParticleSystem>();
        myLight = GetComponentInChildren<Light>(); 
    }
    public void ShotEffect() {
        system.Play();
        system.enableEmission = true;
        myLight.enabled = true;
        shotEffectStarted = true;
    }

    private void Update() {
        if (shotEffectStarted) {
            timeSinceShot += Time.deltaTime;

            // The timer is not reset by a second ShotEffect call during the window, so the light
            // goes off 0.2 s after the first shot.
            if (timeSinceShot > lightDuration) {
                timeSinceShot = 0;
                myLight.enabled = false;
                shotEffectStarted = false;
                system.enableEmission = false;
            }
        }
    }
}
