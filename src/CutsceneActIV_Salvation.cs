/*
 * Plays the salvation sequence. It switches the ambient light, enables the cutscene camera and
 * plays this object's Animation. It then triggers Salvation on every dwarf and plays music, and
 * after 30 seconds stops their effects. Five seconds later it completes the quest.
 */
using UnityEngine;
using System.Collections;

public class CutsceneActIV_Salvation : Cutscene {

    public Camera cutsceneCam;
    public DarkMageDwarf[] dwarfs;
    public Color ambientLightColor;

    private Animation ani;

    protected override void Awake() {
        base.Awake();
        cutsceneCam.gameObject.SetActive(false);
        // Requires an Animation component on this same object, because Play uses ani without a
        // null check.
        ani = GetComponent<Animation>();
    }
    public override void Play() {
        base.Play();
        RenderSettings.ambientLight = ambientLightColor;
        cutsceneCam.gameObject.SetActive(true);
        ani.Play();
        StartCoroutine(Actions());
    }
    private IEnumerator Actions() {
        foreach (DarkMageDwarf dwarf in dwarfs) {
            dwarf.Salvation();
        }
        Main.SoundManager.PlayMusic(SoundEffectClip.MUSIC_CUTSCENE_ACTIV, false, 0, true);
        yield return new WaitForSeconds(30);

        foreach (DarkMageDwarf dwarf in dwarfs) {
            dwarf.StopFx();
        }
        yield return new WaitForSeconds(5);
        Game.LevelManager.QuestComplete();
    }
    public override void Stop() {
        // Stopping the coroutines here means QuestComplete is not reached if the cutscene stops
        // before the 35 seconds are up.
        StopAllCoroutines();
        cutsceneCam.gameObject.SetActive(false);
        base.Stop();
    }
}
