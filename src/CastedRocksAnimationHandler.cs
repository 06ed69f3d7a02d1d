/*
 * Calls the OnHitGround subscribers from HandleHitGround, unless blockHandler is set or nobody is
 * subscribed.
 */
using UnityEngine;

public class CastedRocksAnimationHandler : MonoBehaviour {

    public CastedRocksEvent OnHitGround;
    public bool blockHandler;

    public void HandleHitGround() {
        if (!blockHandler && OnHitGround != null) {
            OnHitGround();
        }
    }

    public delegate void CastedRocksEvent();

}
