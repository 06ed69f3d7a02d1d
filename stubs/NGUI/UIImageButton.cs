// Stand-in for the UI toolkit's (NGUI 2.x) UIImageButton: a button that keeps its target sprite
// and the sprite names of its normal, hover and pressed states.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}
