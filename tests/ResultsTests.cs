/*
 * The tests store a level result in the global state, switch to the Statistic screen and build its
 * UI with BuildResults. They then check the headline, the row values, the medals, the unlock
 * notice and where Continue or Shop lead. The rows appear over a span of frames unless skip is
 * pressed. Medals reads the first three medal images of a row. Row order is money, kills, combo,
 * shrine, time, then the last row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The results after a level: the rows with their medals, the unlock notice, Continue and
/// Shop, on the Statistic screen built as its scene holds it.
/// </summary>
public class ResultsTests : EngineTest
{
	/// <summary>
	/// The notification manager is added before the screen so the unlock notice has a headline to
	/// write to, and the shop button gets its Exclamation; one frame then starts everything.
	/// </summary>
	internal static StatisticScreen BuildResults()
	{
		Ui.Camera();
		Ui.Fill(Ui.Add<NotificationManager>());
		StatisticScreen screen = Ui.Fill(Ui.Add<StatisticScreen>());
		Ui.Fill(screen.shopButton.gameObject.AddComponent<Exclamation>());
		Frames(1);
		return screen;
	}

	private static bool[] Medals(StatisticResult row)
	{
		// Only the first three thumbs count, in their order, and a medal counts as earned when its
		// thumb object is active.
		return row.thumbs.Take(3).Select(thumb => thumb.thumb.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void VictoryRowsEarnTheirMedalsTellTheUnlockedLevelAndShopOpensTheForge()
	{
		Boot();
		// Traced: 290 s shows as "4:50" (4 × 60 + 50), the kills as "25/30", and a found shrine as
		// its text.
		ChestPickTests.WinLevel(1, new Statistic { totalEnemies = 30, killedEnemys = 25, highestCombo = 22, hiddenShrine = true, timeInSec = 290, collectedMoney = 140 });
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
		StatisticScreen screen = BuildResults();

		Assert.Equal(Ui.Text("menu/statistic/Victory"), screen.headline.text);
		Assert.Equal("1", screen.victoryNum.text);
		Assert.Equal(new[] { "140", "25/30", "22", Ui.Text("menu/statistic/ShrineFound"), "4:50", "7" }, screen.results.Select(row => row.valueLabel.text));
		// Right after the build every row is hidden; after 300 frames they have all been revealed.
		Assert.DoesNotContain(screen.results, row => row.gameObject.activeSelf);

		Frames(300);
		Assert.All(screen.results, row => Assert.True(row.gameObject.activeSelf));
		Assert.Equal(new[] { true, true, false }, Medals(screen.results[1]));
		Assert.Equal(new[] { true, true, false }, Medals(screen.results[2]));
		Assert.True(screen.results[3].thumbs[0].thumb.gameObject.activeSelf);
		Assert.Equal(new[] { true, true, false }, Medals(screen.results[4]));
		// 4:50 earns two of the three time medals, and the third, missing one is labelled "<4".
		Assert.Equal("<4", screen.results[4].thumbs[2].thumbLabel.text);
		// Winning level 1 unlocks level 2, so the headline starts with the levelUnlocked text and
		// holds level 2's name.
		Assert.Contains(Props.LEVEL_GetLevelName(2), NotificationManager.Instance.headline.text);
		Assert.StartsWith(Ui.Text("notifications/levelUnlocked"), NotificationManager.Instance.headline.text);

		Ui.Click(screen.shopButton);
		Assert.Equal("Forge", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void SkipBeforeTheResultsBeginStillTellsTheUnlockedLevel()
	{
		Boot();
		ChestPickTests.WinLevel(1);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
		StatisticScreen screen = BuildResults();

		// Skip is pressed before any frame runs, so every row shows at once, and the unlock notice
		// is still given.
		UICamera.Notify(screen.skipButton.gameObject, "OnPress", true);
		Assert.All(screen.results, row => Assert.True(row.gameObject.activeSelf));
		Assert.StartsWith(Ui.Text("notifications/levelUnlocked"), NotificationManager.Instance.headline.text);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void DefeatWithholdsTimeMedalsSkipsOnPressAndContinueRetriesTheLevel()
	{
		Boot();
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.SelectedLevel = 0;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		// The true argument goes along with the result; 10 of 10 kills later earn all three kill
		// medals, while a defeat hides the time row's medals.
		Main.GlobalStatistic.Add(new Statistic { levelId = 0, levelLost = true, totalEnemies = 10, killedEnemys = 10, timeInSec = 100 }, true);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
		StatisticScreen screen = BuildResults();

		Assert.Equal(Ui.Text("menu/statistic/Defeat"), screen.headline.text);
		Assert.Equal(Ui.Text("menu/statistic/TryAgain"), screen.continueButton.GetComponentInChildren<UILabel>().text);
		UICamera.Notify(screen.skipButton.gameObject, "OnPress", true);
		Assert.All(screen.results, row => Assert.True(row.gameObject.activeSelf));
		Assert.Equal(new[] { true, true, true }, Medals(screen.results[1]));
		Assert.False(screen.results[4].thumbContainer.activeSelf);
		Assert.Equal("3", screen.results[5].valueLabel.text);

		// After a defeat Continue is labelled TryAgain and loads the Game scene again with level 0
		// still selected.
		Ui.Click(screen.continueButton);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(0, Main.ScreenManager.SelectedLevel);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void WinUnlockingARuneGatedLevelTellsTheRunesNeededAndContinueGoesToTheLevelMenu()
	{
		Boot();
		// Two SolveLevel(3) calls plus the win below make three victories on level 3, and the
		// first three victory thumbs show; level 4 is unlocked and needs runes.
		foreach (int level in new[] { 0, 2, 2, 2, 3, 3 }) Main.PlayerStats.SolveLevel(level);
		ChestPickTests.WinLevel(3);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
		StatisticScreen screen = BuildResults();

		Frames(15);
		Assert.Equal(4, Main.PlayerStats.UnlockedLevel);
		Assert.Contains(Ui.Text("menu/levelmenu/RuneLocked", Props.LEVELRUNES_NEEDED[4]), NotificationManager.Instance.headline.text);
		Assert.Equal(new[] { true, true, true }, screen.victoryThumbs.Take(3).Select(thumb => thumb.gameObject.activeSelf));

		Ui.Click(screen.continueButton);
		Assert.Equal("LevelMenu", Application.loadedLevelName);
		Assert.Equal(4, Main.ScreenManager.SelectedLevel);
		Assert.DoesNotContain("Exception", Log);
	}
}
