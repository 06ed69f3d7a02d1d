/*
 * Drives one level entry in the level menu. Init stores the level id and either a description or
 * progress mode, then UpdateButton works out from Main.PlayerStats whether the level is open or
 * rune-locked and sets the label, colors, sprite and progress runes to match. Clicks and focus
 * changes are passed to LevelMenu as the stored level id through the two delegates.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public delegate void LevelButtonEvent (int levelId);
	public LevelButtonEvent OnSelectLevel;
	public LevelButtonEvent OnFocusLevel;


	public UILabel nameLabel;

	public GameObject description;
	public UILabel descriptionLabel;
	public UISlicedSprite descriptionHolder;

	public GameObject progress;
	public UISprite[] progressRunes;

	public ButtonHandler button;

	int levelId;
	/// <summary>
	/// True when the button was built without a description. Such buttons show progress runes
	/// instead, once their level is unlocked.
	/// </summary>
	bool isProgress = false;


	// Use this for initialization
	void Start () {
		button.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedButton);
	}

	void ClickedButton () {
		if(OnSelectLevel != null) {
			OnSelectLevel(levelId);
		}
	}

	public void Init (int levelId, string name, string descr) {
		nameLabel.text = name;
		this.levelId = levelId;
		descriptionLabel.text = descr;
		isProgress = false;
		button.OnFocus = new ButtonHandler.ButtonEvent(HandleFocus);
		UpdateButton();
	}

	public void Init (int levelId, string name) {
		nameLabel.text = name;
		this.levelId = levelId;
		isProgress = true;
		button.OnFocus = new ButtonHandler.ButtonEvent(HandleFocus);
		UpdateButton();
	}

	public void UpdateButton () {
		// Level 0 is always open. Any other level needs the previous level's VictoriesPerLevel to
		// reach its LEVELWINS entry; for example, level 3 opens once VictoriesPerLevel[2] meets
		// LEVELWINS[2].
		bool levelUnlocked = (levelId>0? Main.PlayerStats.VictoriesPerLevel[levelId-1] >= Props.LEVELWINS[levelId-1] : true);
		// Only the legend level and the act boss levels can be rune-gated, by comparing
		// RuneFragments with this id's LEVELRUNES_NEEDED.
		bool missingRunes = (levelId == Props.LEVEL_LEGEND || levelId == Props.LEVEL_ACT1_BOSS || levelId == Props.LEVEL_ACT2_BOSS || levelId == Props.LEVEL_ACT3_BOSS || levelId == Props.LEVEL_ACT4_BOSS) && Main.PlayerStats.RuneFragments < Props.LEVELRUNES_NEEDED[levelId];


		// A locked progress button falls back to the description box so that the lock text is
		// visible.
		NGUITools.SetActive(description, !isProgress || !levelUnlocked);
		NGUITools.SetActive(progress, isProgress && levelUnlocked);

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"menu", "levelmenu"});

		if(missingRunes) {
			// Passes the number of fragments still missing (10 needed with 7 held gives 3) and
			// widens the holder to 350.
			descriptionLabel.text = Main.XPath.GetLang("RuneLocked", Props.LEVELRUNES_NEEDED[levelId]-Main.PlayerStats.RuneFragments);
			descriptionLabel.color = Props.COLOR_RED;
			Vector3 scale = descriptionHolder.transform.localScale;
			scale.x = 350;
			descriptionHolder.transform.localScale = scale;
		} else if(!levelUnlocked) {
			descriptionLabel.text = Main.XPath.GetLang("Locked");
			descriptionLabel.color = Props.COLOR_RED;
		}
		button.SetEnable(levelUnlocked && !missingRunes, true);
		// Either kind of lock gets the locked sprite. The level equal to UnlockedLevel gets the
		// normal sprite, and every other open level gets the dark one.
		if(!levelUnlocked || missingRunes) {
			button.SetSprite("buttonLong_locked", true, true, true, true);
		} else if(levelId == Main.PlayerStats.UnlockedLevel) {
			button.SetSprite("buttonLong_normal", true, true, true, false);
		} else {
			button.SetSprite("buttonLong_dark", true, true, true, false);
		}

		if(levelUnlocked && isProgress) {
			for(int i=0; i<progressRunes.Length; ++i) {
				// Rune i shows while this level has more than i victories; for example, 2
				// victories show runes 0 and 1.
				bool enabled = Main.PlayerStats.VictoriesPerLevel[levelId] > i;
				NGUITools.SetActive(progressRunes[i].gameObject, enabled);
			}
		}
	}

	void HandleFocus () {
		if(OnFocusLevel != null) {
			OnFocusLevel(levelId);
		}
	}

	public ButtonHandler Button {
		get { return button; }
	}

}
