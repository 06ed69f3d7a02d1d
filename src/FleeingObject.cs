using UnityEngine;


/* 
 	The main difference between this class and RunAwayBehaviour is that
 	fleeingObject is designed for enemies that can attack, RunAwayBehaviour is for the
 	docile ones.
*/

[RequireComponent (typeof (MovingObject))]
public class FleeingObject : RunAwayBehaviour
{
	
	private float curFleeingInterval;
	
	
	public float maxFleeingDuration = 1f;
	public float fleeingInterval = 2f;
	public float targetDistance = 6f; 

	
	
	protected override void Start () 
	{
		base.Start();
		curFleeingInterval = fleeingInterval;
	}

	
	
	/// <summary>
	/// Flees for at most maxFleeingDuration or until farther than targetDistance, then checks again
	/// every fleeingInterval seconds.
	/// </summary>
	private void Update () 
	{
		if (panicActive) {
			// Clamped at zero so the exact comparison with 0 below can succeed.
			runAwayTime = Mathf.Max(0, runAwayTime - Time.deltaTime);

			bool isFurtherThanTarget = Vector3.Distance (transform.position, Game.UnitManager.Player.transform.position) > targetDistance;

			movingObj.Accelerate = true;

			if (runAwayTime == 0 || isFurtherThanTarget) {
				StopRunningAway();
			}
		}
		else {
			curFleeingInterval = Mathf.Max(0, curFleeingInterval - Time.deltaTime);
		
			if (curFleeingInterval == 0) {
				// The interval restarts even when the player is out of range, so checks happen
				// only once per interval.
				curFleeingInterval = fleeingInterval;

				if (Vector3.Distance (transform.position, Game.UnitManager.Player.transform.position) < targetDistance){
					StartRunningAway(maxFleeingDuration);
				}
			}
		}
	}
}
