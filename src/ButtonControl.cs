using UnityEngine;

public class ButtonControl : MonoBehaviour
{
	// Whether or not the button controls some sort of movement
	public bool horizontalControl = false;
	public bool verticalControl = false;

	/// <summary>
	/// The value passed through is the control's movement amount.
	/// </summary>
	public delegate void ControlEvent(float value);

	public ControlEvent OnHorizontal;
	public ControlEvent OnVertical;


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	// Horizontal control moved
	public void Horizontal (float amount)
	{
		// Nothing happens when no listener is attached.
		if(OnHorizontal != null) {
			OnHorizontal(amount);
		}
	}

	// Vertical control moved
	public void Vertical (float amount)
	{
		if(OnVertical != null) {
			OnVertical(amount);
		}
	}
}
