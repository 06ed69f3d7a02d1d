// Stand-in for the UI toolkit's (NGUI 2.x) UIWidget: the base of sprites and labels. It keeps
// colour, alpha, depth and pivot; nothing is drawn. A widget's size is its transform's localScale
// times relativeSize, as in the toolkit, and it registers with the UIPanel found in its parents.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	private Color mColor = Color.white;
	private Pivot mPivot = Pivot.Center;
	private int mDepth = 0;
	private UIPanel mPanel;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// <summary>The panel this widget belongs to: the first UIPanel in its parents.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) CreatePanel();
			return mPanel;
		}
	}

	/// <summary>Size in units of the transform's scale; 1x1 for a sprite.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Offset of the widget's lower-left corner from its pivot, in relative size.</summary>
	internal Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = -0.5f;
			else if (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) v.y = -1f;
			return v;
		}
	}

	public void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }

	public void Update() { }

	protected void Start() { CreatePanel(); }

	protected void OnDestroy()
	{
		if (mPanel != null) mPanel.RemoveWidget(this);
		mPanel = null;
	}

	private void CreatePanel()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (mPanel != null) mPanel.AddWidget(this);
	}
}
