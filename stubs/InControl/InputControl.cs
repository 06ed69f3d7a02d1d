// Stand-ins for the input library's (InControl) controls: a button or axis (InputControl) and a
// stick or direction pad (TwoAxisInputControl). No device is read here, so every control is idle:
// never pressed, value 0, unchanged.
namespace InControl
{
	public class InputControl
	{
		public bool IsPressed { get { return false; } }
		public bool WasPressed { get { return false; } }
		public bool WasReleased { get { return false; } }
		public float Value { get { return 0f; } }

		public static implicit operator bool(InputControl control) { return control.IsPressed; }
		public static implicit operator float(InputControl control) { return control.Value; }
	}

	public class TwoAxisInputControl
	{
		private InputControl mUp = new InputControl();
		private InputControl mDown = new InputControl();
		private InputControl mLeft = new InputControl();
		private InputControl mRight = new InputControl();

		/// <summary>How far the stick must be pushed before a direction counts as pressed.</summary>
		public float StateThreshold { get; set; }

		public InputControl Up { get { return mUp; } }
		public InputControl Down { get { return mDown; } }
		public InputControl Left { get { return mLeft; } }
		public InputControl Right { get { return mRight; } }
		public bool HasChanged { get { return false; } }
	}
}
