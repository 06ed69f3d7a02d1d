// Stand-in for the UI toolkit's (NGUI 2.x) TweenColor: tweens the colour of the widget on its
// object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color color
	{
		get { UIWidget w = Widget; return w != null ? w.color : Color.black; }
		set { UIWidget w = Widget; if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return comp;
	}
}
