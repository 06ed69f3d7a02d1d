// Stand-ins for the UI toolkit's (NGUI 2.x) sprite widgets: UISprite and its sliced, filled and
// tiled kinds. A sprite keeps its atlas and sprite name; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	private float mFillAmount = 1f;

	/// <summary>The visible part of the sprite, 0 to 1.</summary>
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITiledSprite : UISprite
{
}
