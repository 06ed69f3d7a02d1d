/*
 * Forwards Awake, Start and OnDestroy to the StandingObject on the same object, so its AwakeUnit,
 * StartUnit and DestroyUnit follow this object's lifecycle.
 */
using UnityEngine;

public class DoodAd : MonoBehaviour{
	
	StandingObject standingObject;

	void Awake() {
		standingObject = GetComponent<StandingObject> ();
		standingObject.AwakeUnit ();
	}

	void Start(){
		standingObject.StartUnit ();
	}

	void OnDestroy() {
		standingObject.DestroyUnit ();
	}
}
