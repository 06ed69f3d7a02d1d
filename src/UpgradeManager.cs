/*
 * Builds the upgrade list from each "upgrade" node under "upgrades" in the shared XPath reader,
 * numbered in document order, and then serves lookups by type string that return the first match.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.XPath;

public class UpgradeManager {

	List<Upgrade> upgrades = new List<Upgrade>();

	public UpgradeManager() {
		InitUpgrades();
	}

	public void InitUpgrades()
	{
		// Clearing first makes a repeated call rebuild the list instead of appending duplicates.
		upgrades.Clear();
		Main.XPath.Reset();
		Main.XPath.GoToNext("upgrades");
		XPathNodeIterator upgradeList = Main.XPath.Nav.Select("upgrade");
		int counter = 0;
		foreach(XPathNavigator navigator in upgradeList)
		{
			Upgrade u = new Upgrade(counter++);
			// The clone detaches from the iterator, whose navigator moves on each step.
			u.Init(navigator.Clone());
			upgrades.Add(u);
		}
	}



	public Upgrade GetUpgrade(string type)
	{
		return upgrades.Find(x=>x.Type == type);
	}

	public StatSummary CreateUpgradeSummary()
	{
		StatSummary summary = new StatSummary();
		summary.Damage += Main.WeaponManager.CurrentWeapon.Damage;
		
		return summary;
	}
	
	public List<Upgrade> Upgrades
	{
		get {return upgrades;}
	}
	public Upgrade UpgradeByType(string type)
	{
		// Throws when nothing matches, because the array is then empty.
		return UpgradesByType(type)[0];
	}
	public Upgrade[] UpgradesByType(params string[] types)
	{
		List<Upgrade> u = new List<Upgrade>();
		foreach(string type in types)
		{
			// Unmatched types are logged and skipped, so the result can be shorter than types.
			Upgrade up = upgrades.Find(x => x.Type == type);
			if(up != null)
			{
				u.Add(up);
			} else
			{
				Debug.LogError("Cant find upgrade " + type + "! Check spelling of type!");
			}
		}
		return u.ToArray();
	}
}
