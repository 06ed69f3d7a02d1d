/*
 * A joystick that stays in place and shows or hides its tip and base through their ButtonTweener
 * components. Unlike the detached variant, it never moves or fades by itself: IngameGui's Show and
 * Hide calls animate it, and an instant Hide uses FastHide.
 */
using UnityEngine;

public class JoystickFixed : Joystick
{
    protected ButtonTweener joystickTween;
    protected ButtonTweener joystickBGTween;

    void Start() 
    {
        joystickTween = joystick.GetComponent<ButtonTweener>();
        joystickBGTween = joystickBG.GetComponent<ButtonTweener>();
    }
    
	void Update ()
    {
	
	}

    public override void Show()
    {
        joystick.GetComponent<ButtonTweener>().Show();
        joystickBG.GetComponent<ButtonTweener>().Show();
        joystickBG.MarkAsChanged(); // draw circular shape of sprite
    }

    public override void Hide(bool instant = false)
    {
        if (instant)
        {
            joystick.GetComponent<ButtonTweener>().FastHide();
            joystickBG.GetComponent<ButtonTweener>().FastHide();
        }
        else
        {
            joystick.GetComponent<ButtonTweener>().Hide();
            joystickBG.GetComponent<ButtonTweener>().Hide();
        }
    }
}
