// Stand-in for the UI toolkit's (NGUI 2.x) TweenAlpha: tweens the alpha of the widget on its
// object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float alpha
	{
		get { UIWidget w = Widget; return w != null ? w.alpha : 0f; }
		set { UIWidget w = Widget; if (w != null) w.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}
}
