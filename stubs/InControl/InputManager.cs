// Stand-in for the input library's (InControl) InputManager: the attached game pads and the one
// in use. None is attached here: Devices is empty and ActiveDevice is an idle device.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public static class InputManager
	{
		private static readonly InputDevice nullDevice = new InputDevice("None");
		private static readonly ReadOnlyCollection<InputDevice> devices = new List<InputDevice>().AsReadOnly();

		/// <summary>Raised when a device is plugged in; never, here.</summary>
		public static event Action<InputDevice> OnDeviceAttached;

		public static InputDevice ActiveDevice { get { return nullDevice; } }

		public static ReadOnlyCollection<InputDevice> Devices { get { return devices; } }
	}
}
