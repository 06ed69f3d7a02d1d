/*
 * A floating joystick whose base jumps to where a drag starts, and whose tip and base fade
 * together between alpha 0 and 0.5. Start hooks the drag callbacks, records the tip's resting
 * position and hides the stick instantly. Update advances the fade set by StartTween, and Show and
 * Hide switch the collider so that drags register only while the stick is shown.
 */
using UnityEngine;

public class JoystickDetached : Joystick
{
    private UISprite joystickTip;

    private bool tween;
    private float tweenDir = 1;

    /// <summary>
    /// Resting local position of the tip, read in Start and reused by Show to recenter both tip and
    /// base.
    /// </summary>
    private Vector3 defaultPos = Vector3.zero;

    void Start() 
    {
        joystick.OnStartDrag = HandleStartDrag;
        joystick.OnEndDrag = HandleEndDrag;

        joystickTip = joystick.joystickTip.GetComponent<UISprite>();

        defaultPos = joystickTip.transform.localPosition;

        Hide(true);
    }
    
    void Update() 
    {
        if (tween)
        {
            // for now tweening the alpha of both joystick-icon and -base
            float apha = joystickTip.alpha;
            // Alpha moves one unit per second in the direction of tweenDir and is capped at 0.5,
            // so a fade in from 0 takes half a second; at 60 fps each step is about 0.017.
            apha = Mathf.Clamp(apha + CustomTime.DeltaTime * tweenDir, 0, 0.5f);
            joystickBG.color = joystickTip.color = new Color(1, 1, 1, apha);

            // force redraw
            joystickBG.MarkAsChanged();
            joystickTip.MarkAsChanged();

            // The clamp makes the exact comparison with 0 reachable, which is what ends a fade
            // out.
            if ((tweenDir > 0 && apha >= 0.5f) || (tweenDir < 0 && apha == 0))
            {
                tween = false;
            }
        }
    }

    void StartTween(float dir = 1)
    {
        tween = true;
        tweenDir = dir;
    }

    void HandleStartDrag(Vector3 pos)
    {
        // Only x and y follow the drag start; the base keeps its own depth.
        joystickBG.transform.position = new Vector3(pos.x, pos.y, joystickBG.transform.position.z);
        
        StartTween();
    }

    void HandleEndDrag()
    {
        StartTween(-1);
    }


    public override void Show()
    {
        NGUITools.SetActive(gameObject, true);

        defaultPos += new Vector3(0, 0.001f, 0);
        joystickTip.transform.localPosition = defaultPos;
        joystickBG.transform.localPosition = new Vector3(defaultPos.x, defaultPos.y, joystickBG.transform.localPosition.z);
        joystickTip.MarkAsChanged();
        joystick.GetComponent<Collider>().enabled = true;

        StartTween();
    }

    public override void Hide(bool instant = false)
    {
        // Disabling the collider stops new drags on the hidden stick; the fade or instant clear
        // only changes what is visible.
        joystick.GetComponent<Collider>().enabled = false;

        if (instant)
        {
            joystickTip.alpha = 0;
            joystickBG.alpha = 0;
            joystickTip.MarkAsChanged();
            joystickBG.MarkAsChanged();
        }
        else
        {
            StartTween(-1);
        }
    }
}
