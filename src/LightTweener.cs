/*
 * Blends a Light's colour and intensity from their current values toward a target over a set
 * duration. SetLight stores the start, the target and the duration and arms the tween, and Update
 * advances it. The defaults captured in Awake serve SetDefault and the colour-only TweenLight
 * overload.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightTweener : MonoBehaviour {

    private Light lightSource;

    private Color defaultColor;
    private float defaultIntensity;
    private bool tween;

    private Color targetColor;
    private float targetIntensity;
    private float targetDur;

    private Color currentColor;
    private float currentIntensity;
    private float timer;

    private void Awake() {
        lightSource = GetComponent<Light>();
        if (lightSource != null) {
            defaultColor = lightSource.color;
            defaultIntensity = lightSource.intensity;
        } else {
            // RequireComponent normally guarantees a Light; without one, disabling stops Update
            // from touching a null light.
            enabled = false;
        }
    }
    private void Start() {

    }
    public Color DefaultColor {
        get {
            return defaultColor;
        }
    }
    public float DefaultIntensity {
        get {
            return defaultIntensity;
        }
    }
    private void Update() {
        if (tween) {
            timer += Time.deltaTime;
            // With a 2 s duration, at timer 1 the light is halfway. Color.Lerp and Mathf.Lerp
            // clamp to 1, so frames past the end hold the target.
            float timePct = targetDur > 0 ? (timer / targetDur) : 1;

            lightSource.color = Color.Lerp(currentColor, targetColor, timePct);
            lightSource.intensity = Mathf.Lerp(currentIntensity, targetIntensity, timePct);

            if (timePct > 1) {
                tween = false;
            }
        }
    }
    public void TweenLight(Color newColor, float tweenDur = 0) {
        TweenLight(newColor, defaultIntensity, tweenDur);
    }
    public void TweenLight(Color newColor, float newIntensity, float tweenDur) {
        SetLight(newColor, newIntensity, tweenDur);
    }
    public void SetDefault(float tweenDur = 0) {
        SetLight(defaultColor, defaultIntensity, tweenDur);
    }
    public void SetLight(Color col, float intensity, float tweenDur) {
        // The start values are read from the light itself, so a new tween begins wherever an
        // unfinished one left off.
        currentColor = lightSource.color;
        currentIntensity = lightSource.intensity;

        targetColor = col;
        targetIntensity = intensity;
        targetDur = tweenDur;
        timer = 0;
        tween = true;
    }
}
