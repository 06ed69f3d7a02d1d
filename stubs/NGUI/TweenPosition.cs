// Stand-in for the UI toolkit's (NGUI 2.x) TweenPosition: tweens its object's localPosition.
using UnityEngine;

/// <summary>
/// Blends localPosition between from and to by the eased factor; Begin starts from the current
/// position.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	private Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		return comp;
	}
}
