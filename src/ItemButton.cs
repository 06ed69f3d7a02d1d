/*
 * Holds a sprite, a selection flag, a linked item and an id.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour {
	public UISprite itemSprite;
	public bool selected = false;
	public Item linkedItem;
	private int id;

	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
}
