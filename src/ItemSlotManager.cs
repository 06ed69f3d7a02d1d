/*
 * Builds a vertical list of slots from a template inside a scrolling panel. It keeps the panel's
 * widget registrations in step with the slots and gives the slot buttons to the ButtonManager, so
 * that focusing a button scrolls its slot into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSlotManager : MonoBehaviour {
	public UIPanel ItemContainer;
	public UIDraggablePanel draggablePanel;
	public GameObject itemSlotTemplate;
	public Transform container;
	public float itemOffset = 145;
	protected List<GameObject> slots = new List<GameObject>();
	private List<UIWidget> widgets = new List<UIWidget>();


	virtual public void Init() {

	}

	public void Hide() {
		this.ItemContainer.gameObject.SetActive(false);
	}

	virtual public void Show(bool visible) {
		this.ItemContainer.gameObject.SetActive(visible);
		if (visible) {
			UpdateAll();
			Reposition();
		}
	}

	protected void CreateSlots(int num) {
		ClearSlots();
		for (int i = 0; i < num; i++) {
			GameObject itemSlotObj = Instantiate(itemSlotTemplate);
			itemSlotObj.transform.parent = container;
			itemSlotObj.transform.localScale = Vector3.one;
			// Slots stack downward by itemOffset, e.g. with 145 the third slot sits at y = -290.
			itemSlotObj.transform.localPosition = new Vector3(0, -1 * itemOffset * i);
			ItemSlot itemSlot = itemSlotObj.GetComponent<ItemSlot>();
			// The top chain shows only on the first slot and the bottom chain on every slot but
			// the last. With three slots, slots 0 and 1 get a bottom chain.
			itemSlot.chainsTop.SetActive(i == 0);
			itemSlot.chainsBottom.SetActive(i < num - 1);
			itemSlot.Init(i);
			slots.Add(itemSlotObj);
		}
		AddWidgets();
	}

	private void ClearSlots() {
		RemoveWidgets();
		foreach (GameObject slot in slots) {
			// Destroyed at once so that the following AddWidgets search no longer finds the old
			// slots' widgets. A deferred Destroy would leave them in place until the end of the
			// frame.
			DestroyImmediate(slot);
		}
		slots.Clear();
	}

	private void AddWidgets() {
		// Registers every widget under the container, not only the new slots, and records them so
		// RemoveWidgets can unregister the same set.
		UIWidget[] allWidgets = ItemContainer.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < allWidgets.Length; i++) {
			ItemContainer.GetComponent<UIPanel>().AddWidget(allWidgets[i]);
			widgets.Add(allWidgets[i]);
        }
    }

	private void RemoveWidgets() {
		foreach (UIWidget widget in widgets) {
			ItemContainer.GetComponent<UIPanel>().RemoveWidget(widget);
		}
		widgets.Clear();
	}

    public void UpdateWidgets() {
        RemoveWidgets();
        AddWidgets();
    }

	public void UpdateAll() {
		UpdatePanel(this);
	}

	/// <summary>
	/// Refreshes each child slot first, then re-registers widgets so the panel picks up sprite or
	/// label changes.
	/// </summary>
	public static void UpdatePanel(ItemSlotManager panel) {
		ItemSlot[] itemSlots = panel.GetComponentsInChildren<ItemSlot>();
		foreach (ItemSlot itemSlot in itemSlots) {
			itemSlot.UpdateSlot();
		}
		panel.UpdateWidgets();
	}

	public void Reposition() {
		draggablePanel.ResetPosition();
		draggablePanel.ScrollTo(Vector3.zero, 13);
		RegisterButtons();
	}

	public void RegisterButtons() {
		// Without a ButtonManager in the scene, nothing is registered.
		ButtonManager bm = GameObject.FindObjectOfType<ButtonManager>();
		if (bm != null) {
			List<ButtonHandler> movableButtons = new List<ButtonHandler>();
			foreach (GameObject slot in slots) {
				ItemSlot itemSlot = slot.GetComponent<ItemSlot>();
				// Chains focus: button focus calls the slot's Focus, which calls ScrollToSlot.
				itemSlot.Button.OnFocus = itemSlot.Focus;
				itemSlot.OnFocus = ScrollToSlot;
				movableButtons.Add(itemSlot.Button);
			}
			bm.buttonCol2 = movableButtons.ToArray();
			bm.BuildButtonList();
		}
	}

	private void ScrollToSlot(ItemSlot slot) {
		// Compares half the slot's local y with the scroll position and keeps the gap between 0
		// and 180. E.g. at scroll 0, a slot at y -435 gives 217.5, which is above 180, so it
		// scrolls to 217.5 - 180 = 37.5.
		if (draggablePanel.ScrollPosition.y - slot.transform.localPosition.y * 0.5f < 0) {
			draggablePanel.ScrollTo(slot.transform.localPosition * -1 * 0.5f, 13);
		}
		else if (draggablePanel.ScrollPosition.y - slot.transform.localPosition.y * 0.5f > 180) {
			draggablePanel.ScrollTo(slot.transform.localPosition * -1 * 0.5f - new Vector3(0, 180), 13);
		}
	}
}
