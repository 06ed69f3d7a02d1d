/*
 * Shows a frame rate computed from the average of the most recent frame durations, measured with
 * real time so time scaling does not affect it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPS : MonoBehaviour {

	public bool showDetails = false;
	
	private int count = 0;
	private float lastOut = 0;
	private UILabel label;
	private float lastTime;
	private List<float> times = new List<float>();
	
	private int maxCount = 40;
	
	void Start(){
		// The display's parent starts hidden, so it only shows once something reactivates it.
		transform.parent.gameObject.SetActive(false);
		
		label = GetComponent<UILabel>();
		
		lastTime = Time.realtimeSinceStartup;
	}
	
	void Update(){
		
		label.text = ((int)updateFps()).ToString();
		
	}
	
	
	/// <summary>
	/// Keeps at most 40 frame durations, dropping the oldest, and refreshes the average whenever
	/// count is a multiple of maxCount. An average of 0.02 seconds returns 1 / 0.02 = 50.
	/// </summary>
	public float updateFps(){
		
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;
		
		times.Add(deltaTime);
		
		
		
		if(times.Count > maxCount){
			times.RemoveAt(0);
		}
		
		
		if(count % maxCount == 0){
		
			float sum = 0;
			for(int i=0; i<times.Count; i++){
				sum += times[i];						
			}
			sum /= times.Count;

			
			lastOut = sum;
		}

		
		return (1 / lastOut);

	}	
}
