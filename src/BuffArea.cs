using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffArea : MonoBehaviour {
	private BuffableObject buffableObj;
	public bool doTick = false;
	
	private Dictionary<Collider,RemainingObject> remainingDictionary = new Dictionary<Collider, RemainingObject>();
	public float tickTime = 1f;
	public event Action<BuffableObject> wasTriggered;

	//we dont wanna store the buff itself, cause elemental blobbs might get destroyed , then the targeted object will hold an empty reference
	private class RemainingObject {
		public BuffableObject buffable;
		public float time;
		private float tickTime = 1f;

		public RemainingObject (BuffableObject buffableObject, float tickTime){
			this.buffable = buffableObject;
			this.tickTime = tickTime;
		}

		public void Update(){
			time += Time.deltaTime;
		}

		public bool GetsAnotherTick{
			get {return time >= tickTime;}
		}
		public void Tick (){
			// Keeps the overshoot so tick spacing does not drift with frame time, never going
			// below zero.
			time -= tickTime;
			if (time < 0) { time = 0;}
		}
	}
	
	void Awake(){
		buffableObj = GetComponent<BuffableObject> ();
	}

	void Update(){
		buffableObj.UpdateUnit ();
	}
	
	/// <summary>
	/// Re-entering drops any old timer so ticking starts fresh from zero.
	/// </summary>
	void OnTriggerEnter (Collider other){
		if (remainingDictionary.ContainsKey (other)) {
			remainingDictionary.Remove (other);
		}

		Attackable attackable = other.GetComponent<Attackable> ();
		// Only colliders with an Attackable are considered.
		if (attackable == null) {return;}

		BuffableObject buffable = other.GetComponent<BuffableObject>();
		//its not a Buffable Object - we dont care
		if (buffable != null && buffableObj.CheckSourceBuffsByCollider (buffable)) {
			// A timer is only kept when the buffs were applied on entry, so later ticks only reach
			// accepted targets.
			if (doTick) {
				RemainingObject remObj = new RemainingObject (buffable, tickTime);
				remainingDictionary.Add (other, remObj);
			}
			if (wasTriggered != null) {
				wasTriggered (buffable);
			}
		}
	}

	//only gets called, if the target has a rigidbody and is cought in the obj
	void OnTriggerStay (Collider other){
		if (remainingDictionary.ContainsKey (other)) {
			RemainingObject remObj = remainingDictionary [other];
			remObj.Update ();
			if (remObj.GetsAnotherTick) {
				buffableObj.CheckSourceBuffsByCollider (remObj.buffable);
				remObj.Tick ();
				if (wasTriggered != null) {
					wasTriggered (remObj.buffable);
				}
			}
		}
	}

	/// <summary>
	/// Drops the timer so the collider stops ticking.
	/// </summary>
	void OnTriggerLeave (Collider other){
		if (remainingDictionary.ContainsKey (other)) {
			remainingDictionary.Remove (other);
		}
	}
}
