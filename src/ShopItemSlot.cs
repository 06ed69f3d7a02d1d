/*
 * Shows one shop item with its price and bought state. Init binds the item by index and then calls
 * UpdateSlot. UpdateSlot shows the buy button only when the player has enough money and the item
 * is not yet activated. A purchase calls Buy, refreshes the panel and gold bar, notifies OnBuy
 * listeners, then plays the item's sound.
 */
using UnityEngine;

public class ShopItemSlot: ItemSlot {

	public delegate void SlotEvent(ShopItemSlot slot);
	public SlotEvent OnBuy;

	public ButtonHandler buyButton;

	public UILabel descriptionLabel;
	public UILabel priceLabel;
	public GameObject boughtMarker;
	public GameObject price;

	ShopItem item;

	void Start () {
		buyButton.OnClickEvent = new ButtonHandler.ButtonEvent (ClickedBuy);
	}
	
	private void ClickedBuy() {		
		if (Main.PlayerStats.HasMoney(item.Price)) {
			Main.PlayerStats.TakeMoney(item.Price);
		}
		
		item.Buy();		
		UpdatePanel();
		GameObject.FindObjectOfType<GoldBar>().UpdateAll();
		
		// OnBuy is optional, so it is invoked only when something has subscribed.
		if (OnBuy != null) OnBuy(this);

		SoundManager.Instance.PlayClip(item.Sound, 0.8f);
		CheckpointLogger.OnBuy();
	}

	override public void Init(int index) {
		base.Init(index);
		item = Main.ShopManager.ShopItems[index];
		UpdateSlot();
	}

	override public void UpdateSlot() {
		base.UpdateSlot();

		icon.spriteName = item.Icon;
		nameLabel.text = item.Name;
		string colorString = GeneralHelper.ColorToHex(Props.COLOR_GOLD);		
		// The {0} placeholder is replaced with the value wrapped in NGUI color tags, giving [gold
		// hex]value[-] so only the value shows in gold.
		descriptionLabel.text = item.Description.Replace("{0}", "[" + colorString + "]" + item.ValueStr + "[-]");
		priceLabel.text = item.Price.ToString();
		
		if (Main.PlayerStats.HasMoney(item.Price) && !item.Activated) {
			priceLabel.color = Props.COLOR_GOLDPRICE;
			buyButton.SetEnable(true, true);
			NGUITools.SetActive(buyButton.gameObject, true);
		}
		else {
			buyButton.SetEnable(false, true);
			NGUITools.SetActive(buyButton.gameObject, false);
			// When the button cannot be used it is disabled, hidden and set to its pressed sprite.
			buyButton.SetSprite("upgradeBtn_pressed", true, true, true, true);
		}

		// Once the item is activated, the price is hidden and the bought marker is shown.
		NGUITools.SetActive(price, !item.Activated);	
		NGUITools.SetActive(boughtMarker, item.Activated);	
	}

	override public ButtonHandler Button {
		get {
			return buyButton;
		}
	}

}
