/*
 * Builds every set from the "set" nodes of the shared Main.XPath document when constructed,
 * numbering them by position, and registers itself with the save game. Saved state is the current
 * set index as an attribute, followed by each set's element in list order.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;

public class SetCollectionManager : Writable, IViewable
{
    private const string KEY_CURRENTSET = "currentSet";

    private int currentSetIndex;
    private List<SetCollection> setCollections = new List<SetCollection>();

    public SetCollectionManager()
    {
        InitSets();
        Debug.Log("Sets inited.");

        // ReadFromXml only fills sets that already exist, so the list is built before the manager
        // is handed to the save game.
        Main.SaveGame.AddToSaves(this);
        Debug.Log("Sets loaded.");
    }

    private void InitSets()
    {
        setCollections.Clear();

        Main.XPath.Reset();
        Main.XPath.GoToNext("sets");

        XPathNodeIterator iter = Main.XPath.Nav.Select("set");
        int i = 0;
        foreach (XPathNavigator setNav in iter)
        {
            // The running counter makes each set's Index equal to its list position, which Equip
            // and CurrentSet depend on.
            SetCollection set = new SetCollection(i++);
            set.Init(setNav.Clone());
            setCollections.Add(set);
        }
    }

    public void UpdateDescriptions()
    {
        Main.XPath.Reset();
        Main.XPath.GoToNext("sets");

        XPathNodeIterator iter = Main.XPath.Nav.Select("set");
        int i = 0;
        foreach (XPathNavigator setNav in iter)
        {
            setCollections[i].UpdateDescription(setNav.Clone());
            i++;
        }
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        // The saved index is stored as read, and CurrentSet uses it directly to index the list.
        currentSetIndex = int.Parse(xmlReader.GetAttribute(KEY_CURRENTSET));
        xmlReader.ReadStartElement(GetWritableType());
        foreach (SetCollection set in setCollections)
        {
            set.ReadFromXml(xmlReader);
        }
        xmlReader.ReadEndElement();
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        xmlWriter.WriteStartAttribute(KEY_CURRENTSET);
        xmlWriter.WriteValue(currentSetIndex);
        xmlWriter.WriteEndAttribute();

        foreach (SetCollection set in setCollections)
        {
            set.WriteToXml(xmlWriter);
        }
        xmlWriter.WriteEndElement();
    }

    // Public functions

    // Getters
    public int SetCount { get { return setCollections.Count; } }
    public bool Viewed
    {
        get
        {
            return setCollections.FindAll(x => x.Viewed).Count == setCollections.Count;
        }
    }

    /// <summary>
    /// View does nothing at this level; Viewed is true only when each set's own Viewed is true.
    /// </summary>
    public void View() { }

    public SetCollection GetSet(int num)
    {
        return setCollections[num];
    }
    public SetCollection CurrentSet
    {
        get { return setCollections[currentSetIndex]; }
    }

    public void Equip(SetCollection set)
    {
        currentSetIndex = set.Index;
    }

    public SetCollection[] Collections
    {
        // ToArray returns a new array, so callers cannot add or remove sets, though the set
        // objects themselves are shared.
        get { return setCollections.ToArray(); }
    }
}
