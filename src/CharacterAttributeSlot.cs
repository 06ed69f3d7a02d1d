/*
 * A UI slot for one character attribute: Init binds it by index, UpdateSlot shows progress,
 * upgrade availability and the current weapon's modifier, and an upgrade click spends a skill
 * point, then calls UpdatePanel and the skill-point display.
 */
using UnityEngine;

public class CharacterAttributeSlot : ItemSlot 
{
    public ButtonHandler upgradeButton;
    public UIFilledSprite progressBar;
    public UILabel progressLabel;
    public UILabel attributeModifier;

    private CharacterAttribute attribute;
    
    
    
    // Use this for initialization
    void Start () {
        // ClickedUpgrade uses attribute, so Init must have run before the button is clicked.
        upgradeButton.OnClickEvent = ClickedUpgrade;
        
    }

    void ClickedUpgrade() {
        if (Main.PlayerStats.SkillPoints > 0) {
            Main.PlayerStats.SkillPoints--;
            attribute.Upgrade();
            UpdatePanel();
            GameObject.FindObjectOfType<GoldBar>().UpdateSkillPoints();
        }
    }

    public override void Init (int index)
    {
        attribute = Main.CharacterStatsManager.Attributes[index];
        icon.spriteName = attribute.Icon;
        nameLabel.text = attribute.Name;
    
    }

    public override void UpdateSlot ()
    {
        progressBar.fillAmount = attribute.Progress;
        progressLabel.text = attribute.SpentPoints + "/" + attribute.MaxSpentPoints;

        // The button shows only while points remain to spend and a skill point is available; at
        // 5/5 it hides.
        if (attribute.SpentPoints < attribute.MaxSpentPoints && Main.PlayerStats.SkillPoints > 0)
        {
            NGUITools.SetActive(upgradeButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(upgradeButton.gameObject, false);
        }

        // Cleared first so a weapon without a matching prop shows nothing; if several props match,
        // the last one wins.
        attributeModifier.text = string.Empty;
        foreach (Props.WeaponAttrProps attrProp in Main.WeaponManager.CurrentWeapon.AttributeProps)
        {
            if(attrProp.attribute_name == attribute.Id)
            {
                // Positive values get an explicit plus, e.g. 3 becomes "+3"; zero shows as "0" in
                // red.
                string sign = attrProp.attribute_value > 0 ? "+" + attrProp.attribute_value : attrProp.attribute_value.ToString();
                attributeModifier.text = sign + " (" + Main.WeaponManager.CurrentWeapon.Name + ")";      
                attributeModifier.color = attrProp.attribute_value > 0 ? Color.white : Color.red;
            }
        }


    }

    public override ButtonHandler Button
    {
        get { return upgradeButton; }
    }

}
