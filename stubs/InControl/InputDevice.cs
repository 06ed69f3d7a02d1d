// Stand-in for the input library's (InControl) InputDevice: a game pad with its buttons and
// sticks. No device is read here, so every control stays idle.
namespace InControl
{
	public class InputDevice
	{
		private InputControl mAction1 = new InputControl();
		private InputControl mAction2 = new InputControl();
		private InputControl mAction3 = new InputControl();
		private InputControl mAction4 = new InputControl();
		private InputControl mDPadLeft = new InputControl();
		private InputControl mDPadRight = new InputControl();
		private InputControl mDPadUp = new InputControl();
		private InputControl mLeftStickX = new InputControl();
		private InputControl mLeftStickY = new InputControl();
		private InputControl mAnyButton = new InputControl();
		private TwoAxisInputControl mLeftStick = new TwoAxisInputControl();
		private TwoAxisInputControl mDirection = new TwoAxisInputControl();

		public InputDevice(string name) { }

		public InputControl Action1 { get { return mAction1; } }
		public InputControl Action2 { get { return mAction2; } }
		public InputControl Action3 { get { return mAction3; } }
		public InputControl Action4 { get { return mAction4; } }
		public InputControl DPadLeft { get { return mDPadLeft; } }
		public InputControl DPadRight { get { return mDPadRight; } }
		public InputControl DPadUp { get { return mDPadUp; } }
		public InputControl LeftStickX { get { return mLeftStickX; } }
		public InputControl LeftStickY { get { return mLeftStickY; } }
		/// <summary>The button pressed, if any; converts to false while none is.</summary>
		public InputControl AnyButton { get { return mAnyButton; } }
		public TwoAxisInputControl LeftStick { get { return mLeftStick; } }
		/// <summary>The direction pad and left stick together.</summary>
		public TwoAxisInputControl Direction { get { return mDirection; } }
		public bool MenuWasPressed { get { return false; } }
	}
}
