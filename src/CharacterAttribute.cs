/*
 * Holds one character attribute whose value is its table base plus the points spent on it. Init
 * takes id, base and max from the Props entry at the constructor's index and the name from XML,
 * then derives the value. Every change to spent points goes through Calculate. Only id and spent
 * points are saved, so loading rebuilds the value by recomputing it.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.XPath;

public class CharacterAttribute : Writable
{
	const string KEY_ID = "id";
	const string KEY_spentPoints = "spentPoints";

	private int index;
	private string id;
	private string name;
	private int baseValue;
	private int spentPoints;
	private int currentValue;
	private int maxValue = 100;

	public CharacterAttribute(int index)
	{
		this.index = index;
	}

	public void Init(XPathNavigator xpathNav)
	{
		UpdateDescription(xpathNav);

		id = Props.CHARACTER_ATTRIBUTES_PROPS[index].id;
		baseValue = Props.CHARACTER_ATTRIBUTES_PROPS[index].baseValue;
		maxValue = Props.CHARACTER_ATTRIBUTES_PROPS[index].maxValue;

		Calculate();
	}

	public void UpdateDescription(XPathNavigator xpathNav)
	{
		XpathHelper xpath = new XpathHelper(xpathNav);

		name = xpath.GetLang("name");
	}

	public override void WriteToXml(XmlWriter xmlWriter)
	{
		xmlWriter.WriteStartElement(GetWritableType());
		xmlWriter.WriteStartAttribute(KEY_ID);
		xmlWriter.WriteValue(Id);
		xmlWriter.WriteEndAttribute();
		xmlWriter.WriteStartAttribute(KEY_spentPoints);
		xmlWriter.WriteValue(SpentPoints);
		xmlWriter.WriteEndAttribute();
		xmlWriter.WriteEndElement();
	}

	public override void ReadFromXml(XmlReader xmlReader)
	{
		string attributeId = xmlReader.GetAttribute(KEY_ID);

		// A mismatch is only logged and the spent points are still applied, so saved attributes
		// must come in the same order as the table.
		if (Id != attributeId) {
			Debug.LogError("Can't match attribute Id " + Id + ". Wrong order?");
		}

		// Going through the private setter recomputes the current value.
		SpentPoints = int.Parse(xmlReader.GetAttribute(KEY_spentPoints));

		xmlReader.ReadStartElement(GetWritableType());
	}

	public override void Reset()
	{
		Calculate();
	}

	public void Upgrade()
	{
		spentPoints++;

		Calculate();

		// The equality check fires the achievement only on the upgrade that reaches 40 points, not
		// on later ones.
		if (SpentPoints == MaxSpentPoints) {
			Main.AchievementManager.AddValue("ATTRIBUTE_MAXED", 1);
		}
	}

	public string Id {
		get {
			return id;
		}
	}

	public string Name {
		get {
			return name;
		}
	}

	public string Icon {
		get {
			return "attributeicon_" + id;
		}
	}

	public int Value {
		get {
			return currentValue;
		}
	}

	public int StartValue {
		get {
			return baseValue;
		}
	}

	public int MaxValue {
		get {
			return maxValue;
		}
	}

	public int SpentPoints {
		get {
			return spentPoints;
		}

		private set {
			spentPoints = value;

			Calculate();
		}
	}

	public int MaxSpentPoints {
		get {
			return 40;
		}
	}

	public float Progress {
		get {
			// this is data from our currently equipped weapon
			int weaponMod= 0;

			foreach (Props.WeaponAttrProps props in Main.WeaponManager.CurrentWeapon.AttributeProps) {
				if (props.attribute_name == this.id) {
					weaponMod = props.attribute_value;
				}
			}
			// Only spent points and the weapon bonus count here, not the base value. For example,
			// base 10, spent 20, weapon bonus 5 and max 100 give 25/100 = 0.25, clamped to 0..1.
			// If several weapon entries name this id, the last one wins.
			return Mathf.Clamp01((float)((currentValue - baseValue) + weaponMod) / (float)maxValue);
		}
	}

	private void Calculate()
	{
		currentValue = baseValue + spentPoints;
	}
}
