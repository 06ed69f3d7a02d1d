/*
 * Represents one skill built from two sources: its "skill" node, whose category and type
 * attributes form the Id, and the Props.SKILL_PROPS entry at its index, which supplies mana
 * settings, initial discovery, requirements, prices and the maximum level. upgradeLevel is the
 * central state: zero means not learned, and it also drives the rank, price and mana reduction.
 * Saving writes the id with the progress flags; loading compares ids, logs a mismatch as an order
 * problem and reads the values anyway. Discover marks the skill new until View clears it.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;

public class Skill : Writable, IViewable
{
    private const string KEY_ID = "id";
    private const string KEY_UPGRADELEVEL = "upgradeLevel";
    private const string KEY_DISCOVERED = "discovered";
    private const string KEY_EXECUTED = "executed";
    private const string KEY_NEWITEM = "newItem";

    /// <summary>
    /// Position of the skill in the manager's list and in Props.SKILL_PROPS; the two must follow
    /// the same order.
    /// </summary>
    private int index;
    private string category;
    private string type;
    private string name;
    private string description;
    private string upgradeDescription;
    private int upgradeLevel;
    private bool discovered;
    private bool executed;
    private bool newItem;
    private bool doesCostManaOverTime = true;
    private float manaCost = 0.01f;

    public Skill(int index)
    {
        this.index = index;
    }

    public void Init(XPathNavigator xpathNav)
    {
        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        category = xpathHelper.GetAttribute("category");
        type = xpathHelper.GetAttribute("type");
        UpdateDescription(xpathNav);

        doesCostManaOverTime = Props.SKILL_PROPS[index].doesCostManaOverTime;
        manaCost = Props.SKILL_PROPS[index].manaCost;
        discovered = Props.SKILL_PROPS[index].discovered;
    }

    public void UpdateDescription(XPathNavigator xpathNav)
    {
        XpathHelper xpathHelper = new XpathHelper(xpathNav);
        name = xpathHelper.GetLang("name");
        description = xpathHelper.GetLang("description");
        upgradeDescription = xpathHelper.GetLang("upgrade");
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        xmlWriter.WriteStartAttribute(Skill.KEY_ID);
        xmlWriter.WriteValue(this.Id);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteStartAttribute(Skill.KEY_UPGRADELEVEL);
        xmlWriter.WriteValue(upgradeLevel);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteStartAttribute(Skill.KEY_DISCOVERED);
        xmlWriter.WriteValue(discovered);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteStartAttribute(Skill.KEY_EXECUTED);
        xmlWriter.WriteValue(executed);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteStartAttribute(Skill.KEY_NEWITEM);
        xmlWriter.WriteValue(newItem);
        xmlWriter.WriteEndAttribute();
        xmlWriter.WriteEndElement();
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        string id = xmlReader.GetAttribute(Skill.KEY_ID);
        if (this.Id != id)
        {
            Debug.LogError("Can't match skill Id " + this.Id + ". Wrong order?");
        }
        this.upgradeLevel = int.Parse(xmlReader.GetAttribute(Skill.KEY_UPGRADELEVEL));
        this.discovered = bool.Parse(xmlReader.GetAttribute(Skill.KEY_DISCOVERED));
        this.executed = bool.Parse(xmlReader.GetAttribute(Skill.KEY_EXECUTED));
        this.newItem = bool.Parse(xmlReader.GetAttribute(Skill.KEY_NEWITEM));
        xmlReader.ReadStartElement(GetWritableType());
    }

    // Getters

    public string Id
    {
        // For example category "fire" and type "bolt" give "fire_bolt", the id used in saves and
        // by SkillManager.GetSkill.
        get { return category + "_" + type; }
    }

    public string Category
    {
        get
        {
            return category;
        }
    }

    public string Type
    {
        get
        {
            return type;
        }
    }

    public string Name
    {
        get { return name; }
    }

    public string Description
    {
        get { return description; }
    }

    public string Requirements
    {
        get
        {
            List<string> reqs = new List<string>();
            // Each required skill appears as its name plus the rank title for its minimum rank;
            // entries are joined with -AND- when all must match and with -OR- otherwise, and no
            // requirements give an empty string.
            foreach (Props.SkillReq reqSkill in Props.SKILL_PROPS[index].reqSkills)
            {
                reqs.Add(Main.SkillManager.GetSkill(reqSkill.id).Name + " " + Props.SKILL_RANKS[reqSkill.minRank]);
            }
            string spacer = " -OR- ";
            if (Props.SKILL_PROPS[index].matchAll)
            {
                spacer = " -AND- ";
            }
            return string.Join(spacer, reqs.ToArray());
        }
    }

    public bool Discovered
    {
        get
        {
            return discovered;
        }
    }

    public bool Unlocked
    {
        get
        {
            return upgradeLevel > 0;
        }
    }

    public bool RequirementsMet
    {
        get
        {
            return Main.SkillManager.MatchRequiredSkills(Props.SKILL_PROPS[index].reqSkills, Props.SKILL_PROPS[index].matchAll);
        }
    }

    public bool Learned
    {
        get
        {
            return upgradeLevel > 0;
        }
    }

    public bool Executed
    {
        get
        {
            return executed;
        }
    }

    public bool UpgradeAvailable
    {
        get
        {
            // Needs the skill learned, at least one skill point and a level below the maximum;
            // checking does not spend the point.
            if (Unlocked && Main.PlayerStats.SkillPoints > 0 && upgradeLevel < MaxUpgradeLevel)
            {
                return true;
            }
            return false;
        }
    }

    public string Icon
    {
        get { return "skills_" + category + "_" + type; }
    }

    public string HUDIcon
    {
        get { return "skill_" + category + "_" + type; }
    }

    public string Rank
    {
        get
        {
            // Rank titles are indexed by upgradeLevel, so the loaded rank list needs an entry for
            // every level up to the maximum.
            return Main.SkillManager.Ranks[RankInt];
        }
    }

    public string UpgradeDescription
    {
        get { return upgradeDescription; }
    }

    public int RankInt
    {
        get
        {
            return upgradeLevel;
        }
    }

    public int UpgradeLevel { get { return upgradeLevel; } }

    public int MaxUpgradeLevel { get { return Props.SKILL_PROPS[index].maxUpgradeLevel; } }

    /// <summary>
    /// For example level 2 of a maximum of 4 gives 0.5.
    /// </summary>
    public float UpgradeProgress { get { return (float)UpgradeLevel / (float)MaxUpgradeLevel; } }

    public Color SkillColor
    {
        get
        {
            // Unlearned skills are grey; learned ones take their category colour, with magenta for
            // any unlisted category.
            if (!Learned)
            {
                return new Color(0.6f, 0.6f, 0.6f);
            }
            switch (Category)
            {
                case "fire":
                    return Props.COLOR_EMBLEM_FIRE;
                case "ice":
                    return Props.COLOR_EMBLEM_ICE;
                case "vampire":
                    return Props.COLOR_EMBLEM_VAMPIRE;
                default:
                    return new Color(1f, 0f, 1f);
            }
        }
    }

    public int Price
    {
        get
        {
            // The price list is read at the current level, so at level 0 it gives the cost to
            // learn and at level n the cost of the next upgrade.
            return Props.SKILL_PROPS[index].price[upgradeLevel];
        }
    }

    public void Buy()
    {
        // Buying sets the level to 1 rather than adding to it, and reports the learned skill as an
        // achievement.
        upgradeLevel = 1;
        Main.AchievementManager.Unlocked_Skill();
    }

    public void Upgrade()
    {
        // No bound is checked here; UpgradeAvailable holds the MaxUpgradeLevel check.
        upgradeLevel++;
    }

    public void Equip()
    {
        Main.SkillManager.EquipSkill(index);
    }

    public void Discover(bool learn = false)
    {
        discovered = true;
        // Learning through discovery sets level 1 without the achievement call that Buy makes.
        if (learn)
        {
            upgradeLevel = 1;
        }
        newItem = true;
    }

    public void Execute()
    {
        executed = true;
    }

    public void View()
    {
        newItem = false;
    }

    public bool Viewed
    {
        get
        {
            return !newItem;
        }
    }

    public bool DoesCostManaOverTime { get { return doesCostManaOverTime; } }
    public float ManaCost
    {
        get
        {
            if (!doesCostManaOverTime) return manaCost;

            // Over-time costs shrink with upgrade progress: a cost of 0.1 with savings 0.5 at
            // progress 0.5 saves 0.025 and costs 0.075. Costs that are not over time stay fixed.
            float manaSavedByUpgrade = manaCost * Props.SPELL_MAX_MANA_SAVINGS_THROUGH_UPGRADE * UpgradeProgress;
            float reducedManacost = manaCost - manaSavedByUpgrade;
            return reducedManacost;
        }
    }
    /// <summary>
    /// Uses the unreduced cost, so 0.01 gives 100 casts regardless of upgrades.
    /// </summary>
    public int CastTimesPerFullMana { get { return Mathf.RoundToInt(1f / manaCost); } }
}
