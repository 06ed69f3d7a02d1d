/*
 * Tints one part of a set: full color when collected, dark and faded when not.
 */
using UnityEngine;

public class SetPart : MonoBehaviour {

	public UISprite frame;
	public UISprite icon;

	public Color disabledColor;

	public void UpdatePart(bool collected, int upgrade = 0) {

		if (collected) {
			icon.color = new Color(1, 1, 1);
			icon.alpha = 1.0f;
			// The frame sprite name carries the upgrade level; for example, level 2 gives
			// iconholder2. Uncollected parts keep their last frame sprite.
			frame.spriteName = "iconholder" + upgrade;
			frame.color = new Color(1, 1, 1);
		}
		else {
			icon.color = new Color(0.2f, 0.2f, 0.2f);
			icon.alpha = 0.3f;
			frame.color = new Color(0.6f, 0.6f, 0.6f);
		}
	}

}
