/*
 * Adds panic to run-away units. A dying unit with causesPanic sends nearby units that can panic
 * running for its panicDuration, and Update counts each run down while accelerating.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanicalObject : RunAwayBehaviour
{
    public bool causesPanic = false; 
    public bool canGetPanic = false; 
    public float panicArea = 10f;
    public float panicDuration = 4f;
    public float chanceToPanic = 1f;

	void Update()
	{
        if (panicActive)
        {
            // Clamped at 0 so the equality test below can fire.
            runAwayTime = Mathf.Max(0, runAwayTime - Time.deltaTime);
            movingObj.Accelerate = true;
            if (runAwayTime == 0)
            {
                StopRunningAway();
            }
        }		
    }
    
	
	
	public void die() {
		if(causesPanic) {
			List<Attackable> attackables = Game.UnitManager.getAllAttackablesInArea(gameObject, panicArea);
			foreach (var attackable in attackables)
	        {
				PanicalObject panicalObj = attackable.GetComponent<PanicalObject>();
				if(panicalObj != null && panicalObj.canGetPanic) {
					panicalObj.StartPanic(panicDuration);
				}
			}
		}
	}
    
	public void StartPanic(float duration) {
		// With chanceToPanic 1 the draw never exceeds it, so the unit always panics. With 0.3,
		// about 70% of calls return without panicking.
		if(Random.Range(0.0f,1.0f) > chanceToPanic) {
        	return;
		}
		StartRunningAway(duration);
	}
	
}
