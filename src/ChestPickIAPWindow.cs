/*
 * Keeps a purchase popup hidden until Open is called, and hides it again when the close button is
 * pressed or any listed item reports a purchase.
 */
using UnityEngine;

public class ChestPickIAPWindow : MonoBehaviour 
{
	public ButtonHandler closeButton;
	public ChestpickIAPItem[] iapItems;

	private void Start () 
	{
		Close ();
		foreach (ChestpickIAPItem item in iapItems) 
		{
			item.OnBuy += Close;
		}
		closeButton.OnClickEvent = Close;
	}

	private void Update () 
	{
	
	}

	public void Open()
	{
		NGUITools.SetActive (gameObject, true);
	}

	public void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
