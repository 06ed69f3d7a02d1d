// Stand-in for the UI toolkit's (NGUI 2.x) UIRoot: the top of the UI hierarchy, which keeps the
// virtual screen height the UI is laid out for. No scaling is applied.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
