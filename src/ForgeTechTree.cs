/*
 * Draws the arrows that join a column of one or two tech nodes to the next column. Each call shows
 * the arrow set that fits the two node counts, and optionally marks the path in use as active.
 */
using UnityEngine;

public class ForgeTechTree : MonoBehaviour {
	private const string ACT = "Act";
	public UISprite joinBottom;
	public UISprite joinTop;
	public UISprite linearBottom;
	public UISprite linearMiddle;
	public UISprite linearTop;
	public UISprite splitBottom;
	public UISprite splitTop;

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Counts of 1 or 2 are handled: 2→1 uses join arrows, 1→2 uses split arrows, 1→1 the middle
	/// linear arrow and 2→2 the top and bottom linear arrows. Any other pair hides every arrow. A
	/// leftIndex of -1 leaves all arrows inactive.
	/// </summary>
	public void InitTree(int leftNum, int rightNum, int leftIndex = -1, int rightIndex = -1) {
		// Sprite names and join/split depths are set again on every call, so the "Act" suffix from
		// a previous call never piles up.
		joinTop.gameObject.SetActive(leftNum == 2 && rightNum == 1);
		joinTop.spriteName = "techtreeArrowSplitJoin";
		joinBottom.gameObject.SetActive(leftNum == 2 && rightNum == 1);
		joinBottom.spriteName = "techtreeArrowSplitJoin2";
		linearTop.gameObject.SetActive(leftNum == 2 && rightNum == 2);
		linearMiddle.gameObject.SetActive(leftNum == 1 && rightNum == 1);
		linearBottom.gameObject.SetActive(leftNum == 2 && rightNum == 2);
		linearBottom.spriteName = linearMiddle.spriteName = linearTop.spriteName = "techtreeArrowLinear";
		splitTop.gameObject.SetActive(leftNum == 1 && rightNum == 2);
		splitTop.spriteName = "techtreeArrowSplitJoin";
		splitBottom.gameObject.SetActive(leftNum == 1 && rightNum == 2);
		splitBottom.spriteName = "techtreeArrowSplitJoin2";
		joinTop.depth = joinBottom.depth = splitTop.depth = splitBottom.depth = 2;
		if (leftIndex == -1)
			return;
		if (rightNum == 1) {
			if (leftNum == 1)
				linearMiddle.spriteName += ACT;
			if (leftIndex == 0) {
				joinTop.spriteName += ACT;
				// The active arrow is raised one depth above its partner at 2, so it draws on top
				// where the two overlap.
				joinTop.depth++;
			} else if (leftIndex == 1) {
				joinBottom.spriteName += ACT;
				joinBottom.depth++;
			}
		}
		if (rightNum == 2) {
			if (leftNum == 1) {
				// A rightIndex of 0 lights the bottom split arrow and 1 the top one, while -1
				// lights both, e.g. leftNum 1, rightNum 2, leftIndex 0 with no rightIndex.
				if (rightIndex == -1 || rightIndex == 0) {
					splitBottom.spriteName += ACT;
					splitBottom.depth++;
				}
				if (rightIndex == -1 || rightIndex == 1) {
					splitTop.spriteName += ACT;
					splitTop.depth++;
				}
			} else {
				if (leftIndex == 0)
					linearTop.spriteName += ACT;
				else if (leftIndex == 1)
					linearBottom.spriteName += ACT;
			}
		}
	}
	
}
