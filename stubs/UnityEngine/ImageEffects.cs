// Stand-in for the standard assets' vignette image effect
// (UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration). Nothing is rendered: it is a
// component the game switches on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour { }
}
