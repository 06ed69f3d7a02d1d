/*
 * Shows one skill. Init binds the skill by index and sets the static texts, using placeholders for
 * undiscovered skills. UpdateSlot switches between locked and unlocked views, fills the progress
 * bar, shows requirements, and sets up the buy or upgrade button and the equip button. The upgrade
 * button buys a discovered skill or upgrades an unlocked one, charging Price first; it then
 * refreshes the panel and the gold display. Equip is acted on only for unlocked skills.
 */
using UnityEngine;

public class SkillItemSlot: ItemSlot {

	public UILabel descrLabel;
	public UILabel requirementsLabel;
	public ButtonHandler equipButton;
	public ButtonHandler upgradeButton;
	public UISprite upgradeSprite;
	public UILabel priceLabel;

	public GameObject unlockedGo;
	public GameObject lockedGo;

	public UIFilledSprite progressBar;
	public UILabel upgradeDescription;

	private Skill skill;

	void Start () {
		upgradeButton.OnClickEvent = new ButtonHandler.ButtonEvent (ClickedUpgrade);
		equipButton.OnClickEvent = new ButtonHandler.ButtonEvent (ClickedEquip);
	}
	
	private void ClickedUpgrade() {
		// UpdateSlot disables this button when the player cannot afford the price or the
		// requirements are unmet, so clicks are ignored in those cases.
		if (upgradeButton.IsEnabled) {
			// An unlocked skill is upgraded, while a skill that is only discovered is bought; an
			// undiscovered skill is not charged, but the panel still refreshes.
			if (skill.Unlocked) {
				Main.PlayerStats.TakeMoney(skill.Price);
				skill.Upgrade();
			} else if (skill.Discovered) {
				Main.PlayerStats.TakeMoney(skill.Price);
				skill.Buy();			
			}
			UpdatePanel();
			GameObject.FindObjectOfType<GoldBar>().UpdateGold();
		}
	}
	
	private void ClickedEquip() {
		if (skill.Unlocked) {
			skill.Equip();
			UpdatePanel();
		}
	}

	override public void Init(int index) {
		skill = Main.SkillManager.Skills[index];

		icon.spriteName = (skill.Discovered) ? skill.Icon : "notYetDiscovered";
		nameLabel.text = (skill.Discovered) ? skill.Name : Props.LABEL_NotYetDiscovered;
		descrLabel.text = (skill.Discovered) ? skill.Description : "";

		// Each skill category uses its own progress sprite, named progress_ followed by the
		// category.
		progressBar.spriteName = "progress_" + skill.Category;

		GetComponent<Exclamation>().Init(new IViewable[] { skill });
	}

	override public void UpdateSlot() {
		unlockedGo.gameObject.SetActive(skill.Unlocked);
		lockedGo.gameObject.SetActive(!skill.Unlocked);

		if (skill.Unlocked) {
			icon.color = (skill.Id == Main.SkillManager.CurrentSkill.Id) ? Color.white : new Color(0.85f, 0.85f, 0.85f);
		} else if (skill.Discovered) {
			icon.color = new Color(0.25f, 0.25f, 0.25f);
		}
		else {
			icon.color = Color.white;
		}

		iconHolder.spriteName = (skill.Id == Main.SkillManager.CurrentSkill.Id) ? "iconframeEquipped" : "iconframe";
		iconHolder.color = widget.color = widgetBackground.color = (skill.Unlocked) ? Color.white : new Color(0.6f, 0.6f, 0.6f);
		widget.spriteName = (skill.Id == Main.SkillManager.CurrentSkill.Id) ? "widgetEquipped" : "widget";

		nameLabel.color = (skill.SkillColor);
		// The requirement text appears only for a discovered, still locked skill whose
		// requirements are not yet met; in every other case it is empty.
		requirementsLabel.text = (skill.Unlocked || !skill.Discovered || skill.RequirementsMet) ? "" : Props.LABEL_Requires + " " + skill.Requirements;
		requirementsLabel.color = skill.RequirementsMet ? Color.green : Props.COLOR_RED;

		// The float casts prevent integer division; for example, level 2 of 5 fills 0.4 rather
		// than 0.
		progressBar.fillAmount = (float)skill.UpgradeLevel / (float)skill.MaxUpgradeLevel;
		upgradeDescription.text = skill.UpgradeDescription;
		descrLabel.color = new Color(0.6f, 0.6f, 0.6f);
		
		// The upgrade controls appear only while the skill is discovered and below its maximum
		// level. Their parent objects are toggled, so the button and the price hide together.
		if (skill.UpgradeLevel < skill.MaxUpgradeLevel && skill.Discovered) {
			NGUITools.SetActive(upgradeButton.transform.parent.gameObject, true);
			NGUITools.SetActive(priceLabel.transform.parent.gameObject, true);

			// The icon and color show study for an unlocked skill and buy for a discovered one.
			upgradeSprite.spriteName = skill.Unlocked ? "buttonicon_study" : "buttonicon_buy";
			upgradeSprite.MakePixelPerfect();
			upgradeButton.Target.color = skill.Unlocked ? Props.COLOR_BUTTON_UPGRADE : Props.COLOR_BUTTON_BUY;

			int price = skill.Price;
			priceLabel.text = price.ToString();

			// When money is short, or the requirements are unmet, the price turns red and the
			// button is disabled.
			if (Main.PlayerStats.HasMoney(price)) {
				upgradeSprite.color = skill.RequirementsMet ? Props.COLOR_GOLDPRICE : Props.COLOR_RED;
				priceLabel.color = skill.RequirementsMet ? Props.COLOR_GOLDPRICE : Props.COLOR_RED;
				if (skill.RequirementsMet) upgradeButton.SetEnable(true, true);
				else upgradeButton.SetEnable(false, false);
			}
			else {
				upgradeSprite.color = Props.COLOR_RED;
				priceLabel.color = Props.COLOR_RED;
				upgradeButton.SetEnable(false, false);
			}		
		}
		else {
			NGUITools.SetActive(upgradeButton.transform.parent.gameObject, false);
			NGUITools.SetActive(priceLabel.transform.parent.gameObject, false);
		}
		
		// Equip is offered only for an unlocked skill that is not the current skill.
		if (skill.Unlocked && skill.Id != Main.SkillManager.CurrentSkill.Id) {			
			NGUITools.SetActive(equipButton.gameObject, true);
		}
		else {
			NGUITools.SetActive(equipButton.gameObject, false);
		}
	}

	/// <summary>
	/// The slot's main button is the upgrade button, not the equip button.
	/// </summary>
	override public ButtonHandler Button {
		get {
			return upgradeButton;
		}
	}

}
