/*
 * A floating health bar for one Attackable that follows the target's model on screen and shrinks
 * with the target's remaining life. Init sizes the bar from the target's maximum life and
 * subscribes to damage events. Each hit refreshes the bar and restarts a four-second real-time
 * timer. LifebarManager polls Expired, calls UpdatePosition each frame and calls Remove before
 * destroying the item.
 */
using UnityEngine;

public class LifebarItem : MonoBehaviour
{
    [HideInInspector]
    public int id;

    public UISprite lifebarSprite;
    public UISprite lifebarBG;

    private Attackable target;
    private Transform targetTrans;
    private Transform trans;
    private float expirationTime;

    private float aspectRatio;

    private float length = 16;
    private float height = 3.5f;
    private float yOffset = 30;
    private float stayDuration = 4;

    public void Init(Attackable target)
    {
        UIRoot uiRoot = ((UIRoot) FindObjectOfType(typeof(UIRoot)));
        // Without a UIRoot the bar keeps no target, so Expired is true and the manager discards it
        // on its next LateUpdate.
        if (uiRoot == null)
        {
            return;
        }

        aspectRatio = (float) uiRoot.manualHeight / Screen.height;

        this.target = target;
        this.targetTrans = target.GetComponent<MonoHolder>().modelTransform;

        // use boss style lifebar
        length = 14;
        // A maximum life of 180 or less gives length 14. Above 180 gives 22 with a 35 offset.
        // Above 300 both checks pass, and the last one wins with 30 and 40.
        if (target.MaxLife > 180f)
        {
            length = 22;
            yOffset = 35;
        }
        if (target.MaxLife > 300f)
        {
            length = 30;
            yOffset = 40;
        }
        // Both sprites start half a length to the left, so the full-length bar is centered on the
        // item.
        lifebarSprite.transform.localPosition = new Vector3(length / -2, 0, 0);
        lifebarBG.transform.localPosition = new Vector3(length / -2, 0, 0.5f);
        lifebarBG.transform.localScale = new Vector3(length, height, 1);

        trans = lifebarSprite.transform;

		// Every hit refreshes the fill and the expiration time; Remove unsubscribes this handler.
		this.target.OnGotDamage += HandleHit;

        HandleHit();
    }

    void HandleHit()
    {
        expirationTime = CustomTime.RealtimeSinceStartup + stayDuration;
        UpdateLifebar();
    }

    void UpdateLifebar()
    {
        if (target != null)
        {
            // The fill width is the full length times the life fraction, e.g. 22 * 0.25 = 5.5 for
            // a target at a quarter of its life.
            trans.localScale = new Vector3(length * target.NormalizedLife, height, 1);
        }
    }

    public void UpdatePosition(Vector3 offset)
    {
        // Screen pixels are measured from the screen centre that the manager passes in, then
        // scaled by aspectRatio into UI units. yOffset then lifts the bar above the model.
        Vector3 p = Camera.main.WorldToScreenPoint(targetTrans.position);
        Vector3 destination;
        destination = new Vector3();
        destination.x = p.x * aspectRatio - offset.x * aspectRatio;
        destination.y = p.y * aspectRatio + aspectRatio - offset.y * aspectRatio;

        destination.y += yOffset;
        transform.localPosition = destination;
    }

    public bool Expired
    {
        get
        {
            // True when the target is gone, dead or out of life, or when no hit has arrived within
            // the last stayDuration seconds of real time.
            return target == null || target.IsDead || target.NormalizedLife <= 0 || CustomTime.RealtimeSinceStartup > expirationTime;
        }
    }

    public void Remove()
    {
        if (target != null)
        {
			target.OnGotDamage -= HandleHit;
        }
        lifebarSprite.panel.RemoveWidget(lifebarSprite);
        lifebarBG.panel.RemoveWidget(lifebarBG);
    }
}
