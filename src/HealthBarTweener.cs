/*
 * Slides a UIAnchor's relative x offset between a hidden start value and 0 over 0.25 seconds, with
 * cubic easing in each direction. StartUnit must run first to set the anchor and hidden position.
 * After that, showHealthbar or hideHealthbar start a tween from wherever the offset currently is,
 * so a slide can reverse midway, and the owner must call UpdateUnit each frame to advance it.
 */
using UnityEngine;

public class HealthBarTweener {

	private const float targetX = 0;
	private const float tweenTime = 0.25f;
	
	private float startX;
	
	private UIAnchor anchor;
	
	private bool tweenIn = false;
	private bool tweenOut = false;
	
	private float curTime = 0;
	private float startValue;
	
	public void StartUnit(UIAnchor target,float startPos){	
		Target = target;
		startX = startPos;
		anchor.relativeOffset.x = startX;
		startValue = startX;
	}
	
	public void UpdateUnit(){
		// Skips frames with zero delta time, so the slide pauses while time is stopped.
		if(Time.deltaTime == 0 || (!tweenIn && !tweenOut))
			return;
		
		curTime += Time.deltaTime;
		
		// Clamping makes the last step land exactly on tweenTime, which the completion check below
		// relies on.
		if(curTime > tweenTime){
			curTime = tweenTime;
		}
		
		if(tweenIn){
			anchor.relativeOffset.x = easeOutCubic(curTime,startValue,targetX - startValue,tweenTime);
		}else if(tweenOut){
			anchor.relativeOffset.x = easeInCubic(curTime,startValue, startX - startValue,tweenTime);
		}
		
		// Snaps to the exact end value and clears both flags, so later calls return early until a
		// new tween starts.
		if(curTime == tweenTime){
			if(tweenIn){
				anchor.relativeOffset.x = targetX;
			}else if(tweenOut){
				anchor.relativeOffset.x = startX;
			}
			tweenIn = false;
			tweenOut = false;
		}
	}
	
	/// <summary>
	/// A show that is already running is not restarted; a running hide is taken over from its
	/// current offset.
	/// </summary>
	public void showHealthbar(){
		if (!tweenIn) {
			tweenIn = true;
			tweenOut = false;
			curTime = 0;
			startValue = anchor.relativeOffset.x;
		}
	}
	
	public void hideHealthbar(){
		if (!tweenOut) {
			tweenIn = false;
			tweenOut = true;
			curTime = 0;
			startValue = anchor.relativeOffset.x;
		}
	}


	/// <summary>
	/// Returns c * (t/d)^3 + b: halfway through, the value has covered 0.125 of the change,
	/// starting slowly.
	/// </summary>
	public float easeInCubic(float t,float b , float c, float d) {
		float h  = c;
		float t1 = t/d;
		t = t1;
		return h*t1*t*t + b;
	}

	/// <summary>
	/// Returns c * ((t/d - 1)^3 + 1) + b: halfway through, the value has covered 0.875 of the
	/// change, ending slowly.
	/// </summary>
	public float easeOutCubic(float t,float b , float c, float d) {
		float h  = c;
		float t1 = t/d-1;
		t = t1;
		return h*(t1*t*t + 1) + b;
	}
	
	public UIAnchor Target{
		get {
			return anchor;
		}
		set {
			anchor = value;
		}
	}
}
