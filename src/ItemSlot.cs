/*
 * Base of the slots that ItemSlotManager builds. Subclasses override UpdateSlot and Button, while
 * Focus passes focus to whatever the manager hooked into OnFocus.
 */
using UnityEngine;

public class ItemSlot : MonoBehaviour {
	public delegate void ItemSlotEvent(ItemSlot caller);
	public ItemSlotEvent OnFocus;
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite iconHolder;
	public UISprite widget;
	public UISprite widgetBackground;
	public GameObject chainsTop;
	public GameObject chainsBottom;
	private int index;

	virtual public void Init(int index) {
		this.index = index;
	}

	virtual public void UpdateSlot() {

	}

	virtual public void UpdatePanel() {
		// Finds the manager on the parent of the draggable panel this slot is dragged with and
		// refreshes all of its slots.
		ItemSlotManager panelManager = GetComponent<UIDragPanelContents>().draggablePanel.transform.parent.GetComponent<ItemSlotManager>();
		panelManager.UpdateAll();
	}

	public int Index {
		get {
			return index;
		}
	}

	public void Focus() {
		if (OnFocus != null) {
			OnFocus(this);
		}
	}

	virtual public ButtonHandler Button {
		get {
			return null;
		}
	}
}
