/*
 * Builds one collectible set from its XML definition node and from the set props entry whose id
 * matches the node's attribute. Init reads the id and localized text, then creates one
 * SetCollectionItem per item node and hands each the set's item props. The set stores no progress
 * of its own: Unlocked, Discovered, Viewed and the collected counts are recomputed from the item
 * list on every read. Loading and saving pass straight through to the items in list order, so a
 * save must list items in the order Init created them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

public class SetCollection : Writable, IViewable
{
    private const string KEY_SETID = "iconPath";

    /// <summary>
    /// Position of the set in the manager's list; it indexes Props.SET_REQUIREMENTS and is the
    /// value SetCollectionManager.Equip stores as the current set.
    /// </summary>
    private int index;
    private string id;
    private string name;
    private string description;
    private int minLevel;
    private List<SetCollectionItem> setItems = new List<SetCollectionItem>();

    public SetCollection(int index)
    {
        this.index = index;
    }

    public void Init(XPathNavigator xpathNav)
    {
        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        id = xpathHelper.GetAttribute(SetCollection.KEY_SETID);
        // No items exist yet at this point, so UpdateDescription reads only the name and
        // description and skips its per-item loop.
        UpdateDescription(xpathNav);

        Props.SetCollectionProps setProps = GeneralHelper.MakeList<Props.SetCollectionProps>(Props.SET_COLLECTION_PROPS).Find(x => x.id == id);
        minLevel = setProps.minLevel;

        xpathHelper.GoToNext("items");

        XPathNodeIterator infoIter = xpathNav.Select("item");
        foreach (XPathNavigator itemNav in infoIter)
        {
            SetCollectionItem item = new SetCollectionItem();
            // Clone gives each item its own navigator on its item node, so moving it inside
            // SetCollectionItem.Init does not disturb this iterator.
            item.Init(id, this, GeneralHelper.MakeList<Props.SetItemProps>(setProps.itemProps), itemNav.Clone());
            setItems.Add(item);
        }
    }

    public void UpdateDescription(XPathNavigator xpathNav)
    {
        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        name = xpathHelper.GetLang("name");
        description = xpathHelper.GetLang("description");

        // Item nodes are matched to items by position, so they must come in the same order and
        // number as when Init ran; an extra node would index past the list.
        if (setItems.Count > 0)
        {
            xpathHelper.GoToNext("items");
            XPathNodeIterator infoIter = xpathNav.Select("item");
            int i = 0;
            foreach (XPathNavigator itemNav in infoIter)
            {
                setItems[i].UpdateDescription(itemNav.Clone());
                i++;
            }
        }
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        xmlReader.ReadStartElement(GetWritableType());
        foreach (SetCollectionItem item in setItems)
        {
            item.ReadFromXml(xmlReader);
        }
        xmlReader.ReadEndElement();
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        foreach (SetCollectionItem item in setItems)
        {
            item.WriteToXml(xmlWriter);
        }
        xmlWriter.WriteEndElement();
    }

    // Public functions

    // Getters
    public int Index { get { return index; } }
    public string Id { get { return id; } }
    public string Name { get { return name; } }
    public string Description { get { return description; } }
    public string Icon
    {
        get
        {
            // A set with every item unlocked shows its unlocked preview, one with at least one
            // unlocked item shows its locked preview, and one with none shows the
            // not-yet-discovered image; for example 2 of 5 items unlocked gives the "_locked"
            // name.
            if (Unlocked && Main.SetCollectionManager.CurrentSet.Name == name)
            {
                return "sets_preview_" + id + "_unlocked";
            }
            else if (Unlocked)
            {
                return "sets_preview_" + id + "_unlocked";
            }
            else if (Discovered)
            {
                return "sets_preview_" + id + "_locked";
            }
            else
            {
                return "sets_notyetdiscovered";
            }
        }
    }
    public bool Unlocked
    {
        get
        {
            bool allUnlocked = true;
            foreach (SetCollectionItem item in setItems)
            {
                if (!item.Unlocked)
                {
                    allUnlocked = false;
                    break;
                }
            }
            return allUnlocked;
        }
    }
    public bool Discovered
    {
        get
        {
            return NumCollected > 0;
        }
    }
    public bool Viewed
    {
        get
        {
            // Compares unlocked-and-viewed items with all unlocked items, so locked items never
            // make a set unviewed, and a set with no unlocked items reports viewed.
            return setItems.FindAll(x => x.Unlocked && x.Viewed).Count == setItems.FindAll(x => x.Unlocked).Count;
        }
    }

    public void View()
    {
        foreach (SetCollectionItem setItem in setItems)
        {
            setItem.View();
        }
    }

    /// <summary>
    /// Unlocks every item that is still locked, which unlocks the set.
    /// </summary>
    public void Complete()
    {
        foreach (SetCollectionItem setItem in setItems)
        {
            if (!setItem.Unlocked)
            {
                setItem.Unlock();
            }
        }
    }

    public string Requirements
    {
        get
        {
            List<string> reqs = new List<string>();
            // Uses the requirements table at this set's index, not the minLevel taken from the set
            // props; a minLevel of 5 with minSkills 0 yields "Level 5", and both at zero yield an
            // empty string.
            if (0 < Props.SET_REQUIREMENTS[index].minLevel)
            {
                reqs.Add("Level " + Props.SET_REQUIREMENTS[index].minLevel);
            }
            if (0 < Props.SET_REQUIREMENTS[index].minSkills)
            {
                reqs.Add("Master " + Props.SET_REQUIREMENTS[index].minSkills + " Skills");
            }
            return string.Join(", ", reqs.ToArray());
        }
    }
    public int MinLevel { get { return minLevel; } }
    public List<SetCollectionItem> Items
    {
        get { return setItems; }
    }
    public List<SetCollectionItem> UpgradableItems
    {
        get
        {
            return setItems.FindAll(x => x.IsUpgradable);
        }
    }
    public int NumCollected
    {
        get
        {
            return setItems.FindAll(x => x.Unlocked == true).Count;
        }
    }
    public int NumToCollect
    {
        get
        {
            // For example 5 items with 2 unlocked leave 3 to collect.
            return setItems.Count - NumCollected;
        }
    }
}
