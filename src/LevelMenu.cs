/*
 * Builds and runs the level selection screen. Init picks a preselected level, then walks the Act0
 * to Act4 level lists in Main.XPath, initialising one LevelButton per entry with a running level
 * id. It hands the buttons, in id order, to the ButtonManager and limits dragging to the unlocked
 * acts. Act buttons, the up and down arrows, and button focus all go through ScrollToAct.
 * ScrollToAct overshoots and springs back when asked for a position outside the unlocked range.
 * Choosing a level stores it in ScreenManager and switches screens.
 */
using UnityEngine;
using System.Collections;

public class LevelMenu : MonoBehaviour {


	public LevelMenuActButton[] actButtons;

	public ButtonHandler exitButton;
	public ButtonHandler naviUp;
	public ButtonHandler naviDown;

	public UIDraggablePanel draggablePanel;


	public UIFilledSprite rune;
	public UILabel runeNumLabel;

	public UILabel prologueLabel;
	public LevelButton[] prologueButtons;

	public UILabel act1Label;
	public LevelButton[] act1Buttons;

	public UILabel act2Label;
	public LevelButton[] act2Buttons;

	public UILabel act3Label;
	public LevelButton[] act3Buttons;

	public UILabel act4Label;
	public LevelButton[] act4Buttons;


	/// <summary>
	/// Panel y positions for the prologue (entry 0) and acts 1 to 4. Act index a scrolls to
	/// actYPos[a+1], so the prologue is act index -1.
	/// </summary>
	int[] actYPos = new int[] {-13,  220, 470, 720, 970};
	/// <summary>
	/// The last act scrolled to; scrolling to the same index again plays no sound.
	/// </summary>
	int currentActIndex = -1;

	public BoxCollider disableCollider;
	float lastY = 0;
	/// <summary>
	/// The highest actYPos entry the panel may rest on. Init sets it to the number of consecutively
	/// unlocked acts counted from act 0.
	/// </summary>
	int actUnlockedIndex = 0;
	bool uiEnabled = true;
	/// <summary>
	/// Turning the UI off enables a blocking collider and makes Escape do nothing. LevelMenuLocked
	/// switches it off and on around its unlock sequence.
	/// </summary>
	public bool UIEnabled {
		get { return uiEnabled; }
		set {
			uiEnabled = value;
			disableCollider.enabled = !uiEnabled;
		}
	}

	int preselectedLevel = 0;



	void Start () {
		disableCollider.enabled = !uiEnabled;
		// Exactly four act buttons are expected here.
		for(int i=0; i<4; ++i) {
			actButtons[i].Init(i);
			actButtons[i].OnActSelect = new LevelMenuActButton.ActSelectEvent(ClickedAct);
		}

		exitButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedExit);
		naviUp.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedUp);
		naviDown.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedDown);

		exitButton.GetComponentInChildren<UILabel>().text = Props.LABEL_Back;

		Init();
		Main.SoundManager.PlayMenuMusic();
	}

	void Update () {
		if(UIEnabled && Input.GetKeyDown(KeyCode.Escape)) {
			ClickedExit();
		}
	}


	void ClickedAct (int actIndex) {
		ScrollToAct(actIndex);
	}

	void ClickedLevel (int levelId) {
		LoadLevel(levelId);
	}

	void FocusLevel (int levelId) {
		ScrollToAct(Props.LEVEL_GetActByLevel(levelId), 10);
	}

	void ClickedUp () {
		// GetCurAct returns an actYPos entry, which is one more than the act index. So subtracting
		// 2 targets the previous act, and passing the value unchanged targets the next one. For
		// example, at y 220 (entry 1), Up goes to -13 and Down goes to 470.
		int actIndex = GetCurAct();
		ScrollToAct(actIndex-2);
	}

	void ClickedDown () {
		int actIndex = GetCurAct();
		ScrollToAct(actIndex);
	}

	/// <summary>
	/// Returns the first entry that is at least y minus 5, so y 224 still counts as 220. Returns -2
	/// when y is beyond every entry.
	/// </summary>
	int GetCurAct () {
		float y = draggablePanel.transform.localPosition.y;

		for(int i=0; i<actYPos.Length; ++i) {
			if(y-5 <= actYPos[i]) {
				return i;
			}
		}
		return -2;
	}

	void ClickedExit () {
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.MainMenu);
	}


	void Init () {
		// An act that is enabled but not yet unlocked has its unlock sequence pending, so input
		// stays off and the latest level is preselected.
		int curAct = Props.LEVEL_GetActByLevel(Main.PlayerStats.UnlockedLevel);
		if(Main.PlayerStats.ActEnabled(curAct) && !Main.PlayerStats.ActUnlocked(curAct)) {
			UIEnabled = false;
			preselectedLevel = Main.PlayerStats.UnlockedLevel;
		} else if(Main.ScreenManager.SelectedLevel == 0 && (Main.PlayerStats.UnlockedLevel <= (int)Props.LV.Blob_Dungeon)) {
			preselectedLevel = Main.PlayerStats.UnlockedLevel;
		} else {
			preselectedLevel = Main.ScreenManager.SelectedLevel;
		}

		ButtonManager manager = FindObjectOfType<ButtonManager>();

		System.Collections.Generic.List<ButtonHandler> buttonList = new System.Collections.Generic.List<ButtonHandler>();

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act0"});

		prologueLabel.text = Main.XPath.GetLang("name");

		// l carries the level id across all acts, while k indexes each act's own button array.
		// buttonList grows in the same order, so a level id is also that level's index in the
		// list.
		System.Xml.XPath.XPathNodeIterator levelIterator = Main.XPath.Nav.Select("level");
		int k=0;
		int l=0;
		foreach(System.Xml.XPath.XPathNavigator nav in levelIterator) {
			XpathHelper itNav = new XpathHelper(nav);

			prologueButtons[k].Init(l, itNav.GetLang("name"), itNav.GetLang("description"));
			prologueButtons[k].OnSelectLevel = new LevelButton.LevelButtonEvent(ClickedLevel);
			prologueButtons[k].OnFocusLevel = new LevelButton.LevelButtonEvent(FocusLevel);
			buttonList.Add(prologueButtons[k].Button);
			++k;
			l++;
		}

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act1"});


		act1Label.text = Main.XPath.GetLang("name");

		levelIterator = Main.XPath.Nav.Select("level");
		k=0;
		foreach(System.Xml.XPath.XPathNavigator nav in levelIterator) {
			XpathHelper itNav = new XpathHelper(nav);
			
			// Entries without a description become progress buttons.
			if(itNav.Has("description")) {
				act1Buttons[k].Init(l, itNav.GetLang("name"), itNav.GetLang("description"));
			} else {
				act1Buttons[k].Init(l, itNav.GetLang("name"));
			}
			act1Buttons[k].OnSelectLevel = new LevelButton.LevelButtonEvent(ClickedLevel);
			act1Buttons[k].OnFocusLevel = new LevelButton.LevelButtonEvent(FocusLevel);
			buttonList.Add(act1Buttons[k].Button);
			++k;
			l++;
		}


		////ACT2

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act2"});


		act2Label.text = Main.XPath.GetLang("name");

		levelIterator = Main.XPath.Nav.Select("level");
		k=0;
		foreach(System.Xml.XPath.XPathNavigator nav in levelIterator) {
			XpathHelper itNav = new XpathHelper(nav);
			
			if(itNav.Has("description")) {
				act2Buttons[k].Init(l, itNav.GetLang("name"), itNav.GetLang("description"));
			} else {
				act2Buttons[k].Init(l, itNav.GetLang("name"));
			}
			act2Buttons[k].OnSelectLevel = new LevelButton.LevelButtonEvent(ClickedLevel);
			act2Buttons[k].OnFocusLevel = new LevelButton.LevelButtonEvent(FocusLevel);
			buttonList.Add(act2Buttons[k].Button);
			++k;
			l++;
		}


		////ACT3

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act3"});


		act3Label.text = Main.XPath.GetLang("name");

		levelIterator = Main.XPath.Nav.Select("level");
		k=0;
		foreach(System.Xml.XPath.XPathNavigator nav in levelIterator) {
			XpathHelper itNav = new XpathHelper(nav);
			
			if(itNav.Has("description")) {
				act3Buttons[k].Init(l, itNav.GetLang("name"), itNav.GetLang("description"));
			} else {
				act3Buttons[k].Init(l, itNav.GetLang("name"));
			}
			act3Buttons[k].OnSelectLevel = new LevelButton.LevelButtonEvent(ClickedLevel);
			act3Buttons[k].OnFocusLevel = new LevelButton.LevelButtonEvent(FocusLevel);
			buttonList.Add(act3Buttons[k].Button);
			++k;
			l++;
		}
		

		Main.XPath.Reset();
		Main.XPath.GoToNext(new string[]{"leveldescriptions", "Act4"});


		act4Label.text = Main.XPath.GetLang("name");

		levelIterator = Main.XPath.Nav.Select("level");
		k=0;
		foreach(System.Xml.XPath.XPathNavigator nav in levelIterator) {
			XpathHelper itNav = new XpathHelper(nav);
			
			if(itNav.Has("description")) {
				act4Buttons[k].Init(l, itNav.GetLang("name"), itNav.GetLang("description"));
			} else {
				act4Buttons[k].Init(l, itNav.GetLang("name"));
			}
			act4Buttons[k].OnSelectLevel = new LevelButton.LevelButtonEvent(ClickedLevel);
			act4Buttons[k].OnFocusLevel = new LevelButton.LevelButtonEvent(FocusLevel);
			buttonList.Add(act4Buttons[k].Button);
			++k;
			l++;
		}

		// Stops at the first locked act and recomputes the bottom drag limit from the panel bounds
		// and that act's position. actUnlockedIndex is left at the number of unlocked acts before
		// it.
		for(int i=1; i<actYPos.Length; ++i) {
			if(!LevelMenuActButton.IsUnlocked(i-1)) {
				draggablePanel.restrictBottomOffset.y = draggablePanel.bounds.size.y-draggablePanel.restrictBottomOffset.y - actYPos[i] + 60;
				break;
			}
			actUnlockedIndex = i;
		}




		if(manager != null) {
			manager.buttonCol2 = buttonList.ToArray();
			manager.BuildButtonList();
			// An id beyond the button list falls back to the first button.
			if(preselectedLevel < manager.buttonCol2.Length) {
				manager.currentButton = manager.buttonCol2[preselectedLevel];
			} else {
				manager.currentButton = manager.buttonCol2[0];
			}
			manager.SetFocus(false);
		}

		StartCoroutine(ScrollInit());

	}

	IEnumerator ScrollInit () {
		// Waits 0.3 seconds, then scrolls at speed 30, which is faster than clicks (13) or focus
		// changes (10).
		yield return new WaitForSeconds(0.3f);
		ScrollToAct(Props.LEVEL_GetActByLevel(preselectedLevel), 30);
	}

	void HiLiteActButtons (int actIndex) {
		foreach(LevelMenuActButton button in actButtons) {
			button.HiLite(false);
		}
		if(actIndex != -1) {
			actButtons[actIndex].HiLite(true);
		}
	}

	/// <summary>
	/// Indices below -1 overshoot 200 above the top, and acts past the last unlocked one overshoot
	/// 200 beyond its position; both cases then spring back. For example, with two acts unlocked
	/// (actUnlockedIndex 2), act 2 overshoots to 670 and returns to 470.
	/// </summary>
	void ScrollToAct (int actIndex, int speed = 13, bool manual = true) {
		if(actIndex != currentActIndex) {
			Main.SoundManager.PlayClip(SoundEffectClip.GUI_SCROLL, 0.8f);
		}
		currentActIndex = actIndex;

		float y;

		if(actIndex < -1) {
			y = actYPos[0]-200;
			StartCoroutine(SpringBack());
		} else if(actIndex+1 > actUnlockedIndex) {
			y = actYPos[actUnlockedIndex]+200;
			StartCoroutine(SpringBack());
		} else {
			y = actYPos[actIndex+1];
		}

		Vector3 targetPos = new Vector3(0, y);
		draggablePanel.ScrollTo(targetPos+draggablePanel.restrictTopOffset, speed);
	}


	void LoadLevel (int levelId) {
		SoundManager.Instance.StopAll(1.0f);
		Main.ScreenManager.SelectedLevel = levelId;
		// These two levels go through the story screen; every other level starts the game
		// directly.
		if(levelId == (int)Props.LV.Desert_Outskirts || levelId == Props.LEVEL_TUTORIAL) {
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Story);
		} else {
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		}
	}


	/// <summary>
	/// After 0.3 real seconds, springs to the top if the panel is at or above it, and otherwise to
	/// the last unlocked act.
	/// </summary>
	IEnumerator SpringBack () {
		yield return CustomTime.WaitForRealSeconds(0.3f);
		if(draggablePanel.transform.localPosition.y <= actYPos[0]) {
			SpringPanel.Begin(draggablePanel.gameObject, new Vector3(0, actYPos[0]), 13.0f);
		} else {
			SpringPanel.Begin(draggablePanel.gameObject, new Vector3(0, actYPos[actUnlockedIndex]), 13.0f);
		}
	}
}
