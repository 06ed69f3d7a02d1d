/*
 * Plays the emiter particle system on request and stops it, clearing particles already emitted.
 */
using UnityEngine;

public class MageAnimationHandler : AnimationHandler {

    public ParticleSystem emiter;

    public void StartParticleSystem() {
        emiter.Play();
    }
    public void StopParticleSystem() {
        emiter.Stop();
        // Clear removes live particles so the effect vanishes at once instead of fading out.
        emiter.Clear();
    }
}
