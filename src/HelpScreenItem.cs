/*
 * Fills one help entry: a title, a description, an action line and up to three input icons, or a
 * single help image. HelpScreen calls one Init method per item and later calls the Update methods
 * to swap only the icons. Texts come from Main.XPath tutorial entries or from the Skill object.
 * Icon sprite names are built from a prefix plus each given name.
 */
using UnityEngine;

public class HelpScreenItem : MonoBehaviour {


	public UILabel title;
	public UILabel description;
	public UILabel action;
	/// <summary>
	/// Three icon slots share one parent. InitButtons moves that parent, and the parent is hidden
	/// for undiscovered skills and general entries.
	/// </summary>
	public UISprite[] buttonGraphics;
	public UISprite helpGraphics;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void InitCombo (string name, string[] buttonSprites) {
		Main.XPath.Reset();
		title.text = Main.XPath.GetLang("tutorials/" + name + "/name");
		description.text = Main.XPath.GetLang("tutorials/" + name + "/description");
		action.text = Main.XPath.GetLang("tutorials/" + name + "/action");

		InitButtons("tutorial_", buttonSprites);
	}

	/// <summary>
	/// name is not used; only the icon sprites are re-applied, and the texts from InitCombo are
	/// kept.
	/// </summary>
	public void UpdateButtons (string name, string[] buttonSprites) {
		UpdateButtonGraphics("tutorial_", buttonSprites);
	}

	public void InitSkill (Skill skill) {
		Main.XPath.Reset();
		title.color = skill.SkillColor;

		// An undiscovered skill shows only the placeholder title in the skill's color, with no
		// icons and no help image.
		if(!skill.Discovered) {
			title.text = Props.LABEL_NotYetDiscovered;
			description.text = string.Empty;
			NGUITools.SetActive(helpGraphics.gameObject, false);
			NGUITools.SetActive(buttonGraphics[0].transform.parent.gameObject, false);
			return;
		}

		title.text = skill.Name;
		description.text = skill.Description;
		string actionString;
		if(skill.Type == "strike") {
			actionString = Main.XPath.GetLang("tutorials/EmblemStrike/action");
		} else if(skill.Type == "ultimate") {
			actionString = Main.XPath.GetLang("tutorials/EmblemUltimate/action");
		} else {
			actionString = Main.XPath.GetLang("tutorials/Emblem/action");
		}

		// Here every non-strike skill gets skill_ icons. UpdateSkillButtons replaces them with the
		// combo skill icons when touch controls are absent.
		if(skill.Learned) {
			action.text = actionString;
			if(skill.Type == "strike") {
				InitButtons("tutorial_", skill.Id);
			} else {
				InitButtons("skill_", skill.Id);
			}
		} else {
			action.text = string.Empty;
			// A call with only a prefix passes no sprites, so all three slots are hidden and the
			// group shifts by 81 times the parent's scale.
			InitButtons(string.Empty);
		}
	}

	public void UpdateSkillButtons (Skill skill) {
		if(skill.Learned) {
			if(skill.Type == "strike") {
				UpdateButtonGraphics("tutorial_", skill.Id);
			} else {
				if(Options.HasTouchControls) {
					UpdateButtonGraphics("skill_", skill.Id);
				} else {
					UpdateButtonGraphics("tutorial_", Props.COMBO_SKILL);
				}
			}
		} else {
			action.text = string.Empty;
			UpdateButtonGraphics(string.Empty);
		}
	}


	public void InitGeneral (string name, string helperImage = "") {
		Main.XPath.Reset();
		title.text = Main.XPath.GetLang("tutorials/" + name + "/name");

		// General entries get a 650-wide description and a help_ sprite instead of the icon group.
		description.lineWidth = 650;
		description.text = Main.XPath.GetLang("tutorials/" + name + "/description");
		NGUITools.SetActive(buttonGraphics[0].transform.parent.gameObject, false);

		helpGraphics.spriteName = "help_" + helperImage;
	}



	void InitButtons (string prefix, params string[] buttonSprites) {
		NGUITools.SetActive(helpGraphics.gameObject, false);

		// Shows the first N of the three slots; any sprite beyond the third is ignored.
		for(int i=0; i<3; ++i) {
			if(buttonSprites.Length > i) {
				buttonGraphics[i].spriteName = prefix+buttonSprites[i];
				NGUITools.SetActive(buttonGraphics[i].gameObject, true);
			} else {
				NGUITools.SetActive(buttonGraphics[i].gameObject, false);
			}
		}

		// Shifts the group right by 27 units per empty slot, scaled by the parent's x scale. For
		// example, two sprites at scale 1 move it 27. The shift adds to the current position, so
		// every call moves the group again.
		Vector3 pos = buttonGraphics[0].transform.parent.localPosition;
		pos.x += (3-buttonSprites.Length)*27 * buttonGraphics[0].transform.parent.localScale.x;
		buttonGraphics[0].transform.parent.localPosition = pos;
	}

	/// <summary>
	/// Uses the same slot logic as InitButtons but leaves the help image and the group position
	/// alone, so it can run repeatedly.
	/// </summary>
	void UpdateButtonGraphics (string prefix, params string[] buttonSprites) {
		for(int i=0; i<3; ++i) {
			if(buttonSprites.Length > i) {
				buttonGraphics[i].spriteName = prefix+buttonSprites[i];
				NGUITools.SetActive(buttonGraphics[i].gameObject, true);
			} else {
				NGUITools.SetActive(buttonGraphics[i].gameObject, false);
			}
		}
	}
}
