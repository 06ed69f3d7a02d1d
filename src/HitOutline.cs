/*
 * Flashes a sprite by resetting it to opaque white and fading its alpha to zero over half a
 * second; the object starts inactive until activated for a hit.
 */
using UnityEngine;

public class HitOutline : MonoBehaviour {
	
	private UISprite sprite;
	
	void Awake(){
		sprite = GetComponent<UISprite>();	
	}

	// Use this for initialization
	void Start () {
		NGUITools.SetActive(gameObject, false);
	}

	public void hit (){
		sprite.color = Color.white;
		
		Color target = Color.white;
		
		target.a = 0; 
		
		TweenColor.Begin(gameObject, 0.5f, target);
	}
}
