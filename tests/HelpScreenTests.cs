/*
 * Drives the help screen through the in-game pause window and checks what it shows. Each test
 * boots the engine and opens help through OpenHelp. OpenHelp builds level 0, pauses, waits a
 * frame, clicks the pause window's help button and waits another frame before handing back the
 * screen. The first test checks the combo, spell and general entries, the periodic sprite refresh,
 * scrolling and the way back to the pause. The second discovers spells in two different ways
 * before opening help and compares the three resulting entry states.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The help screen opened from the pause window: HelpScreen and HelpScreenItem.
/// </summary>
public class HelpScreenTests : EngineTest
{
	static string Text(string path)
	{
		// Reset runs before every lookup, so each expected string is read from a freshly reset
		// XPath.
		Main.XPath.Reset();
		return Main.XPath.GetLang(path);
	}

	static HelpScreen OpenHelp()
	{
		GameScene.Build(0);
		Game.IngameGui.ClickedPause();
		// The frame lets the pause window become active before its help button is clicked.
		Frames(1);
		Ui.Click(Game.IngameGui.pauseWin.helpButton);
		Frames(1);
		// The help screen is reached through the pause window, which holds the reference to it.
		return Game.IngameGui.pauseWin.helpScreen;
	}

	[Fact]
	public void HelpFromThePauseShowsCombosSpellsAndTipsAndGoesBackToThePause()
	{
		Boot();
		HelpScreen help = OpenHelp();
		PauseWin pause = Game.IngameGui.pauseWin;

		Assert.True(help.gameObject.activeSelf);
		Assert.False(pause.gameObject.activeSelf);
		// The brick wall stays active while help covers the hidden pause window, and goes inactive
		// again after exit.
		Assert.True(pause.brickWall.activeSelf);
		Assert.Equal(Text("tutorials/Uppercut/name"), help.comboItems[3].title.text);
		Assert.Equal(Text("tutorials/Uppercut/action"), help.comboItems[3].action.text);
		// The uppercut needs two button sprites, attack then dash, so its third button slot must
		// be hidden.
		Assert.Equal(new[] { "tutorial_attack_controller", "tutorial_dash_controller" },
			new[] { help.comboItems[3].buttonGraphics[0].spriteName, help.comboItems[3].buttonGraphics[1].spriteName });
		Assert.False(help.comboItems[3].buttonGraphics[2].gameObject.activeSelf);
		// No spell is discovered after a fresh boot, so the first spell entry shows the
		// placeholder label.
		Assert.Equal(Text("labels/notYetDiscovered"), help.skillItems[0].title.text);
		Assert.Equal("help_shrine", help.generalItems[3].helpGraphics.spriteName);
		Assert.Equal(Text("tutorials/ShrineHelp/description"), help.generalItems[3].description.text);
		// A desktop adds the controls block above the parts.
		Assert.Equal(Text("help/HeadlineControls"), help.controlsHeadline.text);

		// The sprites are read again every second of real time, while the game is paused.
		help.comboItems[0].buttonGraphics[0].spriteName = "stale";
		// Waiting 31 frames gives the periodic refresh time to overwrite the planted "stale"
		// sprite name.
		Frames(31);
		Assert.Equal("tutorial_attack_controller", help.comboItems[0].buttonGraphics[0].spriteName);

		Ui.Click(help.skillsButton);
		Frames(60);
		// After 60 frames of scrolling toward the spells block, the panel's y must equal 650 when
		// rounded to whole units.
		Assert.Equal(400 + 250, help.draggablePanel.transform.localPosition.y, 0);

		Ui.Click(help.exitButton);
		Assert.False(help.gameObject.activeSelf);
		Assert.True(pause.gameObject.activeSelf);
		Assert.False(pause.brickWall.activeSelf);
	}

	[Fact]
	public void SpellsShowWhatIsKnownOfThem()
	{
		Boot();
		Skill strike = Main.SkillManager.Skills[1], effect = Main.SkillManager.Skills[0];
		// The true argument gives a fuller discovery: the entry shows its colour, action text and
		// one button sprite. A plain Discover only reveals the name.
		strike.Discover(true);
		effect.Discover();
		HelpScreen help = OpenHelp();
		HelpScreenItem learned = help.skillItems[1], known = help.skillItems[0], unknown = help.skillItems[2];

		Assert.Equal(strike.Name, learned.title.text);
		Assert.Equal(strike.SkillColor, learned.title.color);
		Assert.Equal(Text("tutorials/EmblemStrike/action"), learned.action.text);
		Assert.Equal("tutorial_fire_strike", learned.buttonGraphics[0].spriteName);
		Assert.False(learned.buttonGraphics[1].gameObject.activeSelf);

		Assert.Equal(effect.Name, known.title.text);
		Assert.Equal(string.Empty, known.action.text);
		Assert.False(known.buttonGraphics[0].gameObject.activeSelf);

		Assert.Equal(Text("labels/notYetDiscovered"), unknown.title.text);
		Assert.False(unknown.helpGraphics.gameObject.activeSelf);
		// An unknown spell hides the parent of its button row, not just the individual button
		// sprites.
		Assert.False(unknown.buttonGraphics[0].transform.parent.gameObject.activeSelf);
	}
}
