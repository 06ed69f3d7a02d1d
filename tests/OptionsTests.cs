/*
 * Tests the options screen. Build creates an OptionsScreen and uses reflection to fill each public
 * UILabel, UISprite, UISlider and ButtonHandler field with a child named after the field. It then
 * wires the language selector by hand. The tests click and slide these controls and check
 * Main.Options, the music's AudioSource, the Unity quality level, the language catalogues, the
 * stick layout and the hidden review mode. They read savegame.xml under dataPath to see what Back
 * saves.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The options screen, reached from the main menu.
/// </summary>
public class OptionsTests : EngineTest
{
	/// <summary>Boots and goes to Options as the main menu's button does.</summary>
	private static OptionsScreen Open()
	{
		Boot();
		// The screen change comes before Build, as from the main menu. Build alone is reused after
		// a language apply reloads the scene.
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Options);
		return Build();
	}

	/// <summary>The Options scene's objects.</summary>
	private static OptionsScreen Build()
	{
		OptionsScreen s = Ui.Add<OptionsScreen>("Options");
		// GetFields with no flags returns only public fields, so fields of other types or
		// non-public ones stay unset unless wired below.
		foreach (var field in typeof(OptionsScreen).GetFields())
		{
			if (field.FieldType == typeof(UILabel))
				field.SetValue(s, Ui.Add<UILabel>(field.Name, s));
			else if (field.FieldType == typeof(UISprite))
				field.SetValue(s, Ui.Add<UISprite>(field.Name, s));
			else if (field.FieldType == typeof(UISlider))
				field.SetValue(s, Ui.Add<UISlider>(field.Name, s));
			else if (field.FieldType == typeof(ButtonHandler))
				field.SetValue(s, Ui.Button(field.Name, s));
		}
		// Both audio toggles get a ButtonControl, which the audio test drives through Horizontal.
		s.musicToggle.gameObject.AddComponent<ButtonControl>();
		s.soundToggle.gameObject.AddComponent<ButtonControl>();
		LanguageSelector l = s.languageSelector = Ui.Add<LanguageSelector>("Language", s);
		l.languagePrev = Ui.Button("Prev", l);
		l.languageNext = Ui.Button("Next", l);
		l.languageCurrentLabel = Ui.Add<UILabel>("Current", l);
		l.languageApplyLabel = Ui.Add<UILabel>("ApplyLabel", l);
		l.languageCantApply = Ui.Add<UILabel>("CantApply", l);
		// One frame lets the screen set up its controls before the tests read them.
		Frames(1);
		return s;
	}

	[Fact]
	public void AudioTogglesAndSlidersReachOptionsAndTheMusicAndBackSavesThem()
	{
		OptionsScreen s = Open();
		// The menu music the main menu started plays on.
		Main.SoundManager.PlayMenuMusic();
		// Thirty frames pass before the Music object is found and its volume is expected at 0.5.
		Frames(30);
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.Equal(0.5f, music.volume);
		Assert.Equal("Music", s.musicLabel.text);
		Assert.Equal(0.5f, s.musicSlider.sliderValue);

		// Toggling music off must zero both the slider and the source's volume and hide the check.
		Ui.Click(s.musicToggle);
		Assert.False(Main.Options.MusicEnabled);
		Assert.False(s.musicCheck.gameObject.activeSelf);
		Assert.Equal(0f, s.musicSlider.sliderValue);
		Assert.Equal(0f, music.volume);

		// Moving the slider above 0 turns music back on, with the volume following the slider.
		s.musicSlider.sliderValue = 0.3f;
		Assert.True(Main.Options.MusicEnabled);
		Assert.Equal(0.3f, music.volume);
		// Toggled off and on again, the music comes back at the level it had
		Ui.Click(s.musicToggle);
		Ui.Click(s.musicToggle);
		Assert.Equal(0.3f, s.musicSlider.sliderValue);
		Assert.Equal(0.3f, music.volume);

		// A zero sound slider disables sound. Horizontal(1f) on the toggle's ButtonControl enables
		// it again at 0.1, which is compared to five decimal places because it is a float.
		s.soundSlider.sliderValue = 0f;
		Assert.False(Main.Options.SoundEnabled);
		s.soundToggle.GetComponent<ButtonControl>().Horizontal(1f);
		Assert.True(Main.Options.SoundEnabled);
		Assert.Equal(0.1f, Main.Options.SoundVol, 5);
		Assert.True(s.soundCheck.gameObject.activeSelf);

		// Back loads MainMenu and writes the volumes into savegame.xml as the attributes musicVol
		// 0.3 and soundVol 0.1.
		Ui.Click(s.backButton);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		string save = File.ReadAllText(Path.Combine(dataPath, "savegame.xml"));
		Assert.Contains("musicVol=\"0.3\"", save);
		Assert.Contains("soundVol=\"0.1\"", save);
	}

	[Fact]
	public void QualityBelowFantasticSwitchesTheVignetteOffAndLocksItsToggle()
	{
		OptionsScreen s = Open();
		Assert.Equal("button_pressed", s.qualityFantasticButton.Target.spriteName);
		// The screen's size at its dpi is a phone's
		Assert.Equal(1f, Options.GuiElementScale);

		// Low sets the Unity quality level to MobileLow and swaps the button sprites. It also
		// turns the vignette off and disables its toggle, so a click on it changes nothing.
		Ui.Click(s.qualityLowButton);
		Assert.Equal("MobileLow", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.Equal("button_pressed", s.qualityLowButton.Target.spriteName);
		Assert.Equal("button_dark", s.qualityFantasticButton.Target.spriteName);
		Assert.False(Main.Options.VignetteEnabled);
		Assert.False(s.vignetteToggle.IsEnabled);
		Ui.Click(s.vignetteToggle);
		Assert.False(Main.Options.VignetteEnabled);

		// Back on Fantastic, the toggle is enabled again and a click turns the vignette on.
		Ui.Click(s.qualityFantasticButton);
		Assert.Equal("MobileFantastic", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		Assert.True(s.vignetteToggle.IsEnabled);
		Ui.Click(s.vignetteToggle);
		Assert.True(Main.Options.VignetteEnabled);
		Assert.True(s.vignetteCheck.gameObject.activeSelf);
	}

	[Fact]
	public void LanguageNextAndApplyRereadTheCataloguesAndReloadTheScreen()
	{
		OptionsScreen s = Open();
		LanguageSelector l = s.languageSelector;
		// English weapon names, compared after the apply to show that the catalogues were reread.
		string[] english = Main.WeaponManager.Weapons.Select(weapon => weapon.Name).ToArray();
		Assert.Equal("English", l.languageCurrentLabel.text);

		// Prev from English shows Chinese (CN), and two Next clicks from there show Deutsch.
		Ui.Click(l.languagePrev);
		Assert.Equal("Chinese (CN)", l.languageCurrentLabel.text);
		Ui.Click(l.languageNext);
		Ui.Click(l.languageNext);
		Assert.Equal("Deutsch", l.languageCurrentLabel.text);
		// Only the selection changes: the can't-apply note appears in German, while
		// Options.Language stays en until Apply.
		Assert.Equal("Die Sprache lässt sich nur im Hauptmenü ändern.", l.languageCantApply.text);
		Assert.Equal("en", Options.Language);

		// Apply sets de, rereads the weapon names and reloads Options, destroying this screen, so
		// a new one is built to read the German labels.
		Ui.Click(s.languageApply);
		Assert.Equal("de", Options.Language);
		Assert.NotEqual(english, Main.WeaponManager.Weapons.Select(weapon => weapon.Name).ToArray());
		Assert.Equal("Options", Application.loadedLevelName);
		Assert.True(s == null);

		s = Build();
		Assert.Equal("Deutsch", s.languageSelector.languageCurrentLabel.text);
		Assert.Equal("Musik", s.musicLabel.text);
	}

	[Fact]
	public void StickLayoutButtonsSetTheStoredLayout()
	{
		OptionsScreen s = Open();
		// Fixed is the stick layout right after boot.
		Assert.Equal("button_pressed", s.analogStickFixed.Target.spriteName);

		Ui.Click(s.analogStickDetached);

		Assert.False(Main.Options.AnalogStickIsFixed);
		Assert.Equal("button_dark", s.analogStickFixed.Target.spriteName);
		Assert.Equal("button_pressed", s.analogStickDetached.Target.spriteName);
	}

	[Fact]
	public void SixTapsRevealTheReviewModeWhichGrantsProgress()
	{
		OptionsScreen s = Open();
		Assert.False(s.cheatButton.gameObject.activeSelf);

		// Five taps leave the review-mode button hidden, and the sixth reveals it.
		for (int i = 0; i < 5; i++)
			Ui.Click(s.revealUnlockAll);
		Assert.False(s.cheatButton.gameObject.activeSelf);
		Ui.Click(s.revealUnlockAll);
		Assert.True(s.cheatButton.gameObject.activeSelf);
		// The save is written and read now, so the file after Back can be compared to it as text.
		Main.SaveGame.Save();
		string saved = File.ReadAllText(Path.Combine(dataPath, "savegame.xml"));

		// Review mode grants 50000 money, level 12 and every set collection, then renames and
		// disables its own button.
		Ui.Click(s.cheatButton);
		Assert.True(Main.PlayerStats.cheatModeActive);
		Assert.Equal(50000, Main.PlayerStats.Money);
		Assert.Equal(12, Main.PlayerStats.UnlockedLevel);
		Assert.All(Main.SetCollectionManager.Collections, set => Assert.True(set.Unlocked));
		Assert.StartsWith("Review Mode ENABLED!", Ui.Text(s.cheatButton));
		Assert.False(s.cheatButton.IsEnabled);
		// Back saves, but not in review mode
		Ui.Click(s.backButton);
		Assert.Equal(saved, File.ReadAllText(Path.Combine(dataPath, "savegame.xml")));
	}
}
