/*
 * Shop slot for one weapon taken from Main.WeaponManager.Weapons by index, letting the player buy,
 * upgrade or equip it. Init has to run first: it binds the weapon, sets up the notice marker and
 * the attribute rows, then calls UpdateSlot. UpdateSlot redraws the icon, labels, buttons and
 * price from the weapon's unlocked state, level and availability and from the player's gold.
 * Clicks change the weapon through Main and then refresh through UpdatePanel.
 */
using UnityEngine;

public class WeaponItemSlot : ItemSlot
{
    public delegate void SlotEvent(WeaponItemSlot slot);
    public SlotEvent OnBuy;
    public SlotEvent OnUpgrade;

    public ButtonHandler equipButton;
    public UISprite equipSprite;

    public ButtonHandler upgradeButton;
    public UISprite upgradeSprite;
    public UISprite statsSprite;
    public UILabel statsLabel;
    public UILabel upgradeToStatsLabel;
    public UILabel descriptionLabel;
    public UILabel priceLabel;
    public GameObject priceTag;
	public Transform attributeStatsContainer;
	public WeaponItemAttribute[] attributeStats;

    /// <summary>
    /// Set only in Init, and every other method reads it, so Init must come before UpdateSlot or
    /// any click.
    /// </summary>
    private Weapon item;

    private void Start()
    {
        upgradeButton.OnClickEvent = ClickedUpgrade;
        equipButton.OnClickEvent = ClickedEquip;
    }

    void ClickedUpgrade()
    {
        // UpdateSlot disables this button when the gold is short or the weapon is unavailable, so
        // such clicks do nothing.
        if (upgradeButton.IsEnabled)
        {
            // One button does two jobs: an owned weapon is charged UpgradePrice and upgraded, and
            // an unowned one is charged Price, bought and equipped at once.
            if (item.Unlocked)
            {
                Main.PlayerStats.TakeMoney(item.UpgradePrice);
                item.Upgrade();
            }
            else
            {
                Main.PlayerStats.TakeMoney(item.Price);
                item.Buy();
                item.Equip();
            }

            UpdatePanel();
            // Money was just taken, so the gold display is refreshed here.
            FindObjectOfType<GoldBar>().UpdateGold();

            SoundManager.Instance.PlayClip(SoundEffectClip.GUI_SHOP_BUY, 0.8f);
        }
    }

    void ClickedEquip()
    {
        if (item.Unlocked)
        {
            item.Equip();
			UpdatePanel();
        }
    }

    public void SetEnabled(bool enable)
    {
        upgradeButton.SetEnable(enable, true);
        // Also switches the slot's own collider along with the upgrade button.
        GetComponent<Collider>().enabled = enable;
    }

    public override void Init(int index)
    {
        base.Init(index);

        item = Main.WeaponManager.Weapons[index];
        GetComponent<Exclamation>().Init(new IViewable[] { item });

		// Rows past the weapon's attribute count are hidden; e.g. 4 rows and 2 attributes fill
		// rows 0 and 1 and hide rows 2 and 3.
		for (int i = 0; i < attributeStats.Length; i++)
		{
			if (i >= item.AttributeProps.Length)
			{
				NGUITools.SetActive(attributeStats[i].gameObject,false);				
			}
			else
			{
				attributeStats[i].Init(item.AttributeProps[i]);
			}
		}
	 
        UpdateSlot();
	}

	public Weapon Item { get { return item; } }

	public override void UpdateSlot()
    {
        base.UpdateSlot();

        icon.spriteName = item.Icon;
        equipSprite.spriteName = item.Icon;
        // The equipped weapon is plain white, other owned weapons get a slight grey tint, and
        // locked ones are dark grey.
        if (item.Unlocked)
            icon.color = item.Id == Main.WeaponManager.CurrentWeapon.Id ? Color.white : new Color(0.85f,0.8f,0.85f);
        else
            icon.color = new Color(0.4f, 0.4f, 0.4f);
        
        iconHolder.spriteName = item.Id == Main.WeaponManager.CurrentWeapon.Id ? "iconframeEquipped" : "iconframe";
        
        widgetBackground.color = iconHolder.color = widget.color = item.Unlocked ? Color.white : new Color(0.6f,0.6f,0.6f);
        widget.spriteName = item.Id == Main.WeaponManager.CurrentWeapon.Id ? "widgetEquipped" : "widget";

        nameLabel.text = item.Name;

        nameLabel.color = item.Unlocked  ? Color.white : new Color(0.6f, 0.6f, 0.6f);

        statsLabel.text = "" + item.Damage;
        statsLabel.color = nameLabel.color;
        statsSprite.color = nameLabel.color;

        // The upgrade preview shows only for an owned weapon below MaxLevel, e.g. level 2 of 5.
        if (item.Unlocked && item.Level < item.MaxLevel)
        {            
            NGUITools.SetActive(upgradeToStatsLabel.transform.parent.gameObject,true);            
            upgradeToStatsLabel.text = "" + item.UpgradeDamage;
        }
        else
            NGUITools.SetActive(upgradeToStatsLabel.transform.parent.gameObject,false);

		// Both branches set the same text, and only the colour differs: red marks a weapon that is
		// not available.
		if (item.IsAvailable)
		{
			descriptionLabel.text = item.Description;
			descriptionLabel.color = item.Unlocked ? Color.white : new Color(0.6f, 0.6f, 0.6f);
		}
		else
		{
			descriptionLabel.text = item.Description;
			descriptionLabel.color = Props.COLOR_RED;
		}

		foreach (WeaponItemAttribute stats in attributeStats)
        {
            stats.UpdateLabelColor(item.Unlocked);
        }


        // Same condition as the preview: the attribute container sits at x 28 while the preview
        // shows, and at x -70 otherwise.
        if (item.Unlocked && item.Level < item.MaxLevel)
        {
            attributeStatsContainer.localPosition = new Vector3(28, attributeStatsContainer.localPosition.y, attributeStatsContainer.localPosition.z);
        }
        else
        {
            attributeStatsContainer.localPosition = new Vector3(-70, attributeStatsContainer.localPosition.y, attributeStatsContainer.localPosition.z);
        }

        // isnt fully unlocked
        if (!item.Unlocked || item.Level < item.MaxLevel)
		{			
			// Buy icon and Price for a locked weapon, upgrade icon and UpgradePrice for an owned
			// one.
			upgradeSprite.spriteName = item.Unlocked ? "buttonicon_upgrade" : "buttonicon_buy";
			upgradeSprite.MakePixelPerfect();
			
			int price = item.Unlocked ? item.UpgradePrice : item.Price;
			
			priceLabel.text = ""+price;

			upgradeButton.Target.color = item.Unlocked ? Props.COLOR_BUTTON_UPGRADE : Props.COLOR_BUTTON_BUY;

			// Enabled only when HasMoney(price) holds and the weapon is available; otherwise the
			// price and icon turn red and the button is disabled.
			if (Main.PlayerStats.HasMoney(price) && item.IsAvailable)
			{
				priceLabel.color = Props.COLOR_GOLDPRICE;
				upgradeSprite.color = Props.COLOR_GOLDPRICE;
				upgradeButton.SetEnable(true, true);
			}
			else
			{
				priceLabel.color = Props.COLOR_RED;
				upgradeSprite.color = Props.COLOR_RED;
				upgradeButton.SetEnable(false, false);
			}
		}
		else
		{
			// A fully upgraded owned weapon has nothing to buy, so the button group and price tag
			// are hidden.
			NGUITools.SetActive(upgradeButton.transform.parent.gameObject, false);
			NGUITools.SetActive(priceTag.gameObject, false);
		}

		// Equip is offered only for an owned weapon that is not the current one.
		if(item.Unlocked && item.Id != Main.WeaponManager.CurrentWeapon.Id)
			NGUITools.SetActive(equipButton.gameObject, true);
		else
			NGUITools.SetActive(equipButton.gameObject, false);

	}

	/// <summary>
	/// The selector handler on this object serves as the slot's button.
	/// </summary>
	public override ButtonHandler Button { get { return GetComponent<ButtonSelectorHandler>(); } }
}
