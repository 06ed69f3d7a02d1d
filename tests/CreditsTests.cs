/*
 * Builds the credits screen by hand while the Credits screen is current, then checks its entries.
 * Each entry sets the headline, the names and the illustration. An entry changes when the skip
 * button is clicked or when its time runs out. After the last entry, the screen returns to the
 * main menu.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The credits, reached from the main menu.
/// </summary>
public class CreditsTests : EngineTest
{
	[Fact]
	public void CreditsShowEachEntryInTurnAndSkipsThenReturnToTheMainMenu()
	{
		Boot();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Credits);
		CreditsScreen credits = Ui.Add<CreditsScreen>("Credits");
		credits.labelHeadline = Ui.Add<UILabel>("Headline", credits);
		credits.labelNames = Ui.Add<UILabel>("Names", credits);
		credits.backgroundIllu = Ui.Add<UISprite>("Illustration", credits);
		credits.labelContainer = Ui.Add<Transform>("Labels", credits);
		credits.overlay = Ui.Add<UISprite>("Overlay", credits);
		credits.skipButton = Ui.Button("Skip", credits);
		credits.waitTime = 8;
		Frames(1);

		Assert.Equal("A GAME BY\n[000000]Team member 1\nTeam member 2", credits.labelHeadline.text);
		Assert.Equal("game", credits.backgroundIllu.spriteName);
		Ui.Click(credits.skipButton);
		Assert.Equal("PROGRAMMING", credits.labelHeadline.text);
		Assert.Equal("Team member 3\nTeam member 4", credits.labelNames.text);
		Assert.Equal("shaman", credits.backgroundIllu.spriteName);

		// Two names: shown for 8 - 2 seconds, the last half second fading out.
		Frames(5 * 30);
		Assert.Equal("PROGRAMMING", credits.labelHeadline.text);
		// Thirty-two more frames pass the six seconds, so ART has replaced PROGRAMMING.
		Frames(30 + 2);
		Assert.Equal("ART", credits.labelHeadline.text);

		// Three skips from ART land on SOUND, three entries further on.
		for (int i = 0; i < 3; i++)
			Ui.Click(credits.skipButton);
		Assert.Equal("SOUND", credits.labelHeadline.text);
		Assert.Equal("rune", credits.backgroundIllu.spriteName);
		Ui.Click(credits.skipButton);
		Ui.Click(credits.skipButton);
		// Two frames short of two seconds after the last skip the credits scene is still loaded;
		// three frames later the main menu is.
		Frames(2 * 30 - 2);
		Assert.Equal("Credits", Application.loadedLevelName);
		Frames(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
