// Stand-in for the UI toolkit's (NGUI 2.x) UISlider: keeps a value from 0 to 1 and calls
// onValueChange when it changes. Nothing is dragged or drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;

	private float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (onValueChange != null) onValueChange(mValue);
		}
	}
}
