/*
 * Describes one upgrade kind, identified by a type string read from XML, and formats its values
 * for display. Init must run before Type or GetValueString give a meaningful result.
 */
using UnityEngine;
using System.Xml.XPath;

public class Upgrade : Writable
{
    public const string ARMOR = "armor";
    public const string DAMAGE = "damage";
    public const string SPEED = "speed";
    public const string ATTACKSPEED = "attackspeed";
    public const string CRITICALATTACK = "critical";
    public const string DODGE = "dodge";
    public const string DAMAGEREFLECT = "damagereflect";

    private int index;
    private string type;
    private string name;

    private static System.Collections.Generic.Dictionary<string, int> px;

    private const string KEY_TYPE = "type";

    public Upgrade(int index)
    {
        this.index = index;
    }

    public void Init(XPathNavigator xpathNav)
    {
        XpathHelper helper = new XpathHelper(xpathNav);

        type = helper.GetAttribute(KEY_TYPE);
    }

    public int Index
    {
        get { return index; }
    }

    public string Name
    {
        get { return name; }
    }

    public string Type
    {
        get { return type; }
    }

    /// <summary>
    /// Speed and attack speed show as a signed percentage only when positive, so 0.25 gives "+25%",
    /// and otherwise as an empty string. Critical, dodge and reflect show as a plain percentage.
    /// Armor, damage and any other type show the raw number.
    /// </summary>
    public string GetValueString(float value)
    {
        switch (type)
        {
            case SPEED:
                return (value > 0) ? "+" + (100 * value).ToString() + "%" : string.Empty;
            case ATTACKSPEED:
                return (value > 0) ? "+" + (100 * value).ToString() + "%" : string.Empty;
            case CRITICALATTACK:
                return (100 * value).ToString() + "%";
            case DODGE:
                return (100 * value).ToString() + "%";
            case DAMAGEREFLECT:
                return (100 * value).ToString() + "%";
            default:
                return value.ToString();
        }
    }
}
