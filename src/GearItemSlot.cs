/*
 * A forge slot for one upgradable item of the current set. Init loads the item at the slot's index
 * and fills the slot. An upgrade click pays, levels the item and refreshes every slot in the
 * panel, so prices and button states follow the new balance.
 */
using UnityEngine;

public class GearItemSlot : ItemSlot {
	public delegate void SlotEvent(GearItemSlot slot);
	public SlotEvent OnForge;
	public ButtonHandler upgradeButton;
	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public GameObject priceTag;
	private SetCollectionItem item;

	void Start () {
		upgradeButton.OnClickEvent = ClickedUpgrade;
	}

	void ClickedUpgrade() {
		// Clicks are ignored unless UpdateSlot found the item below max level and affordable.
		if (upgradeButton.IsEnabled) {
			Main.PlayerStats.TakeMoney(item.UpgradePrice);
			item.LevelUp();
			// Refreshes every slot, not only this one, because the gold spent may make other
			// upgrades unaffordable.
			UpdatePanel();
			FindObjectOfType<GoldBar>().UpdateGold();
			CheckpointLogger.OnForgeUpgrade();
            SoundManager.Instance.PlayClip(SoundEffectClip.GUI_SHOP_BUY, 0.8f);
		}
	}

	public void SetEnabled(bool enable) {
		upgradeButton.SetEnable(enable);
		GetComponent<Collider>().enabled = enable;
	}

	override public void Init(int index) {
		base.Init(index);
		item = Main.SetCollectionManager.CurrentSet.UpgradableItems[index];
		UpdateSlot();
	}

	public SetCollectionItem Item {
		get {
			return item;
		}
	}

	override public void UpdateSlot() {
		base.UpdateSlot();
		icon.spriteName = item.Icon;
		// The frame sprite and the name colour follow the level. Levels above 3 keep the previous
		// colour.
		iconHolder.spriteName = "gearFrame" + item.Level;
		nameLabel.text = item.Name;
		switch(item.Level) {
			case 0:
				nameLabel.color = Props.COLOR_BASIC;
				break;
			case 1:
				nameLabel.color = Props.COLOR_COPPER;
				break;
			case 2:
				nameLabel.color = Props.COLOR_SILVER;
				break;
			case 3:
				nameLabel.color = Props.COLOR_GOLD;
				break;
		}
		string color = GeneralHelper.ColorToHex(nameLabel.color);
		// The value is wrapped in an NGUI colour tag that matches the name, e.g. "  [hex]+5[-]".
		// An empty value adds nothing.
		string valueStr = item.UpgradeValueStr != string.Empty ? "  [" + color + "]" + item.UpgradeValueStr + "[-]" : string.Empty;
		descriptionLabel.text = item.Upgrade.Name + valueStr;
		// The price is written only when the upgrade is possible. Otherwise the price tag and the
		// button are hidden and keep their old text.
		bool enoughMoney = item.Level < item.MaxLevel && Main.PlayerStats.HasMoney(item.UpgradePrice);
		if (enoughMoney) {
			priceLabel.text = "" + item.UpgradePrice;
		}
		upgradeButton.SetEnable(enoughMoney);
		NGUITools.SetActive(upgradeButton.gameObject, enoughMoney);
		NGUITools.SetActive(priceTag, enoughMoney);
	}

	override public ButtonHandler Button {
		get {
			return upgradeButton;
		}
	}
}
