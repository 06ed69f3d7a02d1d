/*
 * A level button with a lock state that shows by dimming its first child sprite to 20% alpha and
 * hiding its first child label.
 */
using UnityEngine;
public class LevelButtonOld : ButtonHandler {
	public SpritePicker lockedSprite;
	public SpritePicker unlockedSprite;
	private int level;
	/// <summary>
	/// Starts locked, but the dimmed look appears only after Lock is called.
	/// </summary>
	private bool locked = true;
	
	public void Lock() {
		locked = true;
		GetComponentInChildren<UISprite>().color = new Color(1, 1, 1, 0.2f);
		GetComponentInChildren<UILabel>().enabled = false;
	}
	
	public void Unlock() {
		locked = false;
		GetComponentInChildren<UISprite>().color = new Color(1, 1, 1, 1);
		GetComponentInChildren<UILabel>().enabled = true;
	}
	
	public bool IsLocked {
		get {
			return locked;
		}
	}
	
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}
}
