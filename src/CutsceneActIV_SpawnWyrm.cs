/*
 * Plays the wyrm summoning. It shows the summoning circle and, under a brief white fade, hides the
 * dark mage boss, lights the flame effect and spawns the dragon. Play saves the fog colour and
 * Stop restores it. The Actions coroutine and Wait(13) run side by side.
 */
using UnityEngine;
using System.Collections;

public class CutsceneActIV_SpawnWyrm : Cutscene {

    public Camera cutsceneCam;
    public GameObject summonCircle;
    public ParticleSystem summonFlameFX;

    private Animation ani;
    private Color fogColor;

    protected override void Awake() {
        base.Awake();
        // Everything starts hidden, with the flame emission off, so Actions can reveal it step by
        // step.
        cutsceneCam.gameObject.SetActive(false);
        summonCircle.gameObject.SetActive(false);
        summonFlameFX.enableEmission = false;
        summonFlameFX.gameObject.SetActive(false);
        ani = GetComponent<Animation>();
    }
    public override void Play() {
        base.Play();
        fogColor = RenderSettings.fogColor;
        cutsceneCam.gameObject.SetActive(true);
        ani.Play();

        float waitTime = 13;
        StartCoroutine(Actions());
        StartCoroutine(Wait(waitTime));
    }
    private IEnumerator Actions() {
        summonCircle.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.4f);

        // The 0.1 s white fade-out, followed by a matching 0.1 s wait, hides the swap of boss for
        // dragon before the 0.5 s fade-in.
        Main.FadingSequence.FadeOut(0.1f, Color.white);
        yield return new WaitForSeconds(0.1f);
        FindObjectOfType<BossDarkMageBehaviour>().gameObject.SetActive(false);
        summonFlameFX.gameObject.SetActive(true);
        summonFlameFX.enableEmission = true;
        FindObjectOfType<DarkMageQuest>().SpawnDragon();
        Main.FadingSequence.FadeIn(0.5f, Color.white);
        yield return new WaitForSeconds(4.0f);

        // About 6.5 s after Play, the flame and every legacy ParticleEmitter under the circle stop
        // emitting.
        summonFlameFX.enableEmission = false;
        var emitters = summonCircle.transform.GetComponentsInChildren<ParticleEmitter>();
        foreach (var emitter in emitters) {
            emitter.emit = false;
        }
    }
    public override void Stop() {
        cutsceneCam.gameObject.SetActive(false);
        base.Stop();
        RenderSettings.fogColor = fogColor;
    }
}
