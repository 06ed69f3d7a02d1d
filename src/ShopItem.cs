/*
 * Describes one shop entry. The constructor looks up its localized name and description under
 * "shop/<id>/"; the rest is display data plus an activated flag. Only the id and the activated
 * flag are saved. Loading compares the saved id with this item's id, logs an error on a mismatch
 * and still takes the activated value, and Buy applies the entry's effect according to its type.
 */
using System.Xml;

public class ShopItem : Writable
{
    private const string KEY_ID = "id";
    private const string KEY_ACTIVATED = "activated";

    private string id;
    private string name;
    private string icon;
    private string descr;
    private int price;
    private string value;
    private bool activated;
    private ShopItem.ItemType itemType;
    private SoundEffectClip sound;

    public enum ItemType
    {
        Forgepoints,
        Skillpoints,
        Key,
        Healthpotion,
        SetItem,
        Lifeboost,
        Damageboost,
        Speedboost
    }

    public ShopItem(ShopItem.ItemType type, string id, string icon, string value, int price, SoundEffectClip sound = SoundEffectClip.NONE)
    {
        // Reset runs before the lookups, as it does elsewhere before Main.XPath reads, so both
        // paths start from the same position.
        Main.XPath.Reset();
        this.itemType = type;
        this.id = id;
        this.name = Main.XPath.GetLang("shop/" + id + "/name");
        this.icon = icon;
        this.value = value;
        this.descr = Main.XPath.GetLang("shop/" + id + "/description");
        this.price = price;
        this.sound = sound;
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        xmlWriter.WriteStartAttribute(ShopItem.KEY_ID);
        xmlWriter.WriteValue(id);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteStartAttribute(ShopItem.KEY_ACTIVATED);
        xmlWriter.WriteValue(this.Activated);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteEndElement();
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        string id = xmlReader.GetAttribute(ShopItem.KEY_ID);
        if (this.id != id)
        {
            UnityEngine.Debug.LogError("Can't match shopItem Id " + id);
        }
        activated = bool.Parse(xmlReader.GetAttribute(ShopItem.KEY_ACTIVATED));
        xmlReader.ReadStartElement(GetWritableType());
    }

    #region Public functions

    public ShopItem.ItemType BoostType
    {
        get { return itemType; }
    }

    public string Name
    {
        get { return name; }
    }

    public string Icon
    {
        get { return icon; }
    }

    public string Description
    {
        get { return descr; }
    }

    public int Price
    {
        get { return price; }
    }

    public string ValueStr
    {
        get
        {
            // For keys the shown value is replaced by the player's current key count on every
            // read, so the empty value passed in at construction is not what appears.
            if (itemType == ItemType.Key)
            {
                value = Main.PlayerStats.Keys.ToString();
            }
            return value;
        }
    }

    public SoundEffectClip Sound { get { return sound; } }

    public bool Activated
    {
        get
        {
            return this.activated;
        }
        set
        {
            this.activated = value;
        }
    }

    public void Buy()
    {
        // Only skill points, keys and the two boosts have an effect; the boosts just set
        // activated, which ShopManager.CreateBoostSummary reads. The price is not deducted here,
        // and other types only log.
        switch (itemType)
        {
            case ShopItem.ItemType.Skillpoints:
                Main.PlayerStats.AddSkillpoints(1);
                break;
            case ShopItem.ItemType.Key:
                Main.PlayerStats.AddKey();
                break;
            case ShopItem.ItemType.Damageboost:
                this.activated = true;
                break;
            case ShopItem.ItemType.Lifeboost:
                this.activated = true;
                break;
            default:
                UnityEngine.Debug.Log("Nothing happens on type: " + itemType);
                break;
        }
    }

    #endregion
}
