/*
 * Plays the chest pick that follows a won level, through the real screen changes and UI clicks.
 * WinLevel records the win in the player stats and the global statistic before switching to the
 * chest pick, so the screen can read that result. BuildChestPick then adds the scene's UI parts
 * and runs one frame. Item returns the first open chest of a kind, which the tests click through
 * the tutorial deal of level 0 and a seeded normal deal of level 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using PickType = ChestPickItem.PickType;

/// <summary>
/// The chest pick after a won level, reached as the game walks its screens.
/// </summary>
public class ChestPickTests : EngineTest
{
	/// <summary>
	/// What a won level leaves (Game.SetupLevel, LevelManager.FinishGame) on the way from the level
	/// menu through the game to the chest pick.
	/// </summary>
	internal static Statistic WinLevel(int level, Statistic stat = null)
	{
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		// The level is chosen while the level menu is current, before the switch to the game
		// screen.
		Main.ScreenManager.SelectedLevel = level;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		// A passed statistic is reused, gets its levelId overwritten, and is returned; without one
		// a fresh Statistic is made.
		stat = stat ?? new Statistic();
		stat.levelId = level;
		Main.PlayerStats.LastPlayedLevel = level;
		stat.unlockedNewLevel = Main.PlayerStats.SolveLevel(level);
		// Added before the switch to the chest pick, so LastLevelStatistic is this statistic when
		// the screen opens, as the normal deal's money check relies on.
		Main.GlobalStatistic.Add(stat, true);
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.ChestPick);
		return stat;
	}

	/// <summary>The chest pick scene: notifications, gold bar, key window and the screen.</summary>
	internal static ChestPick BuildChestPick(out ChestPickIAPWindow window)
	{
		Ui.Fill(Ui.Add<NotificationManager>());
		window = Ui.Fill(Ui.Add<ChestPickIAPWindow>());
		ChestPick screen = Ui.Fill(Ui.Add<ChestPick>());
		foreach (ChestPickItem item in screen.items) item.skillpointsSprite.AddComponent<UISprite>();
		// One frame lets the added screen, window and notifications start before the tests read
		// them.
		Frames(1);
		return screen;
	}

	private static ChestPickItem Item(ChestPick screen, PickType type)
	{
		// First throws when no enabled chest of that kind is left, so a missing chest fails the
		// test here.
		return screen.items.First(item => item.pickType == type && item.button.IsEnabled);
	}

	[Fact]
	public void TutorialDealGivesRuneThenSecretSkillPointsSetItemAndGoldAndLeavesToStory()
	{
		Boot();
		WinLevel(0);
		ChestPick screen = BuildChestPick(out ChestPickIAPWindow window);

		Assert.Equal(Ui.Text("menu/chestpick/runeTutorial"), screen.headline.text);
		// The tutorial opens with only the rune chest clickable.
		Assert.Equal(new[] { PickType.RuneFragment }, screen.items.Where(item => item.button.IsEnabled).Select(item => item.pickType));
		Assert.False(window.gameObject.activeSelf);

		// The key window adds its keys without any store step, saves, and closes.
		window.Open();
		Frames(1);
		Ui.Click(window.iapItems[0].button);
		Assert.Equal(1, Main.PlayerStats.Keys);
		Assert.False(window.gameObject.activeSelf);

		Ui.Click(Item(screen, PickType.RuneFragment).button);
		Assert.Equal(1, Main.PlayerStats.RuneFragments);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);
		Assert.StartsWith(Ui.Text("notifications/runeFound"), NotificationManager.Instance.headline.text);

		// The secret chest is still Locked; one key opens it, turns it into a skill point chest,
		// and a second click pays 1 to 3 points.
		ChestPickItem secret = Item(screen, PickType.Locked);
		Ui.Click(secret.button);
		Assert.Equal(0, Main.PlayerStats.Keys);
		Assert.Equal(PickType.Skillpoints, secret.pickType);
		Ui.Click(secret.button);
		Assert.InRange(Main.PlayerStats.SkillPoints, 1, 3);

		ChestPickItem set = Item(screen, PickType.SetItem);
		Ui.Click(set.button);
		// Single checks that exactly one still-locked set collection holds one item, the one this
		// pick just gave.
		SetCollection collection = Main.SetCollectionManager.Collections.Single(c => !c.Unlocked && c.NumCollected == 1);
		Assert.Contains(collection.Name, NotificationManager.Instance.headline.text);

		int gold = Main.PlayerStats.Money;
		Ui.Click(Item(screen, PickType.Gold).button);
		Assert.True(Main.PlayerStats.Money > gold);
		Assert.Equal(Main.PlayerStats.Money.ToString(), screen.goldBar.goldLabel.text);
		Assert.DoesNotContain(screen.items, item => item.button.IsEnabled);

		// Sixty frames, two seconds at 30 a frame, give the screen time to leave for the story
		// after the last pick.
		Frames(60);
		Assert.Equal("Story", Application.loadedLevelName);
		Assert.Equal(-1, Main.ScreenManager.SelectedLevel);
		Assert.DoesNotContain("Exception", Log);

		// Leaving saved the finished tutorial with what was picked.
		EngineLoop.EndRun();
		// A fresh boot reloads the saved stats, so these checks read what leaving the screen
		// wrote.
		Boot();
		Assert.True(Main.PlayerStats.chestTutorialCompleted);
		Assert.Equal(1, Main.PlayerStats.RuneFragments);
	}

	[Fact]
	public void NormalDealKeepsTheSecretChestShutWithoutKeyAndLeavesToResultsAfterThreePicks()
	{
		Boot();
		WinLevel(1);
		// Seeding after WinLevel and before the screen is built fixes the random deal, so the
		// Trash, Gold and SetItem chests clicked below are there on every run.
		UnityEngine.Random.seed = 2;
		ChestPick screen = BuildChestPick(out _);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);

		ChestPickItem secret = screen.items.Single(item => item.pickType == PickType.Locked);
		Ui.Click(secret.button);
		Assert.Equal(PickType.Locked, secret.pickType);
		Assert.Equal(Ui.Text("menu/chestpick/headline"), screen.headline.text);

		Ui.Click(Item(screen, PickType.Trash).button);
		Ui.Click(Item(screen, PickType.Gold).button);
		// Trash and gold count as two picks of three, so one is left.
		Assert.Equal(Ui.Text("menu/chestpick/notePicksLeft", 1), screen.headline.text);
		int collected = Main.SetCollectionManager.Collections.Sum(set => set.NumCollected);
		Ui.Click(Item(screen, PickType.SetItem).button);
		Assert.Equal(collected + 1, Main.SetCollectionManager.Collections.Sum(set => set.NumCollected));
		Assert.DoesNotContain(screen.items, item => item.button.IsEnabled);
		// The player's money equals the money collected in the statistic that WinLevel added.
		Assert.Equal(Main.GlobalStatistic.LastLevelStatistic.collectedMoney, Main.PlayerStats.Money);

		Frames(60);
		Assert.Equal("Statistic", Application.loadedLevelName);
		Assert.Equal(0, Main.PlayerStats.RuneFragments);
		Assert.DoesNotContain("Exception", Log);
	}
}
