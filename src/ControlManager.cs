/*
 * Reads player input each frame from a gamepad (through InControl), from mouse and keyboard, or
 * from touch. It turns that input into a movement direction and into presses on the in-game GUI
 * action buttons. UpdateUnit is the single per-frame entry point and runs four steps in order. It
 * re-detects which scheme the player is using and writes it to the shared options, computes
 * movement, polls only the active scheme's buttons, then checks Escape. Movement goes out through
 * OnControldDirChanged only when the direction differs from the previous frame, while button
 * presses and cutscene skips are forwarded directly to Game.IngameGui and Game.GameplayCam.
 */
using UnityEngine;
using InControl;

public class ControlManager : MonoBehaviour
{
    private bool useMouseForMovement;

    public delegate void ButtonDelegate(bool pressed);

    public ButtonDelegate OnAction1Pressed;
    public ButtonDelegate OnAction2Pressed;
    public ButtonDelegate OnAction3Pressed;
    public ButtonDelegate OnThrowButtonPressed;

    public delegate void OnControlDirChangedDelegate(Vector2 newDir);
    public OnControlDirChangedDelegate OnControldDirChanged;




    /// <summary>
    /// Backed by Main.Options rather than a field, so a scheme switch detected here is visible to
    /// anything else reading the options, and a change made elsewhere is picked up on the next
    /// frame.
    /// </summary>
    private InputScheme inputScheme
    {
        get
        {
            return Main.Options.InputScheme;
        }
        set
        {
            Main.Options.InputScheme = value;
        }
    }

    public void StartUnit()
    {

    }



    public void UpdateUnit()
    {
        // Scheme detection runs first so that movement and button polling in this same frame
        // already use the device the player just touched.
        CheckIfControlSchemeChanged();

        UpdateMovement();

        if (inputScheme == InputScheme.Gamepad)
        {
            UpdateGamepadButtons();
        }
        else if (inputScheme == InputScheme.MouseAndKeyboard)
        {
            UpdateMouseAndKeyboard();
        }
        else if (inputScheme == InputScheme.Touch)
        {
            UpdateTouches();
        }

        // Escape is checked whatever the scheme, so pause works from the keyboard even while a
        // gamepad or touch is active.
        UpdateGlobalKeys();
    }

    private void UpdateGlobalKeys()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Game.IngameGui.ClickedPause();
        }
    }

    /// <summary>
    /// Direction sent in the last change event; compared each frame so subscribers hear only about
    /// changes, including the drop to zero when input stops.
    /// </summary>
    private Vector2 lastDirection;
    /// <summary>
    /// Reference direction whose angle is added to the input's angle in UpdateMovement, so stick
    /// and key input are rotated by it before being published; the default Vector2.up is the base
    /// angle.
    /// </summary>
    public Vector2 camRotationOffset = Vector2.up;
    private void UpdateMovement()
    {
        Vector2 dir;

        // Mouse steering skips the rotation because GetMovementFromMouse already yields a
        // direction on the world plane from the player to the cursor.
        if (inputScheme == InputScheme.MouseAndKeyboard
            && useMouseForMovement)
        {
            dir = GetMovementFromMouse();
            dir = dir.normalized;
        }
        else
        {
            dir = GetMovement();
            dir = dir.normalized;
            // The rotation is applied only to non-zero input, so released controls still publish
            // exactly Vector2.zero.
            if (dir != Vector2.zero)
            {
                float angle = GeneralHelper.Vec2Deg(camRotationOffset) + GeneralHelper.Vec2Deg(dir);
                dir = GeneralHelper.Deg2Vec(angle);
            }
        }

        // Unity's Vector2 equality is approximate within a tiny tolerance, so differences below it
        // raise no event.
        if (dir != lastDirection)
        {
            OnControldDirChanged(dir);
        }

        lastDirection = dir;
    }

    private void UpdateGamepadButtons()
    {
        // ActiveDevice is the device InControl last saw in use; Options.UseController and the null
        // check together gate every gamepad button below.
        InputDevice controller = InputManager.ActiveDevice;

        if (Options.UseController && controller != null)
        {
            // During a cutscene Action1 both skips it here and, further down, presses
            // actionButton2 in the same frame.
            if (controller.Action1.WasPressed
                && Game.GameplayCam.IsInCutScene)
            {
                Game.GameplayCam.SkipCutscene();
            }

            // Action2 drives actionButton1 and Action1 drives actionButton2. IsPressed is true on
            // every frame the button is held, so OnPress(true) repeats each frame, while the
            // release is sent once.
            if (controller.Action2.IsPressed)
            {
                Game.IngameGui.actionButton1.OnPress(true);
            }
            if (controller.Action2.WasReleased)
            {
                Game.IngameGui.actionButton1.OnPress(false);
            }

            if (controller.Action1.IsPressed)
            {
                Game.IngameGui.actionButton2.OnPress(true);
            }
            if (controller.Action1.WasReleased)
            {
                Game.IngameGui.actionButton2.OnPress(false);
            }

            if (controller.Action3.IsPressed)
            {
                Game.IngameGui.actionButton3.OnPress(true);
            }
            if (controller.Action3.WasReleased)
            {
                Game.IngameGui.actionButton3.OnPress(false);
            }

            if (controller.MenuWasPressed)
            {
                Game.IngameGui.ClickedPause();
            }
        }
    }


    private void UpdateMouseAndKeyboard()
    {
        // When the left mouse button steers movement, only the right button is free, so it takes
        // over actionButton1 and actionButton2 gets no mouse binding.
        if (useMouseForMovement)
        {
            if (Input.GetMouseButtonDown(1))
            {
                Game.IngameGui.actionButton1.OnPress(true);
            }
            if (Input.GetMouseButtonUp(1))
            {
                Game.IngameGui.actionButton1.OnPress(false);
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                Game.IngameGui.actionButton1.OnPress(true);
            }
            if (Input.GetMouseButtonUp(0))
            {
                Game.IngameGui.actionButton1.OnPress(false);
            }

            if (Input.GetMouseButtonDown(1))
            {
                Game.IngameGui.actionButton2.OnPress(true);
            }
            if (Input.GetMouseButtonUp(1))
            {
                Game.IngameGui.actionButton2.OnPress(false);
            }
        }

        // The Fire1 to Fire3 buttons from Unity's input settings feed the same three GUI buttons
        // in both mouse modes, each as one press on down and one release on up.
        if (Input.GetButtonDown("Fire1"))
        {
            Game.IngameGui.actionButton1.OnPress(true);
        }
        if (Input.GetButtonUp("Fire1"))
        {
            Game.IngameGui.actionButton1.OnPress(false);
        }
        if (Input.GetButtonDown("Fire2"))
        {
            Game.IngameGui.actionButton2.OnPress(true);
        }
        if (Input.GetButtonUp("Fire2"))
        {
            Game.IngameGui.actionButton2.OnPress(false);
        }
        if (Input.GetButtonDown("Fire3"))
        {
            Game.IngameGui.actionButton3.OnPress(true);
        }
        if (Input.GetButtonUp("Fire3"))
        {
            Game.IngameGui.actionButton3.OnPress(false);
        }

        // Any of the three Fire buttons going down this frame skips a running cutscene.
        if (Game.GameplayCam.IsInCutScene)
        {
            if (Input.GetButtonDown("Fire1") || Input.GetButtonDown("Fire2") || Input.GetButtonDown("Fire3"))
            {
                Game.GameplayCam.SkipCutscene();
            }
        }
    }

    private void UpdateTouches()
    {
        // Touch only skips cutscenes here; touch movement comes from the on-screen joystick in
        // GetMovement.
        if (Game.GameplayCam.IsInCutScene
            && TouchWasPressed())
        {
            Game.GameplayCam.SkipCutscene();
        }
    }

    /// <summary>
    /// True when at least one touch entered the Began phase this frame, so a held finger does not
    /// keep skipping.
    /// </summary>
    private bool TouchWasPressed()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                Touch touch = Input.touches[i];
                if (touch.phase == TouchPhase.Began)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Raw input direction for the active scheme, with x negated in every branch; for scheme None
    /// it stays Vector2.zero. Touch uses the on-screen joystick position normalized to unit length,
    /// so a partly pushed joystick still gives full length.
    /// </summary>
    private Vector2 GetMovement()
    {
        Vector2 dir = Vector2.zero;

        if (inputScheme == InputScheme.Gamepad)
        {
            dir.x = InputManager.ActiveDevice.LeftStickX * -1;
            dir.y = InputManager.ActiveDevice.LeftStickY;
        }
        else if (inputScheme == InputScheme.MouseAndKeyboard)
        {
            dir.x = Input.GetAxis("HorizontalKeys") * -1;
            dir.y = Input.GetAxis("VerticalKeys");
        }
        else if (inputScheme == InputScheme.Touch)
        {
            dir = Game.IngameGui.OnScreenJoystick.CurPosition.normalized;
            dir.x *= -1;
        }

        return dir;
    }

    /// <summary>
    /// Only while the left mouse button is held: casts a ray from the main camera through the
    /// cursor onto a horizontal plane at the player's height and returns the XZ offset from the
    /// player to the hit point, unnormalized. Example: player at (2,0,3) and hit at (5,0,7) give
    /// (3,4), which UpdateMovement normalizes to (0.6,0.8).
    /// </summary>
    private Vector2 GetMovementFromMouse()
    {
        if (!Input.GetMouseButton(0))
        {
            return Vector2.zero;
        }

        Plane plane = new Plane(Vector3.up, Game.UnitManager.Player.transform.position);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        float hit;
        Vector3 pos = Vector3.zero;
        if (plane.Raycast(ray, out hit))
        {
            pos = ray.GetPoint(hit);
        }

        return new Vector2(pos.x, pos.z) - new Vector2(Game.UnitManager.Player.transform.position.x, Game.UnitManager.Player.transform.position.z);
    }

    private void CheckIfControlSchemeChanged()
    {
        InputScheme actualScheme = GetActualScheme();
        // None means no input at all this frame; keeping the old scheme then stops an idle frame
        // from resetting it.
        if (actualScheme != InputScheme.None
            && actualScheme != inputScheme)
        {
            inputScheme = actualScheme;
        }
    }

    /// <summary>
    /// Checks in priority order: any touch wins, then any gamepad button or a change on the left
    /// stick, then the key axes, then any of the three mouse buttons. A player touching the screen
    /// while pressing keys is therefore classed as Touch.
    /// </summary>
    private InputScheme GetActualScheme()
    {
        if (Input.touchCount > 0)
        {
            return InputScheme.Touch;
        }
        if (InputManager.ActiveDevice.AnyButton)
        {
            return InputScheme.Gamepad;
        }
        if (InputManager.ActiveDevice.LeftStick.HasChanged)
        {
            return InputScheme.Gamepad;
        }
        if (Input.GetAxis("HorizontalKeys") != 0f
            || Input.GetAxis("VerticalKeys") != 0f)
        {
            return InputScheme.MouseAndKeyboard;
        }
        if (Input.GetMouseButton(0)
            || Input.GetMouseButton(1)
            || Input.GetMouseButton(2))
        {
            return InputScheme.MouseAndKeyboard;
        }
        return InputScheme.None;

    }
}
