/*
 * Owns the fixed list of five shop items created by InitShop, saves and loads them in list order,
 * and turns activated boosts into a BoostSummary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;

public class ShopManager : Writable
{
    private List<ShopItem> shopItems = new List<ShopItem>();

    public ShopManager()
    {
    }

    #region Public functions

    public void InitShop()
    {
        shopItems.Clear();
        shopItems.Add(new ShopItem(ShopItem.ItemType.Forgepoints, "forgepoints", "forgepoints_amboss", "1", Props.SHOP_PRICE_FORGEPOINTS));
        shopItems.Add(new ShopItem(ShopItem.ItemType.Skillpoints, "skillpoints", "skillpoints_scroll", "1", Props.SHOP_PRICE_SKILLPOINTS));
        // The boost factor is shown as a percentage, so a factor of 0.25 displays "+25%".
        shopItems.Add(new ShopItem(ShopItem.ItemType.Damageboost, "damageboost", "shop_beer", "+" + (Props.SHOP_DAMAGEBOOST * 100) + "%", Props.SHOP_PRICE_DAMAGEBOOST, SoundEffectClip.GUI_SHOP_BEER));
        shopItems.Add(new ShopItem(ShopItem.ItemType.Lifeboost, "lifeboost", "shop_chicken", "+" + (Props.SHOP_LIFEBOOST * 100) + "%", Props.SHOP_PRICE_LIFEBOOST, SoundEffectClip.GUI_SHOP_CHICKEN));
        shopItems.Add(new ShopItem(ShopItem.ItemType.Key, "key", "secret_key", string.Empty, Props.SHOP_PRICE_KEY));
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        foreach (ShopItem item in shopItems)
        {
            item.WriteToXml(xmlWriter);
        }
        xmlWriter.WriteEndElement();
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        xmlReader.ReadStartElement(GetWritableType());
        // Items are matched by list position, so InitShop must have run before loading; with an
        // empty list the saved item elements would not be consumed.
        foreach (ShopItem item in shopItems)
        {
            item.ReadFromXml(xmlReader);
        }
        xmlReader.ReadEndElement();
    }

    public List<ShopItem> ShopItems
    {
        get { return shopItems; }
    }

    public BoostSummary CreateBoostSummary(bool resetBoosts = false)
    {
        BoostSummary boostSummary = new BoostSummary();

        foreach (ShopItem item in shopItems)
        {
            switch (item.BoostType)
            {
                case ShopItem.ItemType.Damageboost:
                    // An active boost adds the stat times its factor, for example Damage 40 with
                    // factor 0.25 gives 10; an inactive one gives 0.
                    boostSummary.Damage = item.Activated ? Main.PlayerStats.Damage * Props.SHOP_DAMAGEBOOST : 0f;
                    break;
                case ShopItem.ItemType.Lifeboost:
                    boostSummary.Health = item.Activated ? Main.PlayerStats.Health * Props.SHOP_LIFEBOOST : 0f;
                    break;
            }
            // The flag is cleared only after the boost was read, so with resetBoosts the current
            // summary still includes it and later ones do not until it is bought again.
            if (resetBoosts)
            {
                item.Activated = false;
            }
        }

        return boostSummary;
    }

    #endregion
}
