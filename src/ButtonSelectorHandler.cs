/*
 * Groups several ButtonHandlers behind one grid entry: focus and defocus fan out to each non-null
 * child, and an action index picks which child is pressed.
 */
using UnityEngine;

public class ButtonSelectorHandler : ButtonHandler {
	public ButtonHandler[] buttons;
	
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public override void Focus(bool manual){
		base.Focus(manual);
		foreach(ButtonHandler bh in buttons){
			if(bh != null)
				bh.Focus(false);
		}
	}
		
	public override void DeFocus(){
		foreach(ButtonHandler bh in buttons){
			if(bh != null)
				bh.DeFocus();
		}
	}
	
	
	public override void Press(int num){
		if(num < buttons.Length && buttons[num] != null)
			buttons[num].Press(0);
	}
}
