/*
 * Shows the result screen for the last played level and reveals its result rows one at a time.
 * Start wires the buttons and reads Main.GlobalStatistic.LastLevelStatistic. UpdateElements fills
 * the labels, and ShowElements starts the reveal. The reveal runs through the Wait coroutine and a
 * ShowNext chain driven by each row's OnFinished event, with currentShowingResult as the shared
 * cursor. ClickedSkip can cut the reveal short.
 */
using UnityEngine;
using System.Collections;

public class StatisticScreen : MonoBehaviour
{
	#region Fields
	public ButtonHandler shopButton;
	public ButtonHandler continueButton;
	public ButtonHandler skipButton;
	public UILabel headline;

	public StatisticResult[] results;
	public StatisticResultThumb victoryThumb;
	public UILabel victoryNum;
	public UILabel roundsLabel;
	public StatisticResultThumb[] victoryThumbs;
	public UISprite[] progressMarker;
	public UISprite progressHolder;

	private Statistic stats;

	/// <summary>
	/// Index of the next row ShowNext will reveal. A value of 0 means Wait has not reached ShowNext
	/// yet, and results.Length stops the chain.
	/// </summary>
	private int currentShowingResult = 0;
	#endregion

	void Start()
	{
		// The first press on any of the three buttons skips the reveal. ClickedSkip removes these
		// handlers, so later presses don't.
		this.shopButton.OnPressEvent += ClickedSkip;
		this.continueButton.OnPressEvent += ClickedSkip;
		this.skipButton.OnPressEvent += ClickedSkip;

		this.shopButton.OnClickEvent = ClickedShop;
		this.continueButton.OnClickEvent = ClickedContinue;

		this.stats = Main.GlobalStatistic.LastLevelStatistic;

		this.shopButton.GetComponent<Exclamation>().Init(new IViewable[] { new PlayerStats.SkillpointsViewable(), Main.WeaponManager, Main.SkillManager, Main.SetCollectionManager });
		UpdateElements();
		ShowElements();
	}

	private void ClickedShop()
	{
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Forge);
	}

	/// <summary>
	/// After a loss, the same level is replayed. After a win on the newest unlocked level, the
	/// now-unlocked level starts. After a win on an older level, the level menu opens with the
	/// unlocked level selected.
	/// </summary>
	private void ClickedContinue()
	{
		if (this.stats.levelLost) {
			Main.ScreenManager.SelectedLevel = this.stats.levelId;
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		} else if (this.stats.levelId == Main.PlayerStats.UnlockedLevel) {
			Main.ScreenManager.SelectedLevel = Main.PlayerStats.UnlockedLevel;
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		} else {
			Main.ScreenManager.SelectedLevel = Main.PlayerStats.UnlockedLevel;
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		}
	}

	private void ClickedSkip()
	{
		this.shopButton.OnPressEvent -= ClickedSkip;
		this.continueButton.OnPressEvent -= ClickedSkip;
		this.skipButton.OnPressEvent -= ClickedSkip;
		// Only skips while the cursor is below results.Length - 1; otherwise the presses are
		// merely unhooked.
		if (this.currentShowingResult < this.results.Length - 1) {
			// A cursor of 0 means Wait is still in its 0.3 s delay, so the thumb and notification
			// that Wait would show are shown here instead.
			bool waitPending = this.currentShowingResult == 0;
			// With the cursor past the end, any pending OnFinished call to ShowNext does nothing,
			// and StopAllCoroutines cancels Wait.
			this.currentShowingResult = this.results.Length;
			StopAllCoroutines();
			if (waitPending) {
				this.victoryThumb.Show(false);
				ShowLevelUnlockedNotification();
			}
			ShowElements(false);
		}
	}

	private void UpdateElements()
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[] { "menu", "statistic" });
		this.headline.text = !this.stats.levelLost ? Main.XPath.GetLang("Victory") : Main.XPath.GetLang("Defeat");

		// init LevelProgress SLOTS
		if (Props.LEVELWINS[this.stats.levelId] == 3 && (Main.PlayerStats.VictoriesPerLevel[this.stats.levelId] < 3 || (Main.PlayerStats.VictoriesPerLevel[this.stats.levelId] == 3 && !this.stats.levelLost))) {
			// Markers after slot "victories" and thumbs from that slot on are hidden. The animated
			// thumb is at victories - 1 after a win, or at victories after a loss. For example, a
			// win with 2 victories keeps markers 0 to 2 and thumbs 0 and 1, and animates thumb 1.
			for (int i = 0; i < 3; i++) {
				if (i > Main.PlayerStats.VictoriesPerLevel[this.stats.levelId]) {
					NGUITools.SetActive(this.progressMarker[i].gameObject, false);
				}
				if (i >= Main.PlayerStats.VictoriesPerLevel[this.stats.levelId]) {
					NGUITools.SetActive(this.victoryThumbs[i].gameObject, false);
				}

				int back = this.stats.levelLost ? 0 : 1;
				if (i == Main.PlayerStats.VictoriesPerLevel[this.stats.levelId] - back) {
					this.victoryThumb = this.victoryThumbs[i];
				}
			}
		} else {
			// In the single-slot layout, slots 1 and 2 are hidden, the count is shown as a number,
			// and victoryThumb keeps its assigned value.
			for (int i = 1; i < 3; i++) {
				NGUITools.SetActive(this.progressMarker[i].gameObject, false);
				NGUITools.SetActive(this.victoryThumbs[i].gameObject, false);
			}
			NGUITools.SetActive(this.victoryNum.gameObject, true);
			NGUITools.SetActive(this.roundsLabel.gameObject, true);
			this.progressHolder.spriteName = "levelprogressSingleSlot";
		}

		this.victoryThumb.enabled = true;
		if (this.stats.levelLost) this.victoryThumb.thumb.spriteName = "scorethumbDown";
		this.victoryThumb.Init(new Statistic.ScoreResult(true, ""));

		this.victoryNum.text = Main.PlayerStats.VictoriesPerLevel[this.stats.levelId].ToString();
		if (Main.PlayerStats.VictoriesPerLevel[this.stats.levelId] == 1) this.roundsLabel.text = Main.XPath.GetLang("SingleVictory");
		else {
			this.roundsLabel.text = Main.XPath.GetLang("Victories");
			// A two-digit count widens the number, so the caption moves 15 units right.
			if (Main.PlayerStats.VictoriesPerLevel[stats.levelId] >= 10) {
				Vector3 pos = this.roundsLabel.transform.localPosition;
				pos.x += 15;
				this.roundsLabel.transform.localPosition = pos;
			}
		}

		if (this.stats.levelLost) {
			this.roundsLabel.color = this.victoryNum.color = Color.gray;
			this.headline.color = Props.COLOR_RED;
		}

		this.shopButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("ShopButton");
		this.continueButton.GetComponentInChildren<UILabel>().text = !this.stats.levelLost ? Main.XPath.GetLang("ContinueButton") : Main.XPath.GetLang("TryAgain");

		// Rows are filled by fixed index, so results needs at least six entries, and this order is
		// also the reveal order.
		this.results[0].Init("GoldEarned", this.stats.collectedMoney.ToString(), false);
		this.results[1].Init("DefeatedEnemies", this.stats.killedEnemys + "/" + this.stats.totalEnemies, true, this.stats.ScoreDefeatedEnemies);
		this.results[2].Init("HitChain", this.stats.highestCombo.ToString(), true, this.stats.ScoreHitchain);
		this.results[3].Init("Shrine", this.stats.hiddenShrine ? Main.XPath.GetLang("ShrineFound") : Main.XPath.GetLang("ShrineNotFound"), true, this.stats.ScoreShrine);
		this.results[4].Init("Time", this.stats.TimeMinSec, !this.stats.levelLost, this.stats.ScoreTime);
		this.results[5].Init("Score", Main.GlobalStatistic.totalScore.ToString(), false);

		if (!this.stats.hiddenShrine) {
			this.results[3].valueLabel.color = Props.COLOR_RED;
		}
	}

	void ShowLevelUnlockedNotification()
	{
		// Only runs after a new level was unlocked. With enough rune fragments it names the level;
		// otherwise it says how many are missing, so 5 needed with 2 held gives 3.
		if (this.stats.unlockedNewLevel && Main.PlayerStats.RuneFragments >= Props.LEVELRUNES_NEEDED[Main.PlayerStats.UnlockedLevel]) {
			int level = Main.PlayerStats.UnlockedLevel;
			NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/levelUnlocked") + "\n[FFBB00]" + Props.LEVEL_GetLevelName(level), "");
		} else if (this.stats.unlockedNewLevel && Main.PlayerStats.RuneFragments < Props.LEVELRUNES_NEEDED[Main.PlayerStats.UnlockedLevel]) {
			int level = Main.PlayerStats.UnlockedLevel;
			string s = Main.XPath.GetLangRoot("menu/levelmenu/RuneLocked", new object[] { Props.LEVELRUNES_NEEDED[level] - Main.PlayerStats.RuneFragments });
			NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/levelUnlocked") + "\n[FF0000]" + s, "");
		}
	}

	void ShowElements(bool animated = true)
	{
		if (animated) {
			this.currentShowingResult = 0;
			StartCoroutine("Wait");
		} else {
			this.shopButton.OnClickEvent = ClickedShop;
			this.continueButton.OnClickEvent = ClickedContinue;
			foreach (StatisticResult r in this.results) r.Show(false);
		}
	}

	/// <summary>
	/// Waits 0.3 s, shows the thumb and notification, then starts the row chain.
	/// </summary>
	IEnumerator Wait()
	{
		yield return new WaitForSeconds(0.3f);
		this.victoryThumb.Show(true);
		ShowLevelUnlockedNotification();
		ShowNext();
	}

	void ShowNext()
	{
		if (this.currentShowingResult < this.results.Length) {
			// Each row calls ShowNext when it finishes, so rows appear in turn until the cursor
			// reaches results.Length.
			this.results[this.currentShowingResult].OnFinished += ShowNext;
			this.results[this.currentShowingResult].Show();

			this.currentShowingResult++;
		}
	}
}
