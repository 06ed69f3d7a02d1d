/*
 * Shows the player's gold, skill points and keys, each in a normal and a highlight label that
 * always get the same text.
 */
using UnityEngine;

public class GoldBar : MonoBehaviour {
	public GameObject gold;
	public GameObject skillPoints;

	public UILabel goldLabel;
	public UILabel goldLabelHiLite;
	public UILabel skillPointsLabel;
	public UILabel skillPointsLabelHiLite;
	public UILabel keysLabel;
	public UILabel keysLabelHiLite;

	void Start () {
		UpdateAll();
	}
	
	public void UpdateGold() {
		goldLabelHiLite.text = goldLabel.text = "" + Main.PlayerStats.Money;
	}
	
	public void UpdateSkillPoints() {
		skillPointsLabelHiLite.text = skillPointsLabel.text = "" + Main.PlayerStats.SkillPoints;
	}
	
	public void UpdateKeys() {
		keysLabelHiLite.text = keysLabel.text = "" + Main.PlayerStats.Keys;
	}

	public void UpdateAll() {
		UpdateGold();
		UpdateSkillPoints();
		UpdateKeys();
	}
}
