using UnityEngine;

/// <summary>
/// Sprite-based tab button. Pressing it activates it and deactivates the other tabs in its group.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Tab Button")]
public class UITabButton : MonoBehaviour
{
	/// <summary>
	/// Sprite to swap out.
	/// </summary>

	public UISprite target;

	/// <summary>
	/// Sprite name to use for the normal state.
	/// </summary>

	public string normalSprite;

	/// <summary>
	/// Sprite name to use for the pressed state.
	/// </summary>

	public string pressedSprite;
	bool tabActivated = false;
	UITabButton[] buttonGroup;
	/// <summary>
	/// The setter resets every tab in the group, this one included, before storing the value.
	/// Setting false leaves all tabs in the normal state.
	/// </summary>
	public bool TabActivated
	{
		get { return tabActivated; }
		set
		{
			deactivateAllTabsInGroup();
			tabActivated = value;
			if (tabActivated)
				target.spriteName = pressedSprite;
		}
	}

	/// <summary>
	/// Resets only the sprite; tabActivated keeps its value.
	/// </summary>
	void OnEnable() { if (target != null) target.spriteName = normalSprite; }

	/// <summary>
	/// The group is every UITabButton under the parent, including this one, collected once in
	/// Awake.
	/// </summary>
	void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); buttonGroup = transform.parent.GetComponentsInChildren<UITabButton>(); }

	void OnPress(bool pressed)
	{
		if (enabled && target != null)
		{
			// Pressing an already active tab does nothing. The pressed flag is ignored, so press
			// and release both reach here.
			if (!TabActivated) {
				TabActivated = true;
			}
		}
	}

	private void deactivateAllTabsInGroup()
	{
		foreach (UITabButton btn in buttonGroup) {
			btn.deactivate();
		}
	}

	public void deactivate(){
		tabActivated = false;
		target.spriteName = normalSprite;
	}
}
