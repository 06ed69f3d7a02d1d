using UnityEngine;

/// <summary>
/// A short text on the in-game overlay over a point of the world, such as the gold just collected.
/// IngameGui makes one from a prefab holding a UILabel and hangs it under the overlay; it rises,
/// fades out and then removes itself.
/// </summary>
public class TextPopup : MonoBehaviour
{
	private const float duration = 1f;
	private const float rise = 40f;

	/// <summary>
	/// aspectRatio is overlay units per screen pixel.
	/// </summary>
	public void showText(string text, Vector3 position, Camera cam, float aspectRatio)
	{
		UILabel label = GetComponentInChildren<UILabel>();
		label.text = text;

		// Overlay positions count from the centre of the screen.
		Vector3 p = cam.WorldToScreenPoint(position);
		Vector3 start = new Vector3((p.x - Screen.width / 2f) * aspectRatio, (p.y - Screen.height / 2f) * aspectRatio, 0f);
		// Hung under the overlay it kept its world size; back to its own.
		transform.localScale = Vector3.one;
		transform.localPosition = start;

		TweenPosition.Begin(gameObject, duration, start + Vector3.up * rise);
		TweenAlpha.Begin(label.gameObject, duration, 0f);
		Destroy(gameObject, duration);
	}
}
