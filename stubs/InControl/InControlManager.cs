// Stand-in for the input library's (InControl) InControlManager: the scene component that runs the
// InputManager. There are no devices here, so it does nothing.
using UnityEngine;

namespace InControl
{
	public class InControlManager : MonoBehaviour
	{
	}
}
