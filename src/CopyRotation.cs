using UnityEngine;

public class CopyRotation : MonoBehaviour {
	
	public Transform target;
	public bool keepOffset = false;
	
	private Vector3 offset = Vector3.zero;
	// Use this for initialization
	void Start () {
		if(keepOffset){
			offset = target.eulerAngles - transform.eulerAngles;
		}
	}
	
	void LateUpdate(){
		// Offset is the target's start angles minus the object's own, subtracted from the target's
		// angles.
		transform.eulerAngles = target.eulerAngles - offset;
	}
}
