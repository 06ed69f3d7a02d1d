using UnityEngine;
using System.Collections;

/// <summary>
/// The Story screen. The way in chooses the part of the story through
/// Main.ScreenManager.SelectedLevel: 0 the intro before the tutorial, 1 (from the level menu) and
/// -1 (after the first rune) the legend, 4, 7 and 10 the ends of acts I to III, 13 the outro. The
/// part's music plays and its text fades in; continue goes on to where the part leads.
/// </summary>
public class StoryScreen : MonoBehaviour
{
	public StoryTextController storyText;
	public ButtonHandler continueButton;

	// By part: intro, legend, end of act I, II and III, outro.
	private static readonly string[] texts = { "Intro", "Legend", "ActI", "ActII", "ActIII", "Outro" };
	private static readonly SoundEffectClip[] music = { SoundEffectClip.MUSIC_STORY_INTRO, SoundEffectClip.MUSIC_STORY_LEGEND, SoundEffectClip.MUSIC_STORY_ACTI,
		SoundEffectClip.MUSIC_STORY_ACTII, SoundEffectClip.MUSIC_STORY_ACTIII, SoundEffectClip.MUSIC_STORY_OUTTRO };
	// The intro leads to the tutorial (SelectedLevel stays 0), the ends of the acts to the boss
	// level's results.
	private static readonly ScreenManager.Screens[] next = { ScreenManager.Screens.Game, ScreenManager.Screens.LevelMenu, ScreenManager.Screens.Statistic,
		ScreenManager.Screens.Statistic, ScreenManager.Screens.Statistic, ScreenManager.Screens.Credits };
	private const int INTRO = 0;

	private int part;

	IEnumerator Start()
	{
		part = PartOf(Main.ScreenManager.SelectedLevel);
		continueButton.OnClickEvent = ClickedContinue;
		Main.SoundManager.PlayMusic(music[part], false, 0, true);

		// The text's controller clears its text in its own Start, so the text is handed over a
		// frame later.
		yield return null;
		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[] { "menu", "story" });
		storyText.FadeInText(Main.XPath.GetLang(texts[part]));
	}

	private static int PartOf(int level)
	{
		switch (level) {
		case Props.LEVEL_TUTORIAL:
			return INTRO;
		case Props.LEVEL_ACT1_BOSS:
			return 2;
		case Props.LEVEL_ACT2_BOSS:
			return 3;
		case Props.LEVEL_ACT3_BOSS:
			return 4;
		case Props.LEVEL_ACT4_BOSS:
			return 5;
		default:
			// 1 and -1: the legend.
			return 1;
		}
	}

	private void ClickedContinue()
	{
		// Once the intro is told, Play leads to the level menu.
		if (part == INTRO) {
			Main.PlayerStats.firstStart = false;
			Main.SaveGame.Save();
		}
		Main.ScreenManager.ChangeScreen(next[part]);
	}
}
