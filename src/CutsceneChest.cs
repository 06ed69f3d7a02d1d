/*
 * Flies the chest camera from the gameplay camera's pose to its own placed pose, then on to a
 * second pose. Meanwhile OpenChest plays the chest animation, sound and sparkle, fades to white
 * and calls Stop.
 */
using UnityEngine;
using System.Collections;

public class CutsceneChest : Cutscene {

    public Animation chest;
    public Camera chestCam;
    public GameObject chestSparkle;
    public Light light;

    private bool camFly;
    private Transform camTrans;
    private Vector3 targetPos;
    private Vector3 targetPos2;

    private Quaternion targetRot;
    private Quaternion targetRot2;

    private float followDamp = 0.75f;
    private bool zoomIn;

    protected override void Awake() {
        base.Awake();
        chestCam.enabled = false;
        chestSparkle.gameObject.SetActive(false);
    }
    public override void Play() {
        // Sets isPlaying directly instead of calling base.Play.
        isPlaying = true;
        camTrans = chestCam.transform;
        // The camera's placed pose becomes the first target. The second is one unit along local
        // +Z, turned 180 degrees about Y, and StartCameraFly then overwrites the camera's pose.
        targetPos = camTrans.position;
        targetRot = camTrans.rotation;
        camTrans.localPosition = new Vector3(0, 0, 1);
        targetPos2 = camTrans.position;
        camTrans.localEulerAngles = new Vector3(0, 180, 0);
        targetRot2 = camTrans.rotation;

        StartCameraFly();
    }
    private void StartCameraFly() {
        camTrans.position = Game.GameplayCam.Cam.transform.position;
        camTrans.rotation = Game.GameplayCam.Cam.transform.rotation;
        chestCam.enabled = true;
        camFly = true;
        StartCoroutine(OpenChest());
    }
    private void LateUpdate() {
        if (camFly) {
            // The lerp factor is small per frame (0.75 × 0.016 ≈ 0.012 at 60 fps), so the camera
            // closes about 1.2% of the remaining gap each frame and slows as it nears the target.
            camTrans.position = Vector3.Lerp(camTrans.position, targetPos, followDamp * CustomTime.DeltaTime);
            camTrans.rotation = Quaternion.Lerp(camTrans.rotation, targetRot, followDamp * CustomTime.DeltaTime);
            // Once NearlyEqual3(targetPos, 1.0f) holds, the second pose takes over. Later passes
            // reassign that same pose.
            if (camTrans.position.NearlyEqual3(targetPos, 1.0f)) {
                targetPos = targetPos2;
                targetRot = targetRot2;
            }
        }
    }
    private IEnumerator OpenChest() {
        chest.Play();
        SoundManager.Instance.PlayClip(SoundEffectClip.SFX_CHESTOPEN, 0.8f);
        // Timeline after Play: sparkle at 0.5 s, fade-out starting at 3.5 s, Stop at 4.5 s.
        yield return new WaitForSeconds(0.5f);
        chestSparkle.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        Main.FadingSequence.FadeOut(1, Color.white);
        yield return new WaitForSeconds(1);
        Stop();
    }
}
