/*
 * Shows the boss greeting through the intro camera and starts the game music. The wait is based on
 * the length of the "hello" clip.
 */
using UnityEngine;

public class CutsceneActI_Intro : Cutscene {

    public GameObject introCam;

    protected override void Awake() {
        base.Awake();
        introCam.gameObject.SetActive(false);
    }
    public override void Play() {
        base.Play();
        var bossAni = FindObjectOfType<BossBehaviour>().GetComponent<AnimatedObject>();
        // The clip length is read before playback so the wait can match it; for a 4 s clip, Wait
        // receives 3.
        float waitTime = bossAni.GetLength("hello");
        introCam.SetActive(true);
        bossAni.Play("hello");
        Game.Instance.PlayMusic();

        StartCoroutine(Wait(waitTime - 1)); // we start a little sooner
    }
    public override void Stop() {
        introCam.SetActive(false);
        base.Stop();
    }
}
