/*
 * Drives the Forge screen through its tabs and slots after a boot, checking what each purchase
 * takes from gold or skill points and when it is refused. BuildForge assembles the screen once the
 * screen manager has switched to the Forge, and Open selects a tab and returns that panel's slots
 * in index order. Each test clicks buttons, then reads both the game state in Main and the slots'
 * labels and button visibility; the last test requires a restart from the save to give back the
 * same progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Forge: attributes, weapons, skills and armour sets bought and equipped through
/// their slots, and what the screens change coming back from the save after a fresh start.
/// </summary>
public class ForgeTests : EngineTest
{
	/// <summary>The Forge scene: UI camera, tabs with their "!" markers, gold bar and the four panels.</summary>
	private static ForgeScreen BuildForge()
	{
		Ui.Camera();
		ForgeScreen forge = new GameObject("Forge").AddComponent<ForgeScreen>();
		forge.characterPanel = Ui.Panel<CharacterSlotManager>(forge.transform, Ui.Template<CharacterAttributeSlot>());
		forge.weaponPanel = Ui.Panel<WeaponSlotManager>(forge.transform, Ui.Template<WeaponItemSlot>());
		forge.skillsPanel = Ui.Panel<SkillsSlotManager>(forge.transform, Ui.Template<SkillItemSlot>());
		forge.setsPanel = Ui.Panel<SetsSlotManager>(forge.transform, Ui.Template<SetItemSlot>());
		Ui.Fill(forge);
		foreach (ButtonHandler tab in new[] { forge.characterTab, forge.weaponsTab, forge.skillsTab, forge.setsTab })
			Ui.Fill(tab.gameObject.AddComponent<Exclamation>());
		// Two frames let the new components run their start-up before any click reaches them.
		Frames(2);
		return forge;
	}

	/// <summary>
	/// Clicks the tab and waits a frame for the panel, then collects its slots, inactive ones
	/// included, sorted by Index so callers can pick a slot by position.
	/// </summary>
	private static T[] Open<T>(ButtonHandler tab, ItemSlotManager panel) where T : ItemSlot
	{
		Ui.Click(tab);
		Frames(1);
		return panel.GetComponentsInChildren<T>(true).OrderBy(slot => slot.Index).ToArray();
	}

	[Fact]
	public void SkillPointsRaiseAnAttributeUpToItsMaximumAndNothingWithoutPoints()
	{
		Boot();
		// 41 points: 40 fill the first attribute to its 40/40 maximum, and one is left to show the
		// second attribute can still be raised.
		Main.PlayerStats.AddSkillpoints(41);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
		ForgeScreen forge = BuildForge();
		CharacterAttributeSlot[] slots = forge.characterPanel.GetComponentsInChildren<CharacterAttributeSlot>(true);
		CharacterAttribute damage = Main.CharacterStatsManager.Attributes[0];
		float before = Main.CharacterStatsManager.Damage;

		// The 41st click meets a full attribute and is refused, so one point remains.
		for (int i = 0; i < 41; i++) Ui.Click(slots[0].upgradeButton);
		Assert.Equal(40, damage.SpentPoints);
		Assert.Equal("40/40", slots[0].progressLabel.text);
		Assert.True(Main.CharacterStatsManager.Damage > before);
		Assert.Equal(1, Main.PlayerStats.SkillPoints);
		Assert.False(slots[0].upgradeButton.gameObject.activeSelf);

		Ui.Click(slots[1].upgradeButton);
		Assert.Equal(1, Main.CharacterStatsManager.Attributes[1].SpentPoints);
		Assert.Equal("0", forge.goldBar.skillPointsLabel.text);
		Assert.All(slots, slot => Assert.False(slot.upgradeButton.gameObject.activeSelf));
		Ui.Click(slots[2].upgradeButton);
		Assert.Equal(0, Main.CharacterStatsManager.Attributes[2].SpentPoints);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void WeaponIsBoughtAtItsLevelWithGoldUpgradedToTheMaximumAndEquipped()
	{
		Boot();
		Main.CharacterStatsManager.Level.Add(2500);
		// The mace costs 2000, leaving the 900 that three hammer upgrades use up; the 2500
		// experience lifts the player to the mace's level 3.
		Main.PlayerStats.AddMoney(2000 + 900);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
		ForgeScreen forge = BuildForge();
		WeaponItemSlot[] slots = Open<WeaponItemSlot>(forge.weaponsTab, forge.weaponPanel);
		WeaponItemSlot hammer = slots[0], mace = slots[1];

		Ui.Click(mace.upgradeButton);
		Assert.True(mace.Item.Unlocked);
		Assert.Equal(mace.Item, Main.WeaponManager.CurrentWeapon);
		Assert.Equal("900", forge.goldBar.goldLabel.text);
		Assert.True(hammer.equipButton.gameObject.activeSelf);

		// Three upgrades take the hammer to its maximum, where its damage is the fourth entry of
		// its table and the upgrade button's parent is hidden.
		for (int i = 0; i < 3; i++) Ui.Click(hammer.upgradeButton);
		Assert.Equal(hammer.Item.MaxLevel, hammer.Item.Level);
		Assert.Equal(Props.WEAPON_PROPS[0].damage[3], hammer.Item.Damage);
		Assert.Equal(0, Main.PlayerStats.Money);
		Assert.False(hammer.upgradeButton.transform.parent.gameObject.activeSelf);

		Ui.Click(hammer.equipButton);
		Assert.Equal(hammer.Item, Main.WeaponManager.CurrentWeapon);
		Assert.True(mace.equipButton.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void WeaponIsRefusedBelowItsLevelAndWithTooLittleGold()
	{
		Boot();
		// 2000 is the mace's price, so only the level can refuse this first attempt.
		Main.PlayerStats.AddMoney(2000);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
		ForgeScreen forge = BuildForge();
		WeaponItemSlot mace = Open<WeaponItemSlot>(forge.weaponsTab, forge.weaponPanel)[1];

		Assert.Equal(Props.LABEL_UnlocksAtLevel.Replace("{0}", "3"), mace.descriptionLabel.text);
		Ui.Click(mace.upgradeButton);
		Assert.False(mace.Item.Unlocked);
		Assert.Equal(2000, Main.PlayerStats.Money);

		// Now at the level but one gold short, the second attempt is refused on price, shown in
		// red.
		Main.CharacterStatsManager.Level.Add(2500);
		Main.PlayerStats.TakeMoney(1);
		// Leaving and reopening the weapons tab rebuilds the slots, so the label now shows the
		// description.
		Ui.Click(forge.characterTab);
		mace = Open<WeaponItemSlot>(forge.weaponsTab, forge.weaponPanel)[1];
		Assert.Equal(mace.Item.Description, mace.descriptionLabel.text);
		Ui.Click(mace.upgradeButton);
		Assert.False(mace.Item.Unlocked);
		Assert.Equal(1999, Main.PlayerStats.Money);
		Assert.Equal(Props.COLOR_RED, mace.priceLabel.color);
	}

	/// <summary>The emblem the player picks up in a level discovers its skills.</summary>
	private static void PickUpEmblem(string name)
	{
		CollectableBuff emblem = new GameObject("Emblem").AddComponent<CollectableBuff>();
		emblem.xmlPopupName = name;
		// A frame lets the pickup start up before Discover, which must return true for the test to
		// go on.
		Frames(1);
		Assert.True(emblem.Discover());
	}

	[Fact]
	public void SkillIsDiscoveredBoughtUpgradedToMeetARequirementAndEquipped()
	{
		Boot();
		PickUpEmblem("emblemIce");
		// 1800 gold is exactly what two ice effect upgrades and the ice strike take, as the 0
		// label afterwards shows.
		Main.PlayerStats.AddMoney(500 + 300 + 1000);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
		ForgeScreen forge = BuildForge();
		SkillItemSlot[] slots = Open<SkillItemSlot>(forge.skillsTab, forge.skillsPanel);
		// With only the ice emblem found, slot 0 stays undiscovered while slots 3 and 4 hold the
		// ice skills.
		SkillItemSlot effect = slots[3], strike = slots[4];
		Skill iceEffect = Main.SkillManager.GetSkill("ice_effect"), iceStrike = Main.SkillManager.GetSkill("ice_strike");

		Assert.Equal(Props.LABEL_NotYetDiscovered, slots[0].nameLabel.text);
		Assert.Equal(iceStrike.Name, strike.nameLabel.text);
		Assert.Equal(Props.LABEL_Requires + " " + iceStrike.Requirements, strike.requirementsLabel.text);
		// The strike requires more ice effect upgrades, so it is refused until the effect reaches
		// level 2, when its requirements label empties.
		Ui.Click(strike.upgradeButton);
		Assert.False(iceStrike.Unlocked);

		Ui.Click(effect.upgradeButton);
		Ui.Click(effect.upgradeButton);
		Assert.Equal(2, iceEffect.UpgradeLevel);
		Assert.Equal("", strike.requirementsLabel.text);
		Ui.Click(strike.upgradeButton);
		Assert.True(iceStrike.Unlocked);
		Assert.Equal("0", forge.goldBar.goldLabel.text);

		// With the gold spent, a further effect upgrade is refused.
		Ui.Click(effect.upgradeButton);
		Assert.Equal(2, iceEffect.UpgradeLevel);

		Ui.Click(strike.equipButton);
		Assert.Equal(iceStrike, Main.SkillManager.CurrentSkill);
		Assert.True(effect.equipButton.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void CollectedSetIsEquippedAndTheDwarfWearsItInTheNextLevel()
	{
		Boot();
		SetCollection desert = Main.SetCollectionManager.GetSet(1), templer = Main.SetCollectionManager.GetSet(2);
		// The desert set is complete and can be equipped; the templer set has one item, so it asks
		// for the rest and offers no equip.
		desert.Items.ForEach(item => item.Unlock());
		templer.Items[0].Unlock();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
		ForgeScreen forge = BuildForge();
		SetItemSlot[] slots = Open<SetItemSlot>(forge.setsTab, forge.setsPanel);

		Assert.False(slots[0].equipButton.gameObject.activeSelf);
		Assert.Equal(Ui.Text("labels/collectMoreItems", templer.NumToCollect), slots[2].descrLabel.text);
		Assert.False(slots[2].equipButton.gameObject.activeSelf);
		Assert.Equal(Props.LABEL_NotYetDiscovered, slots[3].nameLabel.text);
		// Equipping the desert set moves the worn set away from slot 0, whose equip button then
		// shows.
		Ui.Click(slots[1].equipButton);
		Assert.Equal(desert, Main.SetCollectionManager.CurrentSet);
		Assert.True(slots[0].equipButton.gameObject.activeSelf);
		Assert.Equal(desert.Description, slots[1].descrLabel.text);

		Ui.Click(forge.exitButton);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Going on through the level menu to the Game scene lets a new PlayerAppearance read the
		// chosen set.
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		PlayerAppearance dwarf = new GameObject("Player").AddComponent<PlayerAppearance>();
		dwarf.weaponBone = new GameObject("WeaponBone").transform;
		// One mesh per collection, named after its id; after a frame only the worn set's mesh is
		// active and textured.
		dwarf.playerMesh = Main.SetCollectionManager.Collections.Select(set => new GameObject("model_" + set.Id).AddComponent<SkinnedMeshRenderer>()).ToArray();
		foreach (SkinnedMeshRenderer mesh in dwarf.playerMesh) mesh.sharedMaterial = new Material(Shader.Find("Standard"));
		Frames(1);
		Assert.Equal(new[] { "model_desert" }, dwarf.playerMesh.Where(mesh => mesh.gameObject.activeSelf).Select(mesh => mesh.name));
		Assert.Equal("texture_desert", dwarf.playerMesh[1].sharedMaterial.mainTexture.name);
		Assert.DoesNotContain("Exception", Log);
	}

	/// <summary>
	/// Joins money, points, keys, fragments, level progress, attribute, weapon, skill and set state
	/// and the global statistics into one string, so a whole progress compares in a single
	/// assertion.
	/// </summary>
	private static string Progress()
	{
		PlayerStats stats = Main.PlayerStats;
		return string.Join(" ", stats.Money, stats.SkillPoints, stats.Keys, stats.RuneFragments, stats.UnlockedLevel, string.Join(",", stats.VictoriesPerLevel),
			string.Join(",", Main.CharacterStatsManager.Attributes.Select(a => a.SpentPoints)),
			string.Join(",", Main.WeaponManager.Weapons.Select(w => w.Level + ":" + w.Unlocked)), Main.WeaponManager.CurrentWeapon.Id,
			string.Join(",", Main.SkillManager.Skills.Select(k => k.UpgradeLevel + ":" + k.Discovered)), Main.SkillManager.CurrentSkill.Id,
			string.Join(",", Main.SetCollectionManager.Collections.SelectMany(set => set.Items).Select(item => item.Unlocked)),
			Main.GlobalStatistic.collectedMoney, Main.GlobalStatistic.totalScore, Main.GlobalStatistic.totalWins);
	}

	[Fact]
	public void WhatChestPickResultsAndForgeChangeComesBackAfterAFreshStart()
	{
		Boot();
		Main.PlayerStats.AddMoney(1000);
		PickUpEmblem("emblemIce");
		// Winning level 1 with every enemy killed leads to the chest pick, whose offers the seed
		// set next holds the same on each run.
		ChestPickTests.WinLevel(1, new Statistic { totalEnemies = 10, killedEnemys = 10 });
		UnityEngine.Random.seed = 5;
		ChestPick chest = ChestPickTests.BuildChestPick(out _);
		foreach (ChestPickItem.PickType type in new[] { ChestPickItem.PickType.SetItem, ChestPickItem.PickType.Skillpoints, ChestPickItem.PickType.Gold })
			Ui.Click(chest.items.First(item => item.pickType == type).button);
		Frames(60);
		Ui.Click(ResultsTests.BuildResults().shopButton);
		ForgeScreen forge = BuildForge();
		Ui.Click(forge.characterPanel.GetComponentsInChildren<CharacterAttributeSlot>()[1].upgradeButton);
		Ui.Click(Open<WeaponItemSlot>(forge.weaponsTab, forge.weaponPanel)[0].upgradeButton);
		SkillItemSlot iceEffect = Open<SkillItemSlot>(forge.skillsTab, forge.skillsPanel)[3];
		Ui.Click(iceEffect.upgradeButton);
		Ui.Click(iceEffect.equipButton);
		Ui.Click(forge.exitButton);
		Assert.Equal("LevelMenu", Application.loadedLevelName);
		string progress = Progress();

		// Ending the run and restoring the default language stand for a new process, so Boot must
		// rebuild everything from the save.
		EngineLoop.EndRun();
		XpathHelper.language = "en";
		Boot();
		Assert.Equal(progress, Progress());
		// The snapshot must hold at least one entry at level 1 that is unlocked or discovered, so
		// the equality is not between two untouched states.
		Assert.Contains("1:True", progress);
		Assert.DoesNotContain("Exception", Log);
		// The only error allowed in the log is the missing AudioClip one.
		Assert.DoesNotContain("Error", Log.Replace("Error: No AudioClip", ""));
	}
}
