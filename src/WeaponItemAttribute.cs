/*
 * Shows one weapon attribute as an icon, a sign and a magnitude. The row stays grey until
 * UpdateLabelColor(true) makes bonuses white and other values red.
 */
using UnityEngine;

public class WeaponItemAttribute : MonoBehaviour
{

	#region Fields
	public UISprite icon;
	public UILabel label;
	public UILabel labelMod;

	Props.WeaponAttrProps props;
	#endregion

	#region MonoBehaviour
	void Start()
	{
		
	}

	void Update()
	{

	}
	#endregion

	public void Init(Props.WeaponAttrProps props)
	{
		this.props = props;
		icon.spriteName = "attributeicon_" + props.attribute_name;
		// Zero counts as negative here, giving "-" and "0".
		labelMod.text = props.attribute_value > 0 ? "+" : "-";
		label.text = props.attribute_value > 0 ? props.attribute_value.ToString() : props.attribute_value.ToString().Replace("-", string.Empty);

		UpdateLabelColor(false);
	}

	/// <summary>
	/// Init always leaves the row grey.
	/// </summary>
	public void UpdateLabelColor(bool enable) {
		if (!enable) {
				this.label.color = this.labelMod.color = Color.gray;
				this.icon.color = Color.gray;
		} else {
			if (this.props.attribute_value > 0) {
				this.labelMod.color = this.label.color = Color.white;
			} else {
				this.labelMod.color = this.label.color = Color.red;
			}
			this.icon.color = Color.white;
		}
	}
}
