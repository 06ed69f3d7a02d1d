/*
 * Scales an element once at startup by the global GUI scale option, blended by an influence factor
 * that can be overridden in game levels without touch controls.
 */
using UnityEngine;

public class GUIElementScale : MonoBehaviour 
{
	public bool overrideForStandalone;
	
	[Range(0, 1)]
	public float overrideInfluence;
	
	[Range(0, 1)]
	public float influence = 1f;
	
	void Awake()
	{
		float appliedInfluence = Main.IsGameLevel && !Options.HasTouchControls && overrideForStandalone ? overrideInfluence : influence;
		// Influence 0 keeps the scale, 1 applies the full option; with option 1.5 and influence
		// 0.5 the element ends at 1.25 times its size.
		transform.localScale = Vector3.Lerp( transform.localScale, Options.GuiElementScale * transform.localScale, appliedInfluence );
	}
	
	void Update()
	{
	}
}
