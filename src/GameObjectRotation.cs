using UnityEngine;

public class GameObjectRotation : MonoBehaviour {
	public int degPerSec = 45;
	Transform myTransform;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// degPerSec is applied per second, scaled by frame time, around the local z axis.
		myTransform.Rotate(0, 0, degPerSec * Time.deltaTime);
	}
}
