/*
 * One entry in a list of gear upgrades. SetUpgrade stores the upgrade with its unlocked and
 * installed flags and redraws. A click passes the upgrade to OnSelect when a listener is set.
 */
using UnityEngine;

public class GearItemUpgrade : MonoBehaviour {
	public delegate void GearUpgradeEvent(UpgradeProperty upgrade);
	public GearUpgradeEvent OnSelect;
	public UISprite icon;
	public UILabel descriptionLabel;
	public ButtonHandler button;
	public UISprite plusButton;
	private UpgradeProperty upgrade;
	private bool installed;
	private bool unlocked;

	void Start () {
		Init();
	}

	public void Init() {
		button.OnClickEvent = ClickedSelect;
	}

	/// <summary>
	/// Passing a null upgrade hides the whole element.
	/// </summary>
	public void SetUpgrade(UpgradeProperty upgrade, bool unlocked = false, bool installed = false) {
		this.upgrade = upgrade;
		this.installed = installed;
		this.unlocked = unlocked;
		UpdateElement();
	}

	public void ClickedSelect() {
		if (OnSelect != null) {
			OnSelect(upgrade);
		}
	}

	public void UpdateElement() {
		if (upgrade != null) {
			NGUITools.SetActive(gameObject, true);
			icon.spriteName = "forgedToken" + upgrade.Level;
			descriptionLabel.text = upgrade.Name;
			// The button, and the plus sprite with it, works only for an upgrade that is unlocked
			// but not yet installed. The token icon shows only once the upgrade is installed.
			bool btnEnabled = !installed && unlocked;
			button.SetEnable(btnEnabled);
			Color grayColor = new Color(0.6f, 0.6f, 0.6f);
			// Levels 0–2 pick copper, silver or gold plus sprites. Installed names turn white and
			// others grey. Any other level keeps the previous sprite and colour.
			switch (upgrade.Level) {
				case 0:
					plusButton.spriteName = "upgradeBtnCopper";
					descriptionLabel.color = (installed) ? Color.white : grayColor;
					break;
				case 1:
					plusButton.spriteName = "upgradeBtnSilver";
					descriptionLabel.color = (installed) ? Color.white : grayColor;
					break;
				case 2:
					plusButton.spriteName = "upgradeBtnGold";
					descriptionLabel.color = (installed) ? Color.white : grayColor;
					break;
			}
			NGUITools.SetActive(plusButton.gameObject, btnEnabled);
			NGUITools.SetActive(icon.gameObject, installed);
		}
		else {
			NGUITools.SetActive(gameObject, false);
		}
	}
}
