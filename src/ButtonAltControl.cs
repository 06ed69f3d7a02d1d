using UnityEngine;


public class ButtonAltControl : MonoBehaviour
{
	public bool alwaysVisible = false;

	// Whether or not the button is currently enabled
	bool currentState = false;
	Vector3 position;


	void Awake()
	{
		// Using touch controls. Turn off this control
		if(Options.HasTouchControls) {
			gameObject.SetActive(false);
		}

		// The resting local position is stored so SetState can offset from it without drifting.
		position = transform.localPosition;
	}
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	// Set whether or not the button is currently enabled
	public void SetState(bool state)
	{
		// The hint moves half a unit along z each way from the stored position and its alpha
		// switches between 1 and 0.
		float z = state ? .5f : -.5f;
		transform.localPosition = new Vector3(position.x, position.y, position.z + z);

		GetComponent<UISprite>().alpha = state ? 1 : 0f;
        GetComponent<UISprite>().MarkAsChanged();
        // The sprite is refreshed immediately so the change shows this frame.
        GetComponent<UISprite>().Update();
	}
}
