using UnityEngine;

public class CopyTransform : MonoBehaviour {
	
	public Transform target;
	public bool keepOffset = false;
	public bool copyX = false;
	public bool copyY = false;
	public bool copyZ = false;
	public float offsetX = 0;
	public float offsetY = 0;
	public float offsetZ = 0;
	
	public bool copyRotation = false;
	public bool keepRotationOffset = false;
	
	private Vector3 offset = Vector3.zero;
	
	Vector3 rotationAxis = Vector3.zero;
	Quaternion rotationOffset = Quaternion.identity;
	
	// Use this for initialization
	void Start () {
		if(keepOffset){
			// Offset is captured once from the start positions; a target null at Start throws here
			// even though LateUpdate checks for it.
			offset = transform.position - target.position;
		}
	}
	
	void OnEnable () {
		if(keepRotationOffset){
			// OnEnable runs before Start, so target must be set in the inspector for this to work.
			rotationAxis = transform.forward - target.transform.forward;
			rotationOffset = Quaternion.FromToRotation(transform.forward, target.transform.forward);
		}else{
			rotationAxis = target.forward;
		}
	}
	
	void LateUpdate(){
		if(target != null){
			//use localposition for parented objects to prevent Overinheritance
			Vector3 targetPos = target.position;
			Vector3 pos = transform.position - offset;
			Vector3 newPos = new Vector3(copyX ? targetPos.x : pos.x, copyY ? targetPos.y : pos.y, copyZ ? targetPos.z : pos.z);
			// Only the chosen axes follow the target; the others keep the object's own position,
			// all shifted by the stored offset.
			transform.position = newPos + offset;
			//offsetValues
			pos = transform.localPosition;
			if(copyX) pos.x += offsetX;
			if(copyY) pos.y += offsetY;
			if(copyZ) pos.z += offsetZ;
			// The fixed offsets are added in local space every frame on the copied axes, after the world
			// position was reset from the target.
			transform.localPosition = pos;

			if(copyRotation){
				transform.rotation = target.rotation;
				// rotationOffset stays identity unless keepRotationOffset was set when enabled.
				transform.rotation *= rotationOffset;
			}
		}
	}
}
