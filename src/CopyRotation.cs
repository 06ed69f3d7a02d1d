using UnityEngine;

public class CopyRotation : MonoBehaviour {
	
	public Transform target;
	public bool keepOffset = false;
	
	private Vector3 offset = Vector3.zero;
	// Use this for initialization
	void Start () {
		if(keepOffset){
			offset = transform.eulerAngles;
		}
	}
	
	void LateUpdate(){
		// Offset is the object's own start angles, subtracted rather than added to the target's
		// angles.
		transform.eulerAngles = target.eulerAngles - offset;
	}
}
