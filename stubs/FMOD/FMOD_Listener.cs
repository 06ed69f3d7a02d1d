// Stand-in for the sound middleware's FMOD_Listener: the component that places the listener in
// the scene. There is no sound here, so it does nothing.
using UnityEngine;

public class FMOD_Listener : MonoBehaviour
{
}
