/*
 * Loads the rank titles and all skills from the "skills" section of Main.XPath when constructed,
 * numbering skills by position, and registers itself with the save game. Saved state is the
 * current skill index followed by each skill in list order. EquipSkill changes the current skill
 * and notifies skillEquipped, and MatchRequiredSkills evaluates the requirement lists that Skill
 * passes in.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

public class SkillManager : Writable, IViewable
{
    private const string KEY_CURRENTSKILL = "currentSkill";

    public SkillManager.SkillEventDelegate skillEquipped;
    private int currentSkillIndex;
    private List<string> ranks = new List<string>();
    private List<Skill> skills = new List<Skill>();

    public delegate void SkillEventDelegate(Skill skill);

    public SkillManager()
    {
        InitSkills();
        Main.SaveGame.AddToSaves(this);
    }

    public void InitSkills()
    {
        skills.Clear();

        Main.XPath.Reset();
        Main.XPath.GoToNext("skills");

        // Rank titles are kept in document order and are later indexed by a skill's upgrade level.
        XPathNodeIterator titleIter = Main.XPath.Nav.Select("rank");
        foreach (XPathNavigator titleNav in titleIter)
        {
            XpathHelper xpathHelper = new XpathHelper(titleNav);
            ranks.Add(xpathHelper.GetLang("name"));
        }

        XPathNodeIterator iter = Main.XPath.Nav.Select("skill");
        int i = 0;
        foreach (XPathNavigator skillNav in iter)
        {
            // The counter makes each skill's index match both its list position and its
            // Props.SKILL_PROPS entry.
            Skill skill = new Skill(i++);
            skill.Init(skillNav.Clone());
            skills.Add(skill);
        }
    }

    public void UpdateDescriptions()
    {
        Main.XPath.Reset();
        Main.XPath.GoToNext("skills");

        XPathNodeIterator iter = Main.XPath.Nav.Select("skill");
        int i = 0;
        foreach (XPathNavigator skillNav in iter)
        {
            skills[i].UpdateDescription(skillNav);
            i++;
        }
    }

    public override void WriteToXml(XmlWriter xmlWriter)
    {
        xmlWriter.WriteStartElement(GetWritableType());
        xmlWriter.WriteStartAttribute(SkillManager.KEY_CURRENTSKILL);
        xmlWriter.WriteValue(this.currentSkillIndex);
        xmlWriter.WriteEndAttribute();

        foreach (Skill skill in skills)
        {
            skill.WriteToXml(xmlWriter);
        }
        xmlWriter.WriteEndElement();
    }

    public override void ReadFromXml(XmlReader xmlReader)
    {
        this.currentSkillIndex = int.Parse(xmlReader.GetAttribute(SkillManager.KEY_CURRENTSKILL));
        xmlReader.ReadStartElement(GetWritableType());
        foreach (Skill skill in skills)
        {
            skill.ReadFromXml(xmlReader);
        }
        xmlReader.ReadEndElement();
    }

    #region Public functions

    public List<string> Ranks
    {
        get { return ranks; }
    }

    public List<Skill> Skills
    {
        get { return skills; }
    }

    public Skill CurrentSkill
    {
        get { return skills[currentSkillIndex]; }
    }

    public void EquipSkill(int index)
    {
        currentSkillIndex = index;
        // The event fires only when something has subscribed.
        if (skillEquipped != null && CurrentSkill != null)
        {
            skillEquipped(CurrentSkill);
        }
    }

    public Skill GetSkill(string id)
    {
        // Returns null when no skill has that id.
        return skills.Find(x => x.Id == id);
    }

    public bool MatchRequiredSkills(Props.SkillReq[] reqSkills, bool matchAll)
    {
        int meet = 0;
        // A requirement counts as met when the named skill's current rank reaches its minimum
        // rank.
        foreach (Props.SkillReq reqSkill in reqSkills)
        {
            if (GetSkill(reqSkill.id).RankInt >= reqSkill.minRank)
            {
                meet++;
            }
        }
        // For example, with two requirements of which one is met, matchAll gives false and
        // any-match gives true; an empty list passes in both modes.
        if (matchAll && meet == reqSkills.Length)
        {
            return true;
        }
        else if (!matchAll && meet > 0)
        {
            return true;
        }
        else if (reqSkills.Length == 0)
        {
            return true;
        }
        return false;
    }

    public void View() { }

    public bool Viewed
    {
        get
        {
            // True only when each skill has been viewed; View itself does nothing here, so skills
            // are viewed one by one.
            return skills.FindAll(x => x.Viewed).Count == skills.Count;
        }
    }

    #endregion
}
