using UnityEngine;

/// <summary>
/// Attaching this script to a panel will make it center on the nearest child when the panel finishes scrolling.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Advanced Center On Child")]
public class UIAdvancedCenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;

    private UIDraggablePanel mDrag;
    private GameObject mCenteredObject;

    /// <summary>
    /// Number of children skipped at both ends of the child list. With 10 children and an offset of
    /// 2, children 2 to 7 are considered.
    /// </summary>
    public int childOffset;

    /// <summary>
    /// Game object that's currently centered on the panel.
    /// </summary>

    public GameObject centeredObject { get { return mCenteredObject; } }

    /// <summary>
    /// Recenter the draggable list on the center-most child.
    /// </summary>

    void OnEnable() { Recenter(); }

    /// <summary>
    /// Drag finished, so recenter on the center-most child.
    /// </summary>

    void OnDragFinished() { if (enabled) Recenter(); }

    /// <summary>
    /// Recenter the panel on the current center-most child.
    /// </summary>

    public void Recenter()
    {
        // The panel lookup is cached. If it fails, the component disables itself, so later
        // OnDragFinished calls do nothing.
        if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

            if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }

            // If there is a scrollbar attached, make it notify us when its drag event finishes
            mDrag.onDragFinished = OnDragFinished;

            // These assignments replace any handler already set on the scrollbars.
            if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
            if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
        }

        if (mDrag.panel == null) return;

        // Calculate the panel's center in world coordinates
        Vector4 clip = mDrag.panel.clipRange;
        Transform panelTrans = mDrag.panel.cachedTransform;
        Vector3 pickingPoint = panelTrans.localPosition;

        // The clip x and y are the clip centre in panel space. Added to the panel position and
        // converted, they give the centre in world space.
        pickingPoint.x += clip.x;
        pickingPoint.y += clip.y;

        pickingPoint = panelTrans.parent.TransformPoint(pickingPoint);
        Vector3 panelCenter = pickingPoint;

        // Offset this value by the momentum
        pickingPoint -= mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        // Momentum shifts the pick toward the drag direction once, then is zeroed.
        mDrag.currentMomentum = Vector3.zero;

        // Find the child closest to the picking point (panel's center)
        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;

        for (int i = childOffset, childCount = trans.childCount - childOffset; i < childCount; ++i)
        {
            Transform t = trans.GetChild(i);
            // Squared distance keeps the same ordering without a square root. On a tie the earlier
            // child wins.
            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }

        // closest is null when no child lies in range, for example when childCount <= 2 *
        // childOffset.
        if (closest != null)
        {
            mCenteredObject = closest.gameObject;
            // The offset is measured in panel space, so subtracting it from localPosition brings
            // the child to the centre.
            Vector3 co = panelTrans.InverseTransformPoint(closest.position);
            Vector3 cp = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 offset = co - cp;

            // Don't move along locked axes
            if (mDrag.scale.x == 0f) offset.x = 0f;
            if (mDrag.scale.y == 0f) offset.y = 0f;
            if (mDrag.scale.z == 0f) offset.z = 0f;

            SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, 8f).onFinished = onFinished;
        }
        else mCenteredObject = null;
    }
}
