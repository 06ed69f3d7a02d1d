/*
 * Shows a key bundle's amount and price; on a button click it adds value keys to the player's
 * stats, saves the game at once and raises OnBuy.
 */
using UnityEngine;

public class ChestpickIAPItem : MonoBehaviour
{
	public delegate void ItemEvent();
	public ItemEvent OnBuy;
	public ButtonHandler button;
	public UILabel labelValue;
	public UILabel labelPrice;
	public int value = 1;
	public float price = 0.99f;

	void Start()
	{
		labelValue.text = value.ToString();
		labelPrice.text = price.ToString();
		button.OnClickEvent = ClickedBuy;
	}

	private void ClickedBuy()
	{
		Main.PlayerStats.Keys += value;
		Main.SaveGame.Save();

		if( OnBuy != null )
			OnBuy();
	}
}
