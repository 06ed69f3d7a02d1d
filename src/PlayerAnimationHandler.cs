/*
 * Turns a weapon trail on and off and forwards left and right footsteps to the moving object.
 * Trail calls are ignored while blockHandler is set.
 */
using UnityEngine;

public class PlayerAnimationHandler : AnimationHandler {

    private WeaponTrail trail;

    private void Start() {
        // Requires a WeaponTrail among the children, since the trail handlers use it without a
        // null check.
        trail = transform.GetComponentInChildren<WeaponTrail>();
    }
    public void startTrailHandler(string combo = "") {
        // A non-empty combo name that matches the attacking object's current combo state skips
        // activation; the default empty string always passes this check.
        if (combo != string.Empty && combo == ((PlayerAttackingObject)monoholder.attackingObject).CurComboState.Name) {
            return;
        }
        if (blockHandler) {
            return;
        }
        trail.SetTime(0.05f, 0.6f, 1.2f);
        trail.activated = true;
    }
    public void endTrailHandler() {
        if (blockHandler) {
            return;
        }
        trail.desiredTime = 0.3f;
        trail.activated = false;
    }
    public void HandleStepLeft() {
        monoholder.movingObject.HandleFootstep();
    }
    public void HandleStepRight() {
        monoholder.movingObject.HandleFootstep();
    }
}
