/*
 * Shows one item set in a list. Init looks up the set by index, fills the part icons, attaches the
 * exclamation marker and then calls UpdateSlot. UpdateSlot tints the slot and picks its texts from
 * three states (unlocked, discovered only, undiscovered) and from whether this set is the
 * manager's CurrentSet. Pressing equip asks the set manager to equip the set, then calls
 * UpdatePanel so the new current set can be shown.
 */
using UnityEngine;

public class SetItemSlot: ItemSlot {

	public UILabel descrLabel;
	public SetPart[] setParts;
	public ButtonHandler equipButton;

	/// <summary>
	/// Assigned in Init and read by UpdateSlot and ClickedEquip, so Init has to run before either
	/// of them.
	/// </summary>
	private SetCollection set;

	void Start () {
		equipButton.OnClickEvent = new ButtonHandler.ButtonEvent (ClickedEquip);
	}
	
	private void ClickedEquip() {
		// Equip runs before UpdatePanel so the refresh sees this set as CurrentSet.
		Main.SetCollectionManager.Equip(set);
		UpdatePanel();
		CheckpointLogger.OnEquipSet();
	}

	override public void Init(int index) {
		set = Main.SetCollectionManager.GetSet(index);
		nameLabel.text = set.Name;

		// A part is hidden when it has no matching item or when the set is undiscovered; for
		// example, 4 parts and 3 items hide the fourth part.
		for (int i = 0; i < setParts.Length; i++) {
			SetPart part = setParts[i];
			if (i < set.Items.Count && set.Discovered) {
				part.icon.spriteName = set.Items[i].Icon;
				part.UpdatePart(set.Items[i].Unlocked, set.Items[i].Level);
			}
			else part.gameObject.SetActive(false);
		}

		GetComponent<Exclamation>().Init(new IViewable[] { set });

		// The slot is styled before base.Init runs.
		UpdateSlot();
		base.Init(index);
	}

	override public void UpdateSlot() {

		icon.spriteName = set.Icon;

		// For an undiscovered set the icon color is left as it was.
		if (set.Unlocked) {
			icon.color = (set.Id == Main.SetCollectionManager.CurrentSet.Id) ? Color.white : new Color(0.85f, 0.85f, 0.85f);
		} else if (set.Discovered) {
			icon.color = new Color(0.9f, 0.9f, 0.9f);
		}

		// The chained assignment gives the frame, widget and background one tint: white when
		// unlocked, grey when locked.
		iconHolder.color = widget.color = widgetBackground.color = (set.Unlocked) ? Color.white : new Color(0.6f, 0.6f, 0.6f);
		widget.spriteName = (set.Id == Main.SetCollectionManager.CurrentSet.Id) ? "widgetEquipped" : "widget";

		descrLabel.color = (set.Unlocked) ? Color.white : Props.COLOR_RED;

		if (set.Unlocked) {
			
			equipButton.gameObject.SetActive(true);
			descrLabel.gameObject.SetActive(true);
			descrLabel.text = set.Description;
			
			if (set.Equals(Main.SetCollectionManager.CurrentSet)) {
				equipButton.SetEnable(false, true);
				equipButton.enabled = false;
				iconHolder.spriteName = "iconframeEquipped";
			}
			else {
				equipButton.SetEnable(true, true);
				equipButton.enabled = true;
				iconHolder.spriteName = "iconframe";
			}
			
			// The loop stops at the shorter of parts and items, so extra parts are never indexed
			// against missing items.
			for (int i = 0; i < setParts.Length && i < set.Items.Count; i++) {
				SetPart part = setParts[i];
				part.UpdatePart(set.Items[i].Unlocked, set.Items[i].Level);
			}
		} else if (set.Discovered) {
			equipButton.SetEnable(false, true);
			equipButton.gameObject.SetActive(false);
			descrLabel.gameObject.SetActive(true);
			// For a NumToCollect above 1 the plural label gets the count; for example, 3 uses
			// collectMoreItems with 3. Otherwise the singular label is used with no arguments.
			descrLabel.text = (set.NumToCollect > 1) ? Main.XPath.GetLangRoot ("labels/collectMoreItems", new object[] { set.NumToCollect }) : Main.XPath.GetLangRoot ("labels/collectOneMoreItem", new object[0]);
		}
		else {
			nameLabel.color = new Color(0.6f, 0.6f, 0.6f);
			nameLabel.text = Props.LABEL_NotYetDiscovered;
			
			equipButton.SetEnable(false, true);
			equipButton.gameObject.SetActive(false);
			descrLabel.gameObject.SetActive(false);
		}

		// This runs after the state branches and decides the button's final visibility, overriding
		// the earlier SetActive(true): it stays visible only for an unlocked set that is not
		// current.
		if (set.Unlocked && set.Id != Main.SetCollectionManager.CurrentSet.Id) {			
			NGUITools.SetActive(equipButton.gameObject, true);
		}
		else {
			NGUITools.SetActive(equipButton.gameObject, false);
		}

	}	

	/// <summary>
	/// Exposes the equip button as this slot's button.
	/// </summary>
	override public ButtonHandler Button {
		get {
			return equipButton;
		}
	}

}
