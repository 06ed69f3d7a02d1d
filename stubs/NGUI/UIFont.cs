// Stand-in for the UI toolkit's (NGUI 2.x) UIFont: a font reference that can point at a
// replacement font (how the game swaps SD/HD and localized fonts). No glyphs are here.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	private UIFont mReplacement;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
}
