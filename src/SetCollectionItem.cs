/*
 * Represents one gear piece of a set. Its type comes from the item node, and its props are the
 * set's item props entry with the same gear type; those props supply the upgrade and the per-level
 * values and prices. Unlocked, level and the new-item flag are the only saved state, written as
 * attributes of an element with no content.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;


public class SetCollectionItem : Writable, IViewable
{
    private const string KEY_NAME = "name";
    private const string KEY_UNLOCKED = "unlocked";
    private const string KEY_TYPE = "type";
    private const string KEY_LEVEL = "level";
    private const string KEY_NEWITEM = "newItem";

    private SetCollection collection;
    private string setId;
    private string name;
    private string type;
    private Props.SetItemProps props;
    private int level;
    private bool unlocked;
    private bool newItem;
    private Upgrade upgrade;

    public SetCollectionItem()
    {
    }

    // Getters
    public SetCollection Collection { get { return collection; } }
    public string Name { get { return name; } }
    public bool IsUpgradable { get { return props.upgradable; } }
    public Upgrade Upgrade { get { return upgrade; } }
    /// <summary>
    /// values and prices are read at the current level; LevelUp keeps the level between 0 and
    /// MaxLevel 3, so through it each array is read at indices 0 to 3.
    /// </summary>
    public float UpgradeValue { get { return props.values[level]; } }
    public string UpgradeValueStr { get { return upgrade.GetValueString(props.values[level]); } }
    public int UpgradePrice { get { return props.prices[level]; } }
    public bool Unlocked { get { return unlocked; } }
    public int Level { get { return level; } }
    public int MaxLevel { get { return 3; } }
    public string Icon { get { return "sets_" + setId + "_" + type; } }

    public void Init(string setId, SetCollection set, List<Props.SetItemProps> itemProps, XPathNavigator xpathNav)
    {
        collection = set;
        this.setId = setId;

        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        type = xpathHelper.GetAttribute(SetCollectionItem.KEY_TYPE);
        UpdateDescription(xpathNav);

        props = itemProps.Find(x => x.geartype == type);
        upgrade = Main.UpgradeManager.GetUpgrade(props.upgrade);

        // Items of the set with this literal id start unlocked; a later ReadFromXml replaces the
        // flag with the saved value.
        if (this.setId == "grimbard") unlocked = true;
    }

    public void UpdateDescription(XPathNavigator xpathNav)
    {
        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        name = xpathHelper.GetLang(SetCollectionItem.KEY_NAME);
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        // Attributes are read before ReadStartElement, which moves the reader past the element;
        // the element has no content, so no ReadEndElement follows. A missing attribute makes the
        // parse throw.
        unlocked = bool.Parse(xmlReader.GetAttribute(KEY_UNLOCKED));
        level = int.Parse(xmlReader.GetAttribute(KEY_LEVEL));
        newItem = bool.Parse(xmlReader.GetAttribute(KEY_NEWITEM));
        xmlReader.ReadStartElement(GetWritableType());
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        xmlWriter.WriteStartAttribute(SetCollectionItem.KEY_UNLOCKED);
        xmlWriter.WriteValue(unlocked);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(SetCollectionItem.KEY_NEWITEM);
        xmlWriter.WriteValue(newItem);
        xmlWriter.WriteEndAttribute();

        xmlWriter.WriteStartAttribute(SetCollectionItem.KEY_LEVEL);
        xmlWriter.WriteValue(level);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteEndElement();
    }

    public void Unlock()
    {
        unlocked = true;
        // Unlocking also marks the item new, so both the item and its set report not viewed until
        // View clears the flag.
        newItem = true;
    }

    public bool Viewed
    {
        get
        {
            return !newItem;
        }
    }

    public void View()
    {
        newItem = false;
    }

    public void LevelUp()
    {
        if (level < MaxLevel)
        {
            level++;
        }
    }
}
