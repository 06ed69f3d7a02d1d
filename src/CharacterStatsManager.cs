/*
 * Owns the player's experience level and the list of character attributes, and turns attribute
 * progress into combat and loot stats. The constructor builds the attributes from the
 * characterAttributes XML section, registers itself for saving, then hooks level-ups so they grant
 * skill points. Saving writes experience plus one child per attribute, and loading reads them back
 * in the same list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

public class CharacterStatsManager : Writable
{
	const string KEY_EXPERIENCE = "experience";
	
	public CharacterLevel Level = new CharacterLevel(0);

	private List<CharacterAttribute> attributes = new List<CharacterAttribute>();

	public CharacterStatsManager()
	{
		Init();

		Main.SaveGame.AddToSaves(this);

		Level.levelUp += LevelUp;
	}
	
	/*
	 * If the player gets to a new level, then he should get
	 * skill points
	 */
	private void LevelUp(int levels)
	{
		// levels can exceed one when a single experience gain crosses several thresholds.
		Main.PlayerStats.SkillPoints += levels * Props.SKILL_POINTS_PER_LEVEL;
	}

	private void Init()
	{
		attributes.Clear();

		Main.XPath.Reset();
		Main.XPath.GoToNext("characterAttributes");

		XPathNodeIterator iterator = Main.XPath.Nav.Select("attribute");
		int index = 0;
		// The index follows document order and picks the matching Props entry, so the XML and the
		// Props table must list attributes in the same order.
		foreach (XPathNavigator attribute in iterator) {
			CharacterAttribute characterAttribute = new CharacterAttribute(index++);
			characterAttribute.Init(attribute.Clone());

			attributes.Add(characterAttribute);
		}
	}

	public void UpdateDescriptions()
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("characterAttributes");

		XPathNodeIterator iterator = Main.XPath.Nav.Select("attribute");
		int index = 0;
		foreach (XPathNavigator attribute in iterator) {
			// This is a positional lookup that assumes the same attributes, in the same order, as
			// Init built.
			attributes[index].UpdateDescription(attribute);
			index++;
		}
	}

	public List<CharacterAttribute> Attributes {
		get {
			return attributes;
		}
	}

	public CharacterAttribute GetAttribute(string id)
	{
		// Find returns null when no attribute has the id, so the stat getters below need
		// attributes with the ids damage, speed, health and greed.
		CharacterAttribute attribute = attributes.Find(x => x.Id == id);

		return attribute;
	}

	public StatSummary CreateStatsSummary()
	{
		return new StatSummary{Armor=Armor,Damage=Damage,CritChance=CritChance,Health=Health,SpeedFactor=SpeedFactor,GoldDropFactor=GoldDropFactor,ItemChance=ItemChance};
	}

	/**
	 * Getter for character attributes
	 */
	public float Armor {
		get {
		return 0;
		}
	}

	public float Damage {
		get {
			return this.GetAttribute("damage").Progress * Props.ATTRIBUTES_MAX_DAMAGE;
		}
	}

	public float CritChance {
		get {
			// Damage and speed each supply up to half of the maximum crit chance.
			float damageCrit = this.GetAttribute("damage").Progress * Props.ATTRIBUTES_MAX_CRIT * 0.5f;
			float speedCrit = this.GetAttribute("speed").Progress * Props.ATTRIBUTES_MAX_CRIT * 0.5f;

			return (damageCrit + speedCrit);
		}
	}

	public float Health {
		get {
			return this.GetAttribute("health").Progress * Props.ATTRIBUTES_MAX_HEALTH;
		}
	}

	public float SpeedFactor {
		get {
			return this.GetAttribute("speed").Progress * Props.ATTRIBUTES_MAX_SPEED;
		}
	}

	public float GoldDropFactor {
		get {
			return this.GetAttribute("greed").Progress * Props.ATTRIBUTES_MAX_GOLD_DROP_CHANCE;
		}
	}
	
	public float ItemChance {
		get {
			return this.GetAttribute("greed").Progress * Props.ATTRIBUTES_MAX_ITEM_CHANCE;
		}
	}

	/**
	 * Sets this object up for saving
	 */
	public override void WriteToXml(XmlWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(GetWritableType());
		xmlWriter.WriteStartAttribute(KEY_EXPERIENCE);
		xmlWriter.WriteValue(Level.Experience);
		xmlWriter.WriteEndAttribute();

		foreach(CharacterAttribute attribute in attributes) {
			attribute.WriteToXml(xmlWriter);
		}
		xmlWriter.WriteEndElement();
	}

	public override void ReadFromXml(XmlReader xmlReader)
	{
		// SetExperience raises no levelUp event, so loading a save does not grant skill points
		// again.
		Level.SetExperience(Int32.Parse(xmlReader.GetAttribute(KEY_EXPERIENCE)));

		xmlReader.ReadStartElement(GetWritableType());

		foreach (CharacterAttribute attribute in attributes) {
			attribute.ReadFromXml(xmlReader);
		}

		xmlReader.ReadEndElement();
	}

	public override void Reset()
	{
	}
}
