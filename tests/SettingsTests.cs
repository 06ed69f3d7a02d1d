/*
 * Boot reads the settings, then one test checks that every catalogue has as many entries as its
 * Props array and that each entry has a name. The other switches the language and checks that
 * names and labels are read again.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The settings and text file (Resources/gamesettings) read at start through Main.
/// </summary>
public class SettingsTests : EngineTest
{
	[Fact]
	public void StartFillsEveryCatalogueWithNamedEntries()
	{
		Boot();

		Assert.DoesNotContain("Error", Log);
		Assert.Equal(Props.WEAPON_PROPS.Length, Main.WeaponManager.Weapons.Count);
		Assert.Equal(Props.SKILL_PROPS.Length, Main.SkillManager.Skills.Count);
		Assert.Equal(Props.SET_COLLECTION_PROPS.Length, Main.SetCollectionManager.Collections.Length);
		// The attribute count is fixed at four rather than taken from Props.
		Assert.Equal(4, Main.CharacterStatsManager.Attributes.Count);
		Assert.All(Main.WeaponManager.Weapons, weapon => Assert.False(string.IsNullOrEmpty(weapon.Name)));
		Assert.All(Main.SkillManager.Skills, skill => Assert.False(string.IsNullOrEmpty(skill.Name)));
		Assert.All(Main.SetCollectionManager.Collections, set => Assert.False(string.IsNullOrEmpty(set.Name)));
		Assert.All(Main.CharacterStatsManager.Attributes, attribute => Assert.False(string.IsNullOrEmpty(attribute.Name)));
	}

	[Fact]
	public void LanguageSwitchRereadsNamesAndLabels()
	{
		Boot();
		string[] english = Main.WeaponManager.Weapons.Select(weapon => weapon.Name).ToArray();
		Assert.Equal("Back", Main.XPath.GetLangRoot("labels/BackButton"));

		// Setting the static Language property rereads the texts at once: the asserts that follow
		// run without any frames.
		Options.Language = "de";

		Assert.Equal("Zurück", Main.XPath.GetLangRoot("labels/BackButton"));
		Assert.NotEqual(english, Main.WeaponManager.Weapons.Select(weapon => weapon.Name).ToArray());
		Assert.DoesNotContain("Error", Log);
	}
}
