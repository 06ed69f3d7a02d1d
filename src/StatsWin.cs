/*
 * Fills the stats window with the player's current values. Show builds a stat summary from the
 * Dwarf prefab. Each stat's caption and formatted value come from the statsWin language node and
 * are written into paired child labels.
 */
using UnityEngine;
using System.Xml.XPath;

public class StatsWin : MonoBehaviour
{
	#region Fields
	public ButtonHandler backButton;
	#endregion

	public void Show()
	{
		actValues();
	}

	public void Hide()
	{
	}

	void actValues()
	{
		GameObject player = (GameObject)Resources.Load("Models/Units/Player/Dwarf/Dwarf");
		player.GetComponent<Player>().collectComponents();
		StatSummary stat = player.GetComponent<Player>().CreateStatSummary(false);

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[] { "statsWin" });

		fillText("Damage", stat.Damage);
		fillText("Crit", stat.CritChance*100);
		fillText("Dodge", stat.DodgeChance*100);
		fillText("Health", stat.Health);
		fillText("OrbHealth", stat.OrbHealthFactor*100);
		// Speed and gold drop are multipliers around 1, so a value of 1.25 is shown as 25.
		fillText("Speed", ((stat.SpeedFactor-1)*100));
		fillText("DamageReflect", stat.DamageReflectFactor*100);
		fillText("GoldDrop", ((stat.GoldDropFactor-1)*100));
		backButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("backButton");
	}

	void fillText(string name, float val)
	{
		// Rounds to three decimals, then prints whole numbers plainly and others with one decimal,
		// so 12.3456 becomes 12.346 and then 12.3.
		var tempVal = Mathf.Round(val * 1000f) / 1000f;
		string value = tempVal % 1 == 0 ? tempVal + "" : tempVal.ToString("n1");
		UILabel label;
		// A missing child label or text node is caught and logged with the stat name; any caption
		// set before the failure stays.
		try {
			label = transform.FindChild(name + "Label").GetComponent<UILabel>();;
			XPathNodeIterator iter = Main.XPath.Nav.Select("attribute[@type = '" + name + "']/label/text[@lang = '" + XpathHelper.language + "']");
			iter.MoveNext();
			string text = iter.Current.Value;
			label.text = text;
			label = transform.FindChild(name + "Value").GetComponent<UILabel>();;
			iter = Main.XPath.Nav.Select("attribute[@type = '" + name + "']/value/text[@lang = '" + XpathHelper.language + "']");
			iter.MoveNext();
			text = iter.Current.Value;
			label.text = Main.XPath.ReplaceText(text, new object[]{value});
		} catch {
			Debug.LogError(name + " not found");
		}
	}
}
