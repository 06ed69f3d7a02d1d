// Stand-in for the UI toolkit's (NGUI 2.x) UIAtlas: the sprite sheet a UISprite names its sprite
// in. The sheets are not here, so it holds nothing.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
