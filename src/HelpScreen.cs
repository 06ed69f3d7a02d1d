/*
 * Runs the help window. Start wires the tab and exit buttons and calls Init once, which fills
 * every label and item from Main.XPath language entries. On desktop platforms Init also shows a
 * controls section and pushes the combo, skills and general sections down to make room for it;
 * elsewhere that section is hidden. Tab clicks scroll the draggable panel to each section. Open
 * starts UpdateControls, which re-applies the combo and skill button icons every second while the
 * window stays open.
 */
using UnityEngine;
using System.Collections;

public class HelpScreen : RunicRampage.Window {


	public ButtonHandler comboButton;
	public ButtonHandler skillsButton;
	public ButtonHandler generalButton;
	public ButtonHandler exitButton;

	public UILabel comboHeadline;
	public HelpScreenItem[] comboItems;

	public UILabel skillsHeadline;
	public HelpScreenItem[] skillItems;

	public UILabel generalHeadline;
	public HelpScreenItem[] generalItems;

	public GameObject controls;
	public UILabel controlsHeadline;
	public UILabel controlsDescription;
	public UILabel[] controlsLabels;

	public UIDraggablePanel draggablePanel;
	public UITiledSprite pergamentBG;
	public BoxCollider draggableCollider;


	/// <summary>
	/// Extra height given to the controls section. It stays 0 when that section is hidden, so the
	/// scroll targets and layout shifts below keep their unshifted values.
	/// </summary>
	float controlsOffset = 0;


	// Use this for initialization
	void Start () {
		// Init runs only here, so the texts are filled once and are not rebuilt when the window is
		// opened again.
		comboButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedCombos);
		skillsButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedSkills);
		generalButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedGeneral);
		exitButton.OnClickEvent = new ButtonHandler.ButtonEvent(ClickedExit);

		Init();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			ClickedExit();
		}
	}

	public override void Open () {
		base.Open();
		StartCoroutine(UpdateControls());
	}


	void ClickedExit () {
		Close();
	}

	void ClickedCombos () {
		ScrollTo(0+controlsOffset*0.5f);
	}

	/// <summary>
	/// Section tops are fixed panel offsets shifted by half the controls offset. With the controls
	/// section shown (offset 500), Skills scrolls to 400 + 250 = 650.
	/// </summary>
	void ClickedSkills () {
		ScrollTo(400+controlsOffset*0.5f);
	}

	void ClickedGeneral () {
		ScrollTo(1075+controlsOffset*0.5f);
	}

	/// <summary>
	/// The target y is measured from the panel's top restriction offset, so 0 lands on the first
	/// section. The panel moves toward it at speed 5.
	/// </summary>
	void ScrollTo(float y) {
		Main.SoundManager.PlayClip(SoundEffectClip.GUI_SCROLL, 0.8f);
		Vector3 targetPos = new Vector3(0, y+draggablePanel.restrictTopOffset.y);
		draggablePanel.ScrollTo(targetPos, 5.0f);
	}

	void Init () {
		// Lookups start from the root because other code, such as LevelButton, leaves Main.XPath
		// positioned deeper.
		Main.XPath.Reset();

		exitButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("help/BackButton");
		ButtonManager manager = FindObjectOfType<ButtonManager>();



		if(Options.IsWinMacLinux) {
			controlsHeadline.text = Main.XPath.GetLang("help/HeadlineControls");
			controlsLabels[0].text = Main.XPath.GetLang("help/ControlsMove");
			controlsLabels[1].text = Main.XPath.GetLang("help/ControlsAttack");
			controlsLabels[2].text = Main.XPath.GetLang("help/ControlsDash");
			controlsLabels[3].text = Main.XPath.GetLang("help/ControlsUltimate");

			// The three section parents move down by 500, and the background grows by the same
			// amount converted into its parent's scale. For example, a parent y scale of 2 adds
			// 250 to the local y scale. The drag collider's center drops by 125 and its size grows
			// by 250.
			controlsOffset = 500;

			comboHeadline.transform.parent.localPosition = new Vector3(0, comboHeadline.transform.parent.localPosition.y-controlsOffset, 0);
			skillsHeadline.transform.parent.localPosition = new Vector3(0, skillsHeadline.transform.parent.localPosition.y-controlsOffset, 0);
			generalHeadline.transform.parent.localPosition = new Vector3(0, generalHeadline.transform.parent.localPosition.y-controlsOffset, 0);

			pergamentBG.transform.localScale = new Vector3(512, pergamentBG.transform.localScale.y+controlsOffset/pergamentBG.transform.parent.localScale.y, 1);
			draggableCollider.center -= new Vector3(0, controlsOffset/2*.5f, 0);
			draggableCollider.size += new Vector3(0, controlsOffset*.5f, 0);

		} else {
			NGUITools.SetActive(controls, false);
		}


		comboButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("help/HeadlineCombos");
		comboHeadline.text = Main.XPath.GetLang("help/HeadlineCombos");

		// These combo sprite arrays are the same ones UpdateControls re-applies each second.
		comboItems[0].InitCombo("Attack", Props.COMBO_ATTACK);
		comboItems[1].InitCombo("HeavyAttack", Props.COMBO_HEAVYATTACK);
		comboItems[2].InitCombo("JumpAttack", Props.COMBO_JUMPATTACK);
		comboItems[3].InitCombo("Uppercut", Props.COMBO_UPPERCUT);
		comboItems[4].InitCombo("CircularAttack", Props.COMBO_CIRCLEATTACK);

		skillsButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("help/HeadlineSkills");
		skillsHeadline.text = Main.XPath.GetLang("help/HeadlineSkills");

		// skillItems must have at least as many entries as SkillManager.Skills, or this indexing
		// throws.
		for(int i=0; i<Main.SkillManager.Skills.Count; ++i) {
			skillItems[i].InitSkill(Main.SkillManager.Skills[i]);
		}

		generalButton.GetComponentInChildren<UILabel>().text = Main.XPath.GetLang("help/HeadlineGeneral");
		generalHeadline.text = Main.XPath.GetLang("help/HeadlineGeneral");

		generalItems[0].InitGeneral("Chest", "chest");
		generalItems[1].InitGeneral("Compass", "compass");
		generalItems[2].InitGeneral("EmblemHelp", "emblem");
		generalItems[3].InitGeneral("ShrineHelp", "shrine");
	}


	/// <summary>
	/// Refreshes the icons once per second. Because it is a do-while loop, one refresh still runs
	/// if the window closes during the first wait. It stops at the first check that finds isOpen
	/// false.
	/// </summary>
	IEnumerator UpdateControls () {
		do {
			yield return CustomTime.WaitForRealSeconds(1);

			comboItems[0].UpdateButtons("Attack", Props.COMBO_ATTACK);
			comboItems[1].UpdateButtons("HeavyAttack", Props.COMBO_HEAVYATTACK);
			comboItems[2].UpdateButtons("JumpAttack", Props.COMBO_JUMPATTACK);
			comboItems[3].UpdateButtons("Uppercut", Props.COMBO_UPPERCUT);
			comboItems[4].UpdateButtons("CircularAttack", Props.COMBO_CIRCLEATTACK);

			for(int i=0; i<Main.SkillManager.Skills.Count; ++i) {
				skillItems[i].UpdateSkillButtons(Main.SkillManager.Skills[i]);
			}
		} while(isOpen);
	}
}
