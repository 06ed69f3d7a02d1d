using UnityEngine;
using System;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class GameplayCam : MonoBehaviour {

    public enum CameraPreset {
        Mobile,
        Tablet,
        Desktop,
    }

    public GameObject EffectSnow;

    private CameraPreset currentPreset;
    private Vector3 targetOffset = Vector3.zero; 
    private Transform camHolderTransform;
    private Transform camDistanceTransform;
    private Transform target;
    
    private float followDamp = 12.0f;
    private float zoomDamp = 5.0f;
    private Vector3 presetPosition = Vector3.zero;
    private float nearPosition;
    private Vector3 zoomTo = Vector3.zero;
    private bool zoom = false;
    enum ZoomType {
        ZoomIn,
        ZoomOut,
    }
    ZoomType zoomType;

    public delegate void CameraEvent();
    public CameraEvent FinishedZoomOut;
    public CameraEvent FinishedZoomIn;
    public CameraEvent FinishedChestSequence;
    public CameraEvent FinishedCutscene;

    private bool isInCutscene = false;
    private bool cutsceneSkipPressedOnce = false;
    private Cutscene cutscene;
    
    public void StartUnit() {
        camHolderTransform = transform;
        camDistanceTransform = camHolderTransform.GetChild(0);
        // Only x and y of this are kept; ApplyCameraPreset overwrites z.
        presetPosition = camDistanceTransform.localPosition;
        // If the player cannot be found, the preset and the fog are skipped and target stays null,
        // so LateUpdate does nothing.
        try {
            target = Game.UnitManager.Player.transform;
            Game.ControllManager.camRotationOffset = new Vector2(1, -1).normalized;
            // instant move to given target before producing frame
            camHolderTransform.position = target.position;
            ApplyCameraPreset();
        } catch {
            Debug.LogWarning("Found no target for Cam!");
        }
        // Snow and a nearer fog start apply only to level 11. The fog change comes after
        // ApplyCameraPreset has set the fog start.
        if (Game.LevelId != Props.LEVEL_ACT4_ICYABYSS) {
            DestroyImmediate(EffectSnow);
        }
        else {
            EffectSnow.SetActive(true);
            RenderSettings.fogStartDistance -= 9f;
        }

        ApplyVignetteSetting();
    }

    /// <summary>
    /// Applies a camera distance preset and adapts the fog to it.
    /// </summary>
    public void ApplyCameraPreset() {
        if (Options.IsMobilePlatform) {
            if (Options.MobilePlatformDisplayPreset == Options.Display.Tablet) {
                currentPreset = CameraPreset.Tablet;
            } else if (Options.MobilePlatformDisplayPreset == Options.Display.Console) {
                // Console displays share the tablet distances.
                currentPreset = CameraPreset.Tablet;
            } else {
                currentPreset = CameraPreset.Mobile;
            }
        }
        else {
            currentPreset = CameraPreset.Desktop;
        }


        switch (currentPreset) {
            case CameraPreset.Mobile:
                // Negative z pulls the camera back. nearPosition is how close combat zoom may get;
                // for example, mobile zooms from -20 toward -13.
                presetPosition.z = -20f;
                nearPosition = -13f;
                break;
            case CameraPreset.Tablet:
                presetPosition.z = -24f;
                nearPosition = -18f;
                break;
            case CameraPreset.Desktop:
                presetPosition.z = -28;
                nearPosition = -20f;
                break;
            default:
                Debug.LogError("Unknown camera preset: " + currentPreset.ToString());
                break;
        }

        camDistanceTransform.localPosition = presetPosition;

        // set fog to camera distance
        float camDistanceToTarget = Vector3.Distance(camDistanceTransform.position, (target.position + targetOffset));
        // Example: at a distance of 20 the fog starts at 24. The end is only ever raised, to at
        // least 33.
        RenderSettings.fogStartDistance = camDistanceToTarget + 4f; // move a little closer
        // fog end must be greater than the start
        RenderSettings.fogEndDistance = Mathf.Max(camDistanceToTarget + 13f, RenderSettings.fogEndDistance);
    }

    /// <summary>
    /// Enables or disables the vignette according to the options.
    /// </summary>
    public void ApplyVignetteSetting() {
        Camera mainCam = camHolderTransform.GetComponentInChildren<Camera>();
        VignetteAndChromaticAberration setting = mainCam.GetComponent<VignetteAndChromaticAberration>();
        if (setting != null) {
            setting.enabled = Main.Options.VignetteEnabled;
        }
    }

	// Update is called once per frame
	void LateUpdate () {
        if (target != null) {
            // movement
            camHolderTransform.position = Vector3.Lerp(camHolderTransform.position, target.position, followDamp * CustomTime.DeltaTime);

            // camera-movement (depth)
            if (zoom) {
                camDistanceTransform.localPosition = Vector3.Lerp(camDistanceTransform.localPosition, zoomTo, zoomDamp * CustomTime.DeltaTime);
                // snap if close enough
                if (Mathf.Abs(camDistanceTransform.localPosition.z - zoomTo.z) < .01f) {
                    camDistanceTransform.localPosition = zoomTo;
                    zoom = false;
                    if (zoomType == ZoomType.ZoomIn) {
                        if (FinishedZoomIn != null)
                            FinishedZoomIn.Invoke();
                    } else if (zoomType == ZoomType.ZoomOut) {
                        if (FinishedZoomOut != null)
                            FinishedZoomOut.Invoke();
                    }
                }
            }
        }
	}

    public void ZoomOutFromCurrentToPreset() {
        // Starts from the current z, so there is no jump back before zooming out to the preset.
        ZoomOut(camDistanceTransform.localPosition.z);
    }

    public void ZoomNearer(float progress = 0.3f){
        // Moves the goal a fraction of the gap. Example: at -28 with near -20 and progress 0.3,
        // the goal is -25.6.
        ZoomIn((nearPosition - camDistanceTransform.localPosition.z) * progress + camDistanceTransform.localPosition.z);
    }

    /// <summary>
    /// Jumps to fromZ first, then eases back out to the preset distance.
    /// </summary>
    public void ZoomOut(float fromZ = -10){
        ZoomOut(fromZ, presetPosition.z);
    }
    public void ZoomOut(float fromZ, float toZ){
       zoomType = ZoomType.ZoomOut;
        Vector3 newCamDistancePos = camDistanceTransform.localPosition;
        newCamDistancePos.z = fromZ;
        camDistanceTransform.localPosition = newCamDistancePos;
        zoomTo = new Vector3(presetPosition.x, presetPosition.y, toZ);
        zoom = true;
    }

    public void ZoomIn(float toZ = -10) {
        zoomType = ZoomType.ZoomIn;
        // Keeps the current x and y; only depth changes.
        zoomTo = camDistanceTransform.localPosition;
        zoomTo.z = toZ;
        zoom = true;
    }

    public void SetTarget(Transform target, bool instant = false) {
        this.target = target;
        if (instant) {
            camHolderTransform.position = this.target.position;
        }
    }

    #region CutSceneHandling
    /// <summary>
    /// Skips the current cutscene.
    /// Has to be pressed twice to be registered.
    /// </summary>
    public void SkipCutscene() {
        // The first press only arms the skip; the second one stops the scene.
        if(IsInCutScene && cutscene != null && cutscene.isSkippable) {
            if (cutsceneSkipPressedOnce) {
                // Stops every coroutine on this camera, including a pending EnterCutscene or
                // boss-defeat timer.
                StopAllCoroutines();
                cutscene.Stop();
                Main.FadingSequence.FadeIn(.5f);
                ClearCutScene();
            } else {
                cutsceneSkipPressedOnce = true;
               
            }
        }
    }

    /// <summary>
    /// Starts the cutscene-camera.
    /// Used at the beginning of a level.
    /// </summary>
    public void CutsceneIntro() {
        if (Game.LevelId != Props.LEVEL_ACT4_BOSS) {   // Bomber fight (custom Intro)
            CutsceneGameControl();
        } else {
            isInCutscene = true;
            cutscene = FindObjectOfType<CutsceneActIV_Intro>();
            cutscene.Play();
        }
    }

    /// <summary>
    /// Zooms out the camera and fades in.
    /// </summary>
    public void CutsceneGameControl() {
        isInCutscene = true;
        zoomDamp = 2;
        ZoomOut(-5);
        // The intro ends when the fade-in finishes, not when the zoom does.
        Main.FadingSequence.OnFinished += CutsceneIntroEnd;
        Main.FadingSequence.FadeIn(1.6f);
    }

    /// <summary>
    /// Called, when CutSceneIntro ends.
    /// </summary>
    private void CutsceneIntroEnd() {
        Main.FadingSequence.OnFinished -= CutsceneIntroEnd;
        isInCutscene = false;
        Game.IngameGui.ShowInterface();
        if (FinishedCutscene != null) {
            FinishedCutscene.Invoke();
        }
    }


    /// <summary>
    /// Initiates playing a cutscene.
    /// </summary>
    /// <param name="scene">Scene to play.</param>
    public void PlayCutscene(Cutscene scene) {
        isInCutscene = true;
        cutscene = scene;
        // Unsubscribed in ExitCutscene, so each scene is hooked once per play.
        cutscene.OnFinish += ExitCutscene;
        StartCoroutine(EnterCutscene(1.0f));
    }

    /// <summary>
    /// Makes the jump to cutscene.
    /// </summary>
    private IEnumerator EnterCutscene(float delay) {
        Main.FadingSequence.FadeOut(1.0f);
        // Waits in real seconds so a slowed time scale does not stretch the fade.
        yield return StartCoroutine(CustomTime.WaitForRealSeconds(delay));

        cutscene.Play();
    }

    /// <summary>
    /// Called by cutscenes, when they are finished.
    /// </summary>
    private void ExitCutscene() {
        cutscene.OnFinish -= ExitCutscene;
        ClearCutScene();
        Main.FadingSequence.FadeIn(0.5f);
        if (FinishedCutscene != null) {
            FinishedCutscene.Invoke();
        }
    }

    private void ClearCutScene() {
        isInCutscene = false;
        if (cutscene != null) {
            cutscene.StopAllCoroutines();
            cutscene = null;
        }
        cutsceneSkipPressedOnce = false;
    }

    /// <summary>
    /// Play the cutscene when a bosses health is at 0.
    /// Slows the game down until the cutscene starts.
    /// 3 secs timeout before the scene is played.
    /// </summary>
    /// <param name="scene">Optional, the scene to play</param>
        public void PlayCutsceneBossDefeat(Cutscene scene = null) {  
        if (isInCutscene)
            return; // already another cutscene here
        Main.SoundManager.StopMusic(2f);
        isInCutscene = true;
        CustomTime.Instance.SetTimeScale(0.25f, 0.5f);
        if (scene != null) {
            if (scene.isSkippable) {
                // Boss-defeat scenes are forced to be unskippable.
                scene.isSkippable = false;
            }
            cutscene = scene;
            cutscene.OnFinish += ExitCutscene;
        }
        StartCoroutine(CutsceneBossDefeatEnd(3.0f));
    }

    /// <summary>
    /// Called with delay when the bosses health is at 0.
    /// </summary>
    /// <param name="timeout">Timeout to wait.</param>
    private IEnumerator CutsceneBossDefeatEnd(float timeout) {
        yield return StartCoroutine(CustomTime.WaitForRealSeconds(timeout));

        if (cutscene != null) {
            CustomTime.Instance.SetTimeScale(1.0f);
            StartCoroutine(EnterCutscene(1.0f));
        } else {
            // cutscene cutted short
            CustomTime.Instance.SetTimeScale(1.0f, 1.0f);
            // The flag stays set while a scene plays; ExitCutscene clears it.
            isInCutscene = false;
        }
    }

    /// <summary>
    /// Called, when the camera moves to the end of a boss fight.
    /// </summary>
    public void CutsceneBossStory() {
        isInCutscene = true;
        Main.FadingSequence.FadeOut(2.0f);
        Main.FadingSequence.OnFinished += CutsceneBossStoryEnd;
    }

    /// <summary>
    /// Called, when the fade out at the end of a boss fight is finished.
    /// </summary>
    private void CutsceneBossStoryEnd() {
        Main.FadingSequence.OnFinished -= CutsceneBossStoryEnd;
        if (FinishedCutscene != null) {
            FinishedCutscene.Invoke();
        }
        isInCutscene = false;
    }

    /// <summary>
    /// Is the cam currently in a cutscene?
    /// </summary>
    public bool IsInCutScene {
        get { return isInCutscene; }
    }

    /// <summary>
    /// Zooms in at the Chest.
    /// </summary>
    public void PlayChestSequence() {
        isInCutscene = true;
        PlayChest();
    }

    /// <summary>
    /// Called at the start of CutsceneChestSequence.
    /// </summary>
    private void PlayChest() {
        cutscene = FindObjectOfType<CutsceneChest>();
        cutscene.OnFinish += CutsceneChestEnd;
        cutscene.Play();
    }

    /// <summary>
    /// Called at the end of CutsceneChestSequence.
    /// </summary>
    private void CutsceneChestEnd() {
        if (FinishedChestSequence != null) {
            FinishedChestSequence.Invoke();
        }
        ClearCutScene();
    }

    /// <summary>
    /// Plays the death sequence for a level.
    /// </summary>
    public void CutsceneDeath() {
        isInCutscene = true;
        CustomTime.Instance.SetTimeScale(0.25f, 0.5f);
        zoomDamp = 2;
        ZoomIn(-10);
        // Replaces all other FinishedZoomIn listeners with this one and never unassigns it, so
        // later zoom-ins in this level run it again.
        FinishedZoomIn = CutSceneDeathEnd;
    }

    /// <summary>
    /// Called, when a levels death sequence ends.
    /// </summary>
    private void CutSceneDeathEnd() {
        // isInCutscene is left true here; whatever FinishedCutscene triggers must handle that.
        CustomTime.Instance.SetTimeScale(1f);

        if (FinishedCutscene != null) {
            FinishedCutscene.Invoke();
        }
    }
    #endregion

    public float ZoomDamp {
        get { return zoomDamp; }
        set { zoomDamp = value; }
    }

    public Camera Cam {
        // Searched on every access; cache it in hot code.
        get { return transform.GetComponentInChildren<Camera>(); }
    }
}
