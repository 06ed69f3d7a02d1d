/*
 * Base joystick that reports the stick position from its UICircleButton and toggles its whole
 * GameObject in SetEnabled. Show and Hide do nothing here and are overridden by JoystickFixed and
 * JoystickDetached.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public UICircleButton joystick;
    public UISprite joystickBG;
    
    void Start() 
    {
    
    }
    
    void Update() 
    {
    
    }
    
    public Vector2 CurPosition
    {
        get { return joystick.CurPosition; }
    }

    public virtual void SetEnabled(bool enabled)
    {
        NGUITools.SetActive(gameObject, enabled);
    }

    public virtual void Show()
    {

    }

    public virtual void Hide(bool instant = false)
    {

    }
}
