using UnityEngine;

public class ButtonTweener : MonoBehaviour {

	float tweenTime = 0.3f;
	public bool autoInitialize = true;
	
	public bool tweenX;
	public bool tweenY;
	public Vector2 targetPos;
	public Vector2 startPos;
	
	UIAnchor anchor;
	
	bool tweenIn;
	bool tweenOut;
	/// <summary>
	/// Real time is used so the tween keeps running while Time.timeScale is zero.
	/// </summary>
	float curTime; //seconds are used because the delta time is from Time.realTimeSinceStartup because we need always realtime movements
	Vector2 startValue;
	float lastTimeStamp;
	
	Collider buttonCollider;
	
	void Awake () {
		anchor = GetComponent<UIAnchor>();
		//get anchor value first because init will manipulate transform position
		startPos = anchor.relativeOffset;
		
		if(tweenX || tweenY)
			Init();
		
		buttonCollider = GetComponentInChildren<Collider>();
		if(buttonCollider != null){
			buttonCollider.enabled = false;
		}
	}
	
	public void Init () {
		startPos = transform.localPosition;
		
		if(autoInitialize){
			//default move left until in camera
			targetPos = new Vector2(startPos.x, startPos.y);
			// Auto target mirrors the start across the origin on tweened axes, e.g. start (300,50)
			// with tweenX gives (-300,50).
			targetPos.x *= tweenX ? -1 : 1;
			targetPos.y *= tweenY ? -1 : 1;
		}else{
			//only move enabled axis
			if(!tweenX){
				targetPos.x = startPos.x;
			}
			if(!tweenY){
				targetPos.y = startPos.y;
			}
		}
	}
	
	/// <summary>
	/// Pushing lastTimeStamp into the future makes the first deltas negative, which holds the tween
	/// back by the given delay.
	/// </summary>
	public void StartUnit(float startDelayInSec){
		//workaround for starttime
		lastTimeStamp = Time.realtimeSinceStartup+startDelayInSec;
	}
	
	void Update () {
		//in case needed every frame
		
		//get delta time. beginning from last update call
		curTime += Time.realtimeSinceStartup - lastTimeStamp;
		//get percent of remaining animation
		float percent = Mathf.Clamp01(curTime/tweenTime);
		
		if (tweenIn) {
			float eased = easeOutCubic(percent, 0, 1, 1);
			// Show animates from the current position back to startPos; Hide animates toward
			// targetPos.
			anchor.relativeOffset = startValue+(startPos-startValue)*eased;
			if(tweenX || tweenY)
				transform.localPosition = startValue+(startPos-startValue)*eased;
			
			if (percent == 1) {
				//Button is now visible
				tweenIn = false;
				
				if(buttonCollider != null){
					// The collider is only enabled once fully shown, so clicks cannot hit a button
					// while it slides in.
					buttonCollider.enabled = true;
				}
			}
		}else if (tweenOut) {
			float eased = easeInCubic(percent, 0, 1, 1);
			anchor.relativeOffset = startValue+(targetPos-startValue)*eased;
			if(tweenX || tweenY)
				transform.localPosition = startValue+(targetPos-startValue)*eased;
			
			if (percent == 1) {
				//Tween done
				tweenOut = false;
			}
		}
		
		lastTimeStamp = Time.realtimeSinceStartup;
	}
	
	public void Show(){
		if (tweenIn == false){
			tweenIn = true;
			tweenOut = false;
			curTime = 0;
			startValue = anchor.relativeOffset;
			if(tweenX || tweenY)
				startValue = transform.localPosition;
		}
	}
	
	public void Hide(){
		if (tweenOut == false) {
			tweenIn = false;
			tweenOut = true;
			curTime = 0;
			startValue = anchor.relativeOffset;
			if(tweenX || tweenY)
				startValue = transform.localPosition;
			
			if(buttonCollider != null){
				buttonCollider.enabled = false;
			}
		}
	}
	
	public void FastHide(){
		anchor.relativeOffset = targetPos;
		if(tweenX || tweenY)
			transform.localPosition = targetPos;
		
		if(buttonCollider != null){
			buttonCollider.enabled = false;
		}
	}
	
public float easeInCubic(float t, float b, float c, float d)
{
	t /= d;
	return c * t * t * t + b;
}
	
public float easeOutCubic(float t, float b, float c, float d)
{
	t = t / d - 1;
	return c * (t * t * t + 1) + b;
}
}
