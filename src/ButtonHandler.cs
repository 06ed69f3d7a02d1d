/*
 * Drives an NGUI button. Clicks and presses go through Trigger, which may switch the stored input
 * scheme outside game levels, then plays the click or disabled sound and raises OnClickEvent.
 * Focus and DeFocus show and hide an optional ButtonAltControl, and SetEnable toggles the collider
 * together with the enabled flag. OnPress tracks press state, a global press id and a timestamp so
 * callers can read press duration.
 */
using UnityEngine;
using InControl;

public class ButtonHandler : MonoBehaviour
{
    #region Original ButtonHandler.cs

    public SoundEffectClip clickSound = SoundEffectClip.GUI_BUTTON_CLICK;
    public SoundEffectClip disabledSound = SoundEffectClip.GUI_BUTTON_DISABLED;
    public SoundEffectClip focusSound = SoundEffectClip.GUI_BUTTON_HOVER;
    public bool hasButtonHiLite = true;
    public bool alwaysSelectable = true;
    public bool hasFrameHiLite;
    public UISprite frameTarget; //If this button has a seperated button container
	public ButtonAltControl altControl;

    /// <summary>
    /// The alt control starts hidden and is only shown by Focus or by SetEnable.
    /// </summary>
    void Start()
    {
        if( altControl != null )
            altControl.SetState(false);
    }

    private void OnClick()
    {
        Trigger();
    }

    // Detect which input scheme we are using
    InputScheme DetectControlScheme() {
        if (Input.touchCount > 0) {
            return InputScheme.Touch;
        }

        if (
            Input.GetMouseButtonUp(0)       ||
            Input.GetMouseButtonDown(0)     ||
            Input.GetButton("Submit")       ||
            Input.GetButtonDown("Submit")   ||
            Input.GetButtonUp("Submit")
        ) {
            return InputScheme.MouseAndKeyboard;
        }

        if (InputManager.ActiveDevice.AnyButton) {
            return InputScheme.Gamepad;
        }

        return InputScheme.None;
    }

    // The mouse is hovering over this button
    public virtual void Focus(bool manual)
    {
        // Only a manual focus plays the sound, at volume 0.8.
        if (manual && focusSound != SoundEffectClip.NONE)
            Main.SoundManager.PlayClip(focusSound, 0.8f);

        if (OnFocus != null) {
            OnFocus();
        }

		// The alt control appears only for an enabled button, while DeFocus hides it in every
		// case.
		if (altControl != null && isEnabled) {
			altControl.SetState(true);
		}
    }

    // The mouse is no longer hovering this button
    public virtual void DeFocus()
    {
		if (altControl != null) {
			altControl.SetState(false);
		}
    }

    // The button is pressed
    public virtual void Press(int num = 0)
    {
        Trigger();
    }

    private void Trigger()
    {
		// Detect inputScheme by clicking a button
		if (!Main.IsGameLevel) {
			// The scheme is written only when one was detected and it differs from the stored one.
			InputScheme scheme = DetectControlScheme();

			if (scheme != InputScheme.None && scheme != Main.Options.InputScheme) {
				// Set inputScheme.
				Main.Options.InputScheme = scheme;
			}
		}

        // This reads the raw flag, so a button on an inactive object still counts as enabled here,
        // unlike IsEnabled.
        if (isEnabled)
        {
            SoundManager.Instance.PlayClip(clickSound, 0.8f);
            if (OnClickEvent != null) OnClickEvent();
        }
        else
            SoundManager.Instance.PlayClip(disabledSound, 0.8f);
    }

    /// <summary>
    /// Returns null when the object has no UIImageButton.
    /// </summary>
    public UISprite Target
    {
        get
        {
            var button = GetComponent<UIImageButton>();
            if (button != null)
                return button.target;
            return null;
        }
    }

    public UISprite FrameTarget
    {
        get { return frameTarget; }
    }

    /// <summary>
    /// Requires a UIImageButton on the same object; each flag chooses which sprite slot receives
    /// the name.
    /// </summary>
    public void SetSprite(string spriteName, bool target = true, bool normal = true,
        bool hover = true, bool pressed = true)
    {
        if (target) GetComponent<UIImageButton>().target.spriteName = spriteName;
        if (normal) GetComponent<UIImageButton>().normalSprite = spriteName;
        if (hover) GetComponent<UIImageButton>().hoverSprite = spriteName;
        if (pressed) GetComponent<UIImageButton>().pressedSprite = spriteName;
    }

    /// <summary>
    /// Turning the collider off stops NGUI from sending input events. Target visibility is set
    /// independently of enable, and the alt control follows enable only when alwaysVisible is set.
    /// </summary>
    public void SetEnable(bool enable, bool targetVisible = true)
    {
        GetComponent<Collider>().enabled = enable;
        isEnabled = enable;
        if(Target != null) NGUITools.SetActive(Target.gameObject, targetVisible);

		if (altControl != null && altControl.alwaysVisible) {
			altControl.SetState(enable);
		}
    }

    public bool IsEnabled
    {
        get { return isEnabled && gameObject.activeInHierarchy; }
    }

    public bool IsSelectable
    {
        get { return alwaysSelectable || isEnabled; }
    }

    public delegate void ButtonEvent();
    public ButtonEvent OnClickEvent;
    public ButtonEvent OnPressEvent;
    public ButtonEvent OnFocus;
    bool isEnabled = true;
    public delegate void OnPressedDelegate(ButtonHandler caller);
    public OnPressedDelegate OnPressed;
    bool isPressed, isHovered;
    float pressTimestamp;
    /// <summary>
    /// Static, so every handler shares one counter, and PressId values order presses across all
    /// buttons.
    /// </summary>
    static int idCounter = 0;
    int pressId;

    /// <summary>
    /// Listeners and the warning fire only when the state changes, but OnPressEvent fires on every
    /// call, for releases as well.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (this.isPressed != isPressed)
        {
            this.isPressed = isPressed;
            if (this.isPressed)
            {
                pressId = idCounter++;
                pressTimestamp = Time.time;
            }
            if (OnPressed != null) OnPressed(this);
            else if (OnClickEvent == null && OnPressEvent == null)
                Debug.LogWarning("No Buttonhandler in " + gameObject.name);
        }
        if (OnPressEvent != null) OnPressEvent();
    }

    void OnHover(bool isHovered)
    {
        this.isHovered = isHovered;
    }

    public bool IsHovered { get { return isHovered; } }
    public bool IsPressed { get { return isPressed; } }
    public int PressId { get { return pressId; } }

    public float PressTime
    {
        // Pressed at 10.0 s and read at 12.5 s gives 2.5; once released it gives 0.
        get { return IsPressed ? Time.time - pressTimestamp : 0; }
    }

    #endregion

}
