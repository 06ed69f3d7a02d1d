/*
 * Zooms the gameplay camera in whenever the player's attack event fires, and zooms it back out to
 * its preset once 2.5 seconds pass with no further attack; the event handler starts the zoom and
 * LateUpdate ends it.
 */
using UnityEngine;

public class CameraActionEffects : MonoBehaviour {

    private PlayerAttackingObject attackingObject;
    private float actionCooldown = 0.0f;
    public bool HasAction { get { return actionCooldown > 0.0f; } }
    /// <summary>
    /// Last HasAction value acted on, so the zoom-out runs once per transition; it is left
    /// unchanged during cutscenes, which defers the zoom-out until the cutscene ends.
    /// </summary>
    private bool cameraOnAction = false;

	// Use this for initialization
	void Start () {
        attackingObject = GetComponent<PlayerAttackingObject>();
        attackingObject.MadeSomeAttack += SomeActionHappened;
    }

    void LateUpdate() {
        UpdateActionCamera();
    }

    private void SomeActionHappened() {
        // reset cooldown, but do not start if it is directly in the cutscene
        if(!Game.GameplayCam.IsInCutScene) {
            actionCooldown = 2.5f;
            cameraOnAction = true;
            Game.GameplayCam.ZoomDamp = 0.5f;
            Game.GameplayCam.ZoomNearer();
        }
    }

    private void UpdateActionCamera() {
        actionCooldown -= Time.deltaTime;
        
        if (actionCooldown < 0.0f)
            actionCooldown = 0.0f;

        if(!Game.GameplayCam.IsInCutScene &&  HasAction != cameraOnAction) {
            if (!HasAction) {
                Game.GameplayCam.ZoomDamp = 0.25f;
                Game.GameplayCam.ZoomOutFromCurrentToPreset();
            }

            cameraOnAction = HasAction;
        }
    }
}
