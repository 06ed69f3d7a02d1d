// Stand-in for the UI toolkit's UIDraggablePanel (NGUI 2.x, with the game's own additions
// ScrollTo, ScrollPosition, restrictTopOffset and restrictBottomOffset). Nothing is dragged here:
// the panel scrolls by moving its transform's localPosition (its clip range moving the other way),
// through ScrollTo (a SpringPanel), Scroll and ResetPosition.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>Axes the panel moves along (0 locks an axis).</summary>
	public Vector3 scale = Vector3.one;
	public float momentumAmount = 35f;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	/// <summary>Kept for the game's scroll limits; nothing applies them here.</summary>
	public Vector3 restrictTopOffset = Vector3.zero;
	public Vector3 restrictBottomOffset = Vector3.zero;

	// Units the panel moves for a Scroll delta of 1.
	private const float ScrollStep = 40f;

	private UIPanel mPanel;
	private Vector3 mMomentum = Vector3.zero;
	private bool mStartKept = false;
	private Vector3 mStartPosition;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	/// <summary>
	/// The box, in panel space, around the widgets under the panel (each widget spans its
	/// relativeSize times its scale, placed by its pivot).
	/// </summary>
	public Bounds bounds
	{
		get
		{
			Transform pt = transform;
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Transform wt = w.transform;
				Vector2 lo = w.pivotOffset;
				Vector2 size = w.relativeSize;
				Vector3 a = pt.InverseTransformPoint(wt.TransformPoint(new Vector3(lo.x * size.x, lo.y * size.y, 0f)));
				Vector3 c = pt.InverseTransformPoint(wt.TransformPoint(new Vector3((lo.x + 1f) * size.x, (lo.y + 1f) * size.y, 0f)));
				if (!any) { b = new Bounds(a, Vector3.zero); any = true; }
				else b.Encapsulate(a);
				b.Encapsulate(c);
			}
			return b;
		}
	}

	/// <summary>Where the panel has scrolled to: its localPosition.</summary>
	public Vector3 ScrollPosition { get { return transform.localPosition; } }

	protected void Start() { KeepStart(); }

	/// <summary>Springs the panel to localPosition pos; strength as SpringPanel (higher is faster).</summary>
	public void ScrollTo(Vector3 pos, float strength)
	{
		KeepStart();
		mMomentum = Vector3.zero;
		SpringPanel.Begin(gameObject, pos, strength);
	}

	/// <summary>Moves the panel along its vertical axis at once: a positive delta scrolls up,
	/// towards the content's top.</summary>
	public void Scroll(float delta)
	{
		KeepStart();
		StopSpring();
		mMomentum = Vector3.zero;
		NGUITools.MovePanel(gameObject, transform.localPosition - new Vector3(0f, delta * ScrollStep * scale.y, 0f));
	}

	/// <summary>Puts the panel back where it was when it was set up.</summary>
	public void ResetPosition()
	{
		KeepStart();
		StopSpring();
		mMomentum = Vector3.zero;
		NGUITools.MovePanel(gameObject, mStartPosition);
	}

	private void KeepStart()
	{
		if (mStartKept) return;
		mStartKept = true;
		mStartPosition = transform.localPosition;
	}

	private void StopSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
}
