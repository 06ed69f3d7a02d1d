/*
 * Drives a unit that chases its Target through a state machine and then returns to where it
 * started. Each bridge condition reads shared flags (shouldFollow, shouldWait, forceTargetActive,
 * panicActive) along with sight and grid checks. Each frame, updateFollow reads the current state
 * and steers the MovingObject toward the matching point: the live target, its last seen position,
 * the start position, a forced position or a flee position. In the path state, steering is handed
 * to MovingObject.InitNewAttackTarget. AwakeUnit builds the machine, and StartUnit records the
 * start position that the back state returns to.
 */
using UnityEngine;
using System.Collections;


public class FollowBehaviour : UnitBehaviour {
	
	/// <summary>
	/// Distance in world units under which a goal point counts as reached. It is used for the last
	/// known position, the start position and the forced position.
	/// </summary>
	private const float targetPositionTolerance = 1.0f;
	
	public float maxDetectRange = 20f;
	/// <summary>
	/// Distance from startPosition beyond which direct, lastPos and path switch to back. With the
	/// infinite default, back is never entered unless this is set lower.
	/// </summary>
	public float maxFollowDistance = float.PositiveInfinity;
	/// <summary>
	/// Sets the range of the random delay in WaitForFollow, which is drawn from 0 to maxWaitTime +
	/// 1 seconds. The default of 4 gives up to 5 seconds.
	/// </summary>
	public float maxWaitTime = 4.0f;
	
	private StandingObject targetObject;
    private MovingObject movingObj;
	
	private Vector3 startPosition;
	
	private State none = new State("None");
	private State wait = new State("Wait");
	private State direct = new State("Direct");
	private State lastPos = new State("LastPos");
	private State path = new State("Path");
	private State back = new State("Back");
	private State forceTarget = new State("ForceTarget");
	private State panic = new State("Panic");
	
	
	/// <summary>
	/// Overwritten every frame while in direct, so lastPos heads for the last point that was
	/// followed while the target was in view.
	/// </summary>
	private Vector3 lastKnownPosition;
	private Vector3 forceTargetPosition;
	private bool forceTargetActive = false;
	private bool panicActive = false;
	private bool followActive = true;
	/// <summary>
	/// Set by WaitForFollow after its delay, or at once in wait when shouldWait is false, and
	/// cleared in none. The bridges into direct, path and lastPos require it to be true, while the
	/// bridge into wait requires it to be false.
	/// </summary>
	private bool shouldFollow = false;
	/// <summary>
	/// When false, the wait state skips the delay. WaitForFollow clears it for a random 0 to 5
	/// seconds after firing, so a unit that re-enters wait soon afterwards follows at once.
	/// </summary>
	private bool shouldWait = true;
	/// <summary>
	/// True while a WaitForFollow delay is running, so the wait state does not start a second
	/// coroutine.
	/// </summary>
	private bool isWaiting = false;
	
	private Vector3 fleeToPosition;
	
	// Mask to layer where the raycast for this unit can actually hit something
	private int raycastMask;
	
	
	public override void AwakeUnit() {
		base.AwakeUnit();
		raycastMask = GeneralHelper.CreateRaycastMaskForUnit(gameObject);

        movingObj = GetComponent<MovingObject>();
		
		initStateMachine();
		stateMachine.SetStartState(none);
		
		// ConditionForBack measures from startPosition. With a smaller follow limit, the unit can
		// turn back before it reaches a target it was able to detect.
		if(maxDetectRange > maxFollowDistance) {
			Debug.LogWarning("MaxDetectRange is greater than MaxFollowDistance! Thats a problem!");
			
		}
		
	}
	
	public override void StartUnit() {
		base.StartUnit();
		actStartPoint();
	}
	

	
	// UnitBehaviour Implementation
	public override void UpdateUnit() {
		// Without a target, or with follow disabled, neither base.UpdateUnit nor the steering
		// runs.
		if(followActive && Target != null) {
			base.UpdateUnit();
			updateFollow();
		}
	}
	
	protected override void onStateChangeHandler(State oldState) {
		
	}
	
	
	#region StateMachine
	/// <summary>
	/// none leads to forceTarget or wait, and wait leads to direct or path. direct, lastPos and
	/// path link to one another (except path to lastPos) and to back. path, lastPos, back and
	/// forceTarget return to none. Panic can be entered from wait, direct, lastPos and path, and it
	/// leaves only to none.
	/// </summary>
	private void initStateMachine() {
		
		StateBridge brideToForceTarget = new StateBridge(none, forceTarget, false);
		brideToForceTarget.Conditions += ConditionForForceTarget;
		stateMachine.AddBridge(brideToForceTarget);
		
		StateBridge bridgeToWait = new StateBridge(none, wait, false);
        bridgeToWait.Conditions += ConditionForWaitForFollow;
		stateMachine.AddBridge(bridgeToWait);
		
		StateBridge bridgeToDirect = new StateBridge(wait, direct, false);
		bridgeToDirect.Conditions += ConditionForDirect;
		stateMachine.AddBridge(bridgeToDirect);
		
		StateBridge bridgeToPath = new StateBridge(wait, path, false);
		bridgeToPath.Conditions += ConditionForPath;
		stateMachine.AddBridge(bridgeToPath);
		
		StateBridge bridgeToLastPos = new StateBridge(direct, lastPos, false);
		bridgeToLastPos.Conditions += ConditionForLastPos;
		stateMachine.AddBridge(bridgeToLastPos);
		
		StateBridge bridgeToPath2 = new StateBridge(direct, path, false);
		bridgeToPath2.Conditions += ConditionForPath;
		stateMachine.AddBridge(bridgeToPath2);
		
		StateBridge bridgeDirectToBack = new StateBridge(direct, back, false);
		bridgeDirectToBack.Conditions += ConditionForBack;
		stateMachine.AddBridge(bridgeDirectToBack);
		
		StateBridge bridgePathToNone = new StateBridge(path, none, false);
		bridgePathToNone.Conditions += ConditionForNone;
		stateMachine.AddBridge(bridgePathToNone);
		
		StateBridge bridgeToDirect2 = new StateBridge(lastPos, direct, false);
		bridgeToDirect2.Conditions += ConditionForDirect;
		stateMachine.AddBridge(bridgeToDirect2);
		
		StateBridge bridgeLastPosToNone = new StateBridge(lastPos, none, false);
		bridgeLastPosToNone.Conditions += ConditionForNoneFromLastPos;
		stateMachine.AddBridge(bridgeLastPosToNone);
		
		StateBridge bridgeToPath3 = new StateBridge(lastPos, path, false);
		bridgeToPath3.Conditions += ConditionForPath;
		stateMachine.AddBridge(bridgeToPath3);
		
		StateBridge bridgeLastPosToBack = new StateBridge(lastPos, back, false);
		bridgeLastPosToBack.Conditions += ConditionForBack;
		stateMachine.AddBridge(bridgeLastPosToBack);
		
		StateBridge bridgeToDirect3 = new StateBridge(path, direct, false);
		bridgeToDirect3.Conditions += ConditionForDirect;
		stateMachine.AddBridge(bridgeToDirect3);
		
		StateBridge bridgePathToBack = new StateBridge(path, back, false);
		bridgePathToBack.Conditions += ConditionForBack;
		stateMachine.AddBridge(bridgePathToBack);
		
		StateBridge bridgeToNone4 = new StateBridge(path, none, false);
		bridgeToNone4.Conditions += ConditionForNone;
		stateMachine.AddBridge(bridgeToNone4);
		
		StateBridge bridgeToNone5 = new StateBridge(back, none, false);
		bridgeToNone5.Conditions += ConditionForNoneFromBack;
		stateMachine.AddBridge(bridgeToNone5);
		
		StateBridge bridgeForceTargetToNone = new StateBridge(forceTarget, none, false);
		bridgeForceTargetToNone.Conditions += ConditionForNoneFromForceTarget;
		stateMachine.AddBridge(bridgeForceTargetToNone);
		
		
		StateBridge bridgeToPanic = new StateBridge(direct, panic, false);
		bridgeToPanic.Conditions += ConditionForPanic;
		stateMachine.AddBridge(bridgeToPanic);
		
		StateBridge bridgeToPanic2 = new StateBridge(wait, panic, false);
		bridgeToPanic2.Conditions += ConditionForPanic;
		stateMachine.AddBridge(bridgeToPanic2);
		
		StateBridge bridgeToPanic3 = new StateBridge(lastPos, panic, false);
		bridgeToPanic3.Conditions += ConditionForPanic;
		stateMachine.AddBridge(bridgeToPanic3);
		
		StateBridge bridgeToPanic4 = new StateBridge(path, panic, false);
		bridgeToPanic4.Conditions += ConditionForPanic;
		stateMachine.AddBridge(bridgeToPanic4);
		
		StateBridge bridgeToPanic5 = new StateBridge(panic, none, false);
		bridgeToPanic5.Conditions += ConditionForNoneFromPanic;
		stateMachine.AddBridge(bridgeToPanic5);
		
		none.OnEnter += enterNone;
		path.OnEnter += enterPath;
		
		// Clearing the flag when forceTarget is left lets a later ForceTargetPosition assignment
		// arm it again.
		forceTarget.OnLeave += leaveForceTarget;
	}
	
	
	/// <summary>
	/// Holds the unit in wait for a random delay, then allows it to follow. After a further random
	/// 0 to 5 seconds, shouldWait returns to true so the next wait uses a delay again. Example:
	/// with maxWaitTime 4 the delay is drawn from 0 to 5 s, say 2.3 s, after which the bridge from
	/// wait to direct or path can fire.
	/// </summary>
	private IEnumerator WaitForFollow() {
		isWaiting = true;
		yield return new WaitForSeconds(Random.Range(0.0f,maxWaitTime+1));
		shouldFollow = true;
		isWaiting = false;
		shouldWait = false;
		yield return new WaitForSeconds(Random.Range(0.0f,5.0f));
		shouldWait = true;
	}
	
	#region State Conditions
	private bool ConditionForForceTarget(StateBridge bridge) {
		return forceTargetActive;
	}
	
	private bool ConditionForWaitForFollow(StateBridge bridge) {
		// Wait is entered only when the target is visible, the mover is not itself waiting, and no
		// follow has been granted yet.
		return ((!movingObj.IsWaiting
            && targetInView()) && !shouldFollow);
	}
	
	private bool ConditionForDirect(StateBridge bridge) {
		// Direct steering is used when off the grid; on the grid, ConditionForPath applies
		// instead.
		return ((!movingObj.IsWaiting 
            && targetInView()) && !Game.GridManager.Grid.IsInGrid(movingObj.GridPos) && shouldFollow);
	}
	
	private bool ConditionForLastPos(StateBridge bridge) {
		return ((!movingObj.IsWaiting
            && !targetInView()) && shouldFollow);
		
	}
	
	private bool ConditionForNoneFromLastPos(StateBridge bridge) {
		// The last known position is abandoned once the unit is within 1 unit of it, or when the
		// mover reports waiting.
		return ((movingObj.IsWaiting
            || Vector3.Distance(lastKnownPosition,transform.position) < targetPositionTolerance)
            && shouldFollow);
		
	}
	
	private bool ConditionForPath(StateBridge bridge) {
		return ((!movingObj.IsWaiting 
            && Game.GridManager.Grid.IsInGrid(movingObj.GridPos)) && shouldFollow);
	}
	
	private bool ConditionForBack(StateBridge bridge) {
		return (Vector3.Distance(startPosition, transform.position) > maxFollowDistance);
	}
	
	private bool ConditionForNoneFromBack(StateBridge bridge) {
		return (Vector3.Distance(startPosition, transform.position) < targetPositionTolerance);
	}
	
	private bool ConditionForNoneFromForceTarget(StateBridge bridge) {
		return (Vector3.Distance(transform.position, forceTargetPosition) < targetPositionTolerance);
	}
	
	private bool ConditionForPanic(StateBridge bridge) {
		return panicActive;
	}
	
	private bool ConditionForNoneFromPanic(StateBridge bridge) {
		return !panicActive;
	}
	
	private bool ConditionForNone(StateBridge bridge) {
		
		return movingObj.IsWaiting;
	}
	#endregion
	
	#region State Actions
	private void enterNone() {
		movingObj.stopWalking();
	}
	
	private void enterPath() {
        // Path steering is delegated to the MovingObject. updateFollow has no branch for path, so
        // nothing in this class overrides that direction.
        movingObj.InitNewAttackTarget(Target);
	}
	
	private void leaveForceTarget() {
		forceTargetActive = false;
	}
	#endregion
	
	
	#endregion
	
	
	private void updateFollow() {
		if(stateMachine.CurrentState == direct) {
			followDirect(Target.transform.position);
			
			// Recorded after steering, so lastPos starts from the final point seen while in
			// direct.
			lastKnownPosition = Target.transform.position;
		}
		else if(stateMachine.CurrentState == lastPos) {
			followDirect(lastKnownPosition);
		}
		else if(stateMachine.CurrentState == back) {
			followDirect(startPosition);
		}
		else if(stateMachine.CurrentState == forceTarget) {
			followDirect(forceTargetPosition);
		}
		else if(stateMachine.CurrentState == panic) {
			followDirect(fleeToPosition);
		}
		else if(stateMachine.CurrentState == wait) {
			// The first frame in wait with shouldWait true starts the delay coroutine. While it
			// runs, the unit only turns to face the target.
			if(shouldWait) {
				if(!isWaiting) {
					StartCoroutine(WaitForFollow());
				}
				waitLook(Target.transform.position);
			}
			else {
				// During the cooldown after a previous delay, follow is granted at once.
				shouldFollow = true;
			}
		
		}
		else if(stateMachine.CurrentState == none) {
			// Resets the follow flags every frame in none, so the next sighting goes through wait
			// again.
			isWaiting = false;
			shouldFollow = false;
			movingObj.Accelerate = false;
		}
	}

    /// <summary>
    /// Turns the mover toward the point without touching Accelerate, unlike followDirect.
    /// </summary>
    private void waitLook(Vector3 target)
    {
        Vector3 direction = (target - transform.position).normalized;
        movingObj.setRunningDirection(direction);
    }

    private void followDirect(Vector3 target)
    {
        Vector3 direction = (target - transform.position).normalized;
        movingObj.setRunningDirection(direction);

        // Accelerate is switched on only while the mover's action is Run or Panic. The none branch
        // of updateFollow switches it off.
        if (movingObj.GetCurAction() == ActionState.Run ||
            movingObj.GetCurAction() == ActionState.Panic)
        {
            movingObj.Accelerate = true;
        }
    }
	

	public void stopAllMovement() {
		stateMachine.SetState(none, false);
        movingObj.stopWalking();
	}
	
	/// <summary>
	/// Sets the home point used by the back state and its two conditions. StartUnit calls it, and
	/// calling it again moves that home point.
	/// </summary>
	public void actStartPoint() {
		startPosition = transform.position;
	}
	
	
	/// <summary>
	/// A target is visible when it is within maxDetectRange and a linecast reaches it. The line
	/// runs between points raised by half this unit's controller height above both pivots, and it
	/// counts only if its first hit on raycastMask is the target's own GameObject. Example: with a
	/// range of 20, a target 25 units away returns false without casting, and a target 12 units
	/// away behind a wall also returns false.
	/// </summary>
	private bool targetInView() {
		float distance = Vector3.Distance(transform.position, Target.transform.position);
		if(distance < maxDetectRange) {
			float halfHeight = monoHolder.characterController.height * 0.5f;
			Vector3 posFB = new Vector3(transform.position.x,
										transform.position.y + halfHeight,
										transform.position.z);
			Vector3 posT = new Vector3(targetObject.transform.position.x,
										targetObject.transform.position.y + halfHeight,
										targetObject.transform.position.z);
			
			RaycastHit hit = new RaycastHit();
			bool rayDidHit = Physics.Linecast(posFB, posT, out hit, raycastMask);

			if(rayDidHit && hit.collider.gameObject == targetObject.gameObject) {
				return true;
			}
		}
		return false;
	}
	
	#region properties
	public StandingObject Target {
		set {
			targetObject = value;
						
		}
		get {
			return targetObject;
		}
	}
	
	public bool IsRunning {
		get {
			// True in direct, lastPos, path, back, forceTarget and panic.
			return stateMachine.CurrentState != none && stateMachine.CurrentState != wait;
		}
	}
	
	public Vector3 ForceTargetPosition {
		get {
			return forceTargetPosition;
		}
		// Assigning a position arms forceTargetActive, but the bridge into forceTarget is checked
		// only from none.
		set {
			forceTargetPosition = value;
			forceTargetActive = true;
		}
	}
	
	public Vector3 FleeToPosition {
		get {
			return fleeToPosition;
		}
		set {
			fleeToPosition = value;
		}
	
	}
	
	public bool FollowActive {
		get {
			return followActive;
		}
		set {
			followActive = value;
		}
	}
	
	/// <summary>
	/// Setting this true sends wait, direct, lastPos or path into panic; setting it false lets
	/// panic return to none.
	/// </summary>
	public bool PanicActive {
		get {
			return panicActive;
		}
		set {
			panicActive = value;
		}
	}
	#endregion
}
