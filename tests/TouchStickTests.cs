using UnityEngine;
using Xunit;

/// <summary>
/// On a phone (the Touch scheme, with the on-screen controls), the HUD's stick moves the
/// player; touches reach its touch area as the UI toolkit sends them.
/// </summary>
public class TouchStickTests : EngineTest
{
	/// <summary>A phone's run with the stick fixed or detached (Options), in the small arena.</summary>
	static Player OnAPhone(bool fixedStick)
	{
		Application.SetPlatform(RuntimePlatform.Android);
		Boot();
		Main.Options.AnalogStickIsFixed = fixedStick;
		Player player = Play.Level();
		// The HUD slides in (0.3 s) once the intro is over.
		Frames(10);
		return player;
	}

	/// <summary>
	/// A finger landing at the pixel: the UI camera saw it, and the toolkit presses the stick's
	/// touch area, which its collider, shown, lets it hit.
	/// </summary>
	static void Press(Joystick stick, Vector2 pixel)
	{
		Assert.True(stick.joystick.GetComponent<Collider>().enabled);
		UICamera.currentCamera = Object.FindObjectOfType<UICamera>().GetComponent<Camera>();
		UICamera.lastTouchPosition = pixel;
		UICamera.Notify(stick.joystick.gameObject, "OnPress", true);
	}

	/// <summary>The finger moved on to the pixel.</summary>
	static void Drag(Joystick stick, Vector2 pixel)
	{
		Vector2 delta = pixel - UICamera.lastTouchPosition;
		UICamera.lastTouchPosition = pixel;
		UICamera.Notify(stick.joystick.gameObject, "OnDrag", delta);
	}

	static void Release(Joystick stick)
	{
		UICamera.Notify(stick.joystick.gameObject, "OnPress", false);
	}

	[Fact]
	public void DraggingTheFixedStickUpTheScreenRunsThePlayerAlongTheCamerasHeadingUntilReleased()
	{
		Player player = OnAPhone(true);
		Joystick stick = Assert.IsType<JoystickFixed>(Game.IngameGui.OnScreenJoystick);
		// Up the screen, past the stick's reach.
		CombatTests.RunsAlongTheHeadingUntilReleased(player, InputScheme.Touch, () =>
		{
			Press(stick, new Vector2(200f, 150f));
			Drag(stick, new Vector2(200f, 260f));
		}, () => Release(stick));
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void DetachedStickFadesWhenReleasedAndAppearsWhereTheNextTouchBegins()
	{
		OnAPhone(false);
		JoystickDetached stick = Assert.IsType<JoystickDetached>(Game.IngameGui.OnScreenJoystick);
		Press(stick, new Vector2(300f, 500f));
		Release(stick);
		Frames(20);
		Assert.Equal(0f, stick.joystickBG.alpha);

		Press(stick, new Vector2(900f, 200f));
		Frames(20);
		// A pixel a unit from the centre of the 1280 x 720 screen.
		Assert.Equal(260f, stick.joystickBG.transform.position.x, 3);
		Assert.Equal(-160f, stick.joystickBG.transform.position.y, 3);
		Assert.Equal(0.5f, stick.joystickBG.alpha);
		Assert.DoesNotContain("Exception", Log);
	}
}
