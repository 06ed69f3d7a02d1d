/*
 * Drives a grid-walking unit every frame. It asks the shared pathfinder for routes and follows the
 * smoothed waypoints, speeding up or slowing down as it goes. It turns the model to the terrain
 * normal and moves it through the character controller, snapping its height to the terrain.
 * UpdateUnit runs fixed steps in order: grid position and target drift checks, then waiting, push
 * decay, speed, rotation, movement and path bookkeeping. Path requests are answered later:
 * InitNewWalkTarget and InitNewAttackTarget queue one, and updatePath takes the solved result and
 * starts walking. Pushes, dashes and collisions with other movers all write the same speed and
 * direction fields, and a short wait after a failed path or a collision leads to a new request.
 */
using UnityEngine;
using System;
using RunicRampage;

public class MovingObject : StandingObject
{
    public float maxBaseSpeed = 5f;
    public float acceleration = 25f;
    public float deceleration = 35f;
    public float turnSpeed = 14f;
    /// <summary>
    /// Dash duration in seconds. Dash speed is dashDistance divided by dashTime over
    /// dashTimeMultiplier, and actDashSpeed sets the dash animation speed to 1/dashTime, so this
    /// must be above zero before either runs.
    /// </summary>
    public float dashTime;
    public float dashDistance = 10f;
    /// <summary>
    /// Linear decay of a push per second; with the default 50 and dashPushBackPower 8, a dash push
    /// lasts 8 / 50 = 0.16 s.
    /// </summary>
    public float pushSpeedDecreasePerSec = 50f;
    public bool canBePushed = true;
    public bool canRotateWhileAttacking = true;

    /// <summary>
    /// Yaw shown on the model, in degrees, eased toward the look direction each frame by
    /// updateRotation.
    /// </summary>
    private float curRotInDeg = 0;
    private float currentSpeed = 0;
    /// <summary>
    /// Movement direction and facing are kept apart, so a unit can be pushed one way while still
    /// facing another.
    /// </summary>
    private Vector3 currentWalkDirection = Vector3.forward;
    private Vector3 currentLookDirection = Vector3.forward;
    private bool accelerate = false;
    private bool isStepping = false;
    public float baseSpeedMultiplier = 1;
    /// <summary>
    /// Values above 1 shorten the effective dash time and so raise the dash speed.
    /// </summary>
    private float dashTimeMultiplier = 1;
    /// <summary>
    /// Seconds left before the unit retries its route; IsWaiting is true while this is above zero.
    /// </summary>
    private float waitingTime = 0;

    private Path currentPath;
    private int curPathIndex;

    private StandingObject target;
    private bool hasTarget = false;
    private Vector3 lastTargetPos;

    private MovingObject lastCollidedObj;
    private bool hasCollidedObj;
    /// <summary>
    /// Final waypoint of a path cut short by a collision, used by actWaitingTime to request a route
    /// again when there is no target and no usable path.
    /// </summary>
    private Vector3? resumeWalkTarget;

    /// <summary>
    /// Only Path lets updatePath steer; setRunningDirection sets Direction and stopWalking sets
    /// None.
    /// </summary>
    private WalkType currentWalkType;

    private const float dashPushBackPower = 8;
    /// <summary>
    /// Above zero only while being pushed; IsPushed reads it, and while it is set, updateSpeed,
    /// updatePath and stopWalking leave the motion to the push.
    /// </summary>
    private float pushSpeed;

    private const float minRunningSpeed = 1;
    private PathRequest currentRequest;
    /// <summary>
    /// The target must move more than this, in world units, from where it stood at the last request
    /// before checkTargetGridPos asks for a new path.
    /// </summary>
    private const float maxDistanceBeforeUpdatingPath = 1;
    private bool blockRotation;
    public enum WalkType {None, Path, Direction };
    private float hitAnimationTime;
    private const float maxWaitingTime = 0.3f;

    /// <summary>
    /// Starts with a fresh Path so currentPath is not null when updatePath or the collision
    /// handlers read it before any request is solved.
    /// </summary>
    public override void AwakeUnit()
    {
        base.AwakeUnit();
        currentPath = new Path();
        currentWalkType = WalkType.None;
    }

    /// <summary>
    /// Unless rotation is blocked, gives the unit a random facing in the ground plane; the vector
    /// is not normalized, but updateRotation uses only its angle.
    /// </summary>
    public override void StartUnit()
    {
        base.StartUnit();
        if(!blockRotation)
        {
            currentLookDirection = new Vector3(UnityEngine.Random.value * 2 - 1, 0, UnityEngine.Random.value * 2 - 1);
            updateRotation();
        }
        monoHolder.animatedObject.MovementAnimationSpeed = baseSpeedMultiplier;
    }

    /// <summary>
    /// Target and waiting checks may queue new path requests before speed is computed. Push decay
    /// runs before updateSpeed so an active push overrides acceleration. updatePath runs last, so
    /// the direction it sets is first used for movement in the next frame.
    /// </summary>
    public override void UpdateUnit()
    {
        base.UpdateUnit();

        UpdateGridPos();
        checkTargetGridPos();
        actWaitingTime();
        updatePush();
        updateSpeed();
        updateRotation();
        updatePosition();
        updatePath();
    }

    /// <summary>
    /// Speed is zeroed first, so a dead unit moves only while a push lasts; updatePush restores the
    /// decaying push speed before the move.
    /// </summary>
    public void UpdateDeadUnit()
    {
        currentSpeed = 0;

        updatePush();
        updatePosition();
    }

    /// <summary>
    /// InitNewAttackTarget also stores the target's new position in lastTargetPos, so each drift
    /// larger than the limit triggers one new request.
    /// </summary>
    private void checkTargetGridPos()
    {
        if (target != null && Vector3.Distance(lastTargetPos, target.transform.localPosition) > maxDistanceBeforeUpdatingPath
            && monoHolder.followBehaviour.FollowActive)
        {
            InitNewAttackTarget(target);
        }
    }

    /// <summary>
    /// When the wait runs out, the unit retries in this order: the attack target, then the last
    /// waypoint of the current path if it has more than one, then the stored resume point. Clearing
    /// the collided unit afterwards stops tileIsFreeCondition from rejecting that unit's tiles.
    /// </summary>
    private void actWaitingTime()
    {
        if(IsWaiting)
        {
            waitingTime -= Time.deltaTime;
            if (waitingTime <= 0)
            {
                waitingTime = 0;
                if(target != null)
                    InitNewAttackTarget(target);
                else if(currentPath.smoothedWaypoints.Count > 1)
                    InitNewWalkTarget(LastPathTarget);
                else if(resumeWalkTarget.HasValue)
                    InitNewWalkTarget(resumeWalkTarget.Value);

                lastCollidedObj = null;
                hasCollidedObj = false;
            }
        }
    }

    /// <summary>
    /// The push decays linearly and drives speed directly; e.g. power 8 at 50 per second drops to
    /// 7.2 after a 0.016 s frame.
    /// </summary>
    private void updatePush()
    {
        if (pushSpeed > 0)
        {
            pushSpeed = Mathf.Max(pushSpeed - pushSpeedDecreasePerSec * Time.deltaTime, 0);
            currentSpeed = pushSpeed;

            // When a push ends while an attack target is set, a new path to it is requested and
            // the unit waits out the rest of the hit animation.
            if (pushSpeed == 0 && target != null)
            {
                AnimationState animState = monoHolder.animatedObject.GetAni("hit");
                // Remaining hit animation time plus a 0.1 s margin; e.g. a length of 0.5 s at time
                // 0.3 s gives a 0.3 s wait.
                float curWaitTimeUntilAttack = (animState.length - animState.time) + 0.1f;
                InitNewAttackTarget(target);
                WaitFor(curWaitTimeUntilAttack);
            }
        }
    }

    /// <summary>
    /// While pushed, the push sets the speed and nothing here runs. Acceleration or a step ramps
    /// toward maxBaseSpeed times baseSpeedMultiplier (with the defaults, 25 per second up to 5,
    /// reached in 0.2 s). A dash uses a fixed speed. Otherwise speed falls by the deceleration
    /// rate, down to zero.
    /// </summary>
    private void updateSpeed()
    {
        if (IsPushed)
            return;

        if (accelerate)
        {
            currentSpeed = Mathf.Min(currentSpeed + acceleration * Time.deltaTime, maxBaseSpeed * baseSpeedMultiplier);
        }
        else if (isStepping)
        {
            currentSpeed = Mathf.Min(currentSpeed + acceleration * Time.deltaTime, maxBaseSpeed * baseSpeedMultiplier);
        }
        else if(monoHolder.interactiveObject.CurrentAction == ActionState.Dash)
        {
            // e.g. dashDistance 10, dashTime 0.5 and multiplier 2 give 10 / 0.25 = 40 units per
            // second.
            currentSpeed = dashDistance / (dashTime/dashTimeMultiplier);
        }
        else
        {
            currentSpeed = Mathf.Max(currentSpeed - deceleration * Time.deltaTime, 0);
        }
    }

    private void updateRotation()
    {
        bool hasFrostBuff = monoHolder.buffableObject != null && monoHolder.buffableObject.HasBuffType(BuffType.Frost) ? true : false;
        // A frost buff, blocked rotation, or attacking without canRotateWhileAttacking keeps the
        // current yaw.
        if (blockRotation || hasFrostBuff || (!canRotateWhileAttacking && GetCurAction() == ActionState.Attack))
            return;

        Vector3 curNormal = TerrainManager.Instance.NormalAt(trans.localPosition);
        Quaternion normalRotation = Quaternion.FromToRotation(Vector3.up, curNormal);

        // Converts the look direction to a yaw in degrees. The negated x and the -90 offset map
        // forward (0,0,1) to 90 - 90 = 0 and right (1,0,0) to 180 - 90 = 90.
        float defRot = Mathf.Atan2(currentLookDirection.z, -currentLookDirection.x) * Mathf.Rad2Deg - 90;

        // LerpAngle takes the shorter way around, so turning from 350 to 10 degrees passes through
        // 0.
        curRotInDeg = Mathf.LerpAngle(curRotInDeg, defRot, turnSpeed * Time.deltaTime);
        // Tilts the model onto the terrain normal first, then spins it about that normal by the
        // yaw.
        monoHolder.interactiveObject.Model.rotation = Quaternion.AngleAxis(curRotInDeg, curNormal)
            * normalRotation;
    }

    private void updatePosition()
    {
        if (monoHolder.characterController == null)
            return;
        Vector3 offset = currentWalkDirection * currentSpeed * Time.deltaTime;
        Vector3 oldPos = trans.position;
        // The controller resolves collisions; the height is then overwritten with the terrain
        // height so the unit stays on the ground.
        monoHolder.characterController.Move(offset);

        float newHeight = TerrainManager.Instance.HeightAt(trans.localPosition);
        trans.localPosition = new Vector3(trans.localPosition.x, newHeight, trans.localPosition.z);

        

        // Only the player's movement adds to the moved-distance statistic. It is measured after
        // the height snap, so climbing a slope counts too.
        if (gameObject == Game.UnitManager.Player.gameObject)
            Game.Statistic.movedDistance += Vector3.Distance(oldPos, trans.position);
    }

    private void updatePath()
    {
        // A solved request replaces the path and is removed from the pathfinder before startPath
        // decides whether to walk.
        if (currentRequest != null && currentRequest.IsSolved)
        {
            currentPath = currentRequest.CalculatedPath;

            Game.Pathfinder.RemoveRequest(currentRequest);
            currentRequest = null;

            startPath();
        }

        // While following a path and not pushed, the unit steers straight at the current waypoint
        // and faces it; within 0.1 units it moves on to the next.
        if (!IsPushed && currentWalkType == WalkType.Path && currentPath.smoothedWaypoints.Count > 0
            && curPathIndex < currentPath.smoothedWaypoints.Count)
        {
            currentWalkDirection = (currentPath.smoothedWaypoints[curPathIndex] - trans.localPosition).normalized;
            LookDirection = currentWalkDirection;

            if (Vector3.Distance(trans.localPosition, currentPath.smoothedWaypoints[curPathIndex]) < 0.1f)
            {
                curPathIndex++;
                // At the end of the path, an attack target's current position is added as one more
                // waypoint, so the unit keeps closing in; without a target it stops.
                if (curPathIndex == currentPath.smoothedWaypoints.Count)
                {
                    if (target != null)
                        currentPath.smoothedWaypoints.Add(target.transform.localPosition);
                    else
                    {
                        Debug.LogWarning("no target");
                        stopWalking();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Direct steering switches off path following; a zero vector is ignored, so the previous
    /// direction and facing stay.
    /// </summary>
    public void setRunningDirection(Vector3 newWalkDir)
    {
        if (newWalkDir != Vector3.zero)
        {
            currentWalkDirection = newWalkDir;
            LookDirection = newWalkDir;
            currentWalkType = WalkType.Direction;
        }
    }

    public void FaceToAutoFollowTarget()
    {

    }

    /// <summary>
    /// Does nothing while the unit is off the grid. It drops any attack target and resume point and
    /// replaces any pending request with one from the unit's cell to the target's cell; the path
    /// arrives later through updatePath.
    /// </summary>
    public void InitNewWalkTarget(Vector3 targetPos)
    {
        if (!Game.GridManager.Grid.IsInGrid(GridPos))
            return;
        target = null;
        hasTarget = false;
        resumeWalkTarget = null;

        if (currentRequest != null)
            Game.Pathfinder.RemoveRequest(currentRequest);

        Vector2 targetGridPos = Game.GridManager.WorldToGridInt(targetPos);

        currentRequest = new PathRequest(GridPos, targetGridPos, this);
        Game.Pathfinder.AddRequest(currentRequest);
    }

    /// <summary>
    /// Works like InitNewWalkTarget but keeps the target, records its position for
    /// checkTargetGridPos and turns following on.
    /// </summary>
    public void InitNewAttackTarget(StandingObject target)
    {
        if (!Game.GridManager.Grid.IsInGrid(GridPos))
            return;
        this.target = target;
        hasTarget = true;

        if (currentRequest != null)
            Game.Pathfinder.RemoveRequest(currentRequest);

        lastTargetPos = target.transform.localPosition;

        currentRequest = new PathRequest(GridPos, target.GridPos, this);
        Game.Pathfinder.AddRequest(currentRequest);

        monoHolder.followBehaviour.FollowActive = true;
    }

    private void startPath()
    {
        // A path that misses its target or holds no more than one waypoint makes the unit wait
        // maxWaitingTime and stop, and actWaitingTime then retries.
        if (!currentPath.targetFound || currentPath.smoothedWaypoints.Count <= 1)
        {
            waitingTime = maxWaitingTime;
            monoHolder.followBehaviour.stopAllMovement();
        }
        else
        {
            // A good path is followed only in the Run action, starting at index 1 so waypoint 0 is
            // skipped.
            if (monoHolder.interactiveObject.CurrentAction == ActionState.Run)
            {
                curPathIndex = 1;
                currentWalkType = WalkType.Path;
                accelerate = true;
            }
        }
    }

    /// <summary>
    /// Ignored while pushed, so the push keeps its direction and speed.
    /// </summary>
    public void stopWalking()
    {
        if (IsPushed)
            return;
        currentWalkType = WalkType.None;
        currentPath = new Path();
        accelerate = false;
        currentWalkDirection = Vector3.zero;
        currentSpeed = 0;
    }

    /// <summary>
    /// y is zeroed before normalizing so the push stays horizontal; if both share the same x and z,
    /// Normalize leaves a zero vector and the unit is not moved.
    /// </summary>
    public void pushBack(Transform source, float power)
    {
        Vector3 dir = trans.position - source.position;
        dir.y = 0;
        dir.Normalize();
        pushBack(dir, power);
    }

    /// <summary>
    /// Clearing StepForeward runs walkInLookDirection while not yet pushed, so dir is assigned
    /// after it to win.
    /// </summary>
    public void pushBack(Vector3 dir, float power)
    {
        if (!canBePushed)
            return;
        StepForeward = false;
        currentSpeed = pushSpeed = power;
        currentWalkDirection = dir;
        accelerate = false;
    }

    /// <summary>
    /// A speed above 1 counts as running, except while stepping.
    /// </summary>
    public bool IsRunning{get{return currentSpeed > minRunningSpeed && !isStepping;}}
    public Vector3 CurrentDirection{get{return currentWalkDirection;}}
    public float CurrentWorldRotation{get {return monoHolder.interactiveObject.Model.eulerAngles.y;}}
    public Vector3 LookDirection 
    {
        get { return currentLookDirection; } set { currentLookDirection = value; }
    }

    public StandingObject Target{get{return target;}}

    public MovingObject LastCollidedObj{get{return lastCollidedObj;}}
    public bool StepForeward{set{isStepping = value; if(!IsPushed) walkInLookDirection();}}
    public bool Accelerate{get{ return accelerate;} set{accelerate = value;}}
    /// <summary>
    /// The setter also keeps the movement animation speed in step with the speed multiplier.
    /// </summary>
    public float BaseSpeedMultiplier{get{ return baseSpeedMultiplier;} set{ baseSpeedMultiplier = value;
            monoHolder.animatedObject.MovementAnimationSpeed = value;}}
    public float DashTimeMultiplier{get{ return dashTimeMultiplier;} set{ dashTimeMultiplier = value;}}
    public bool BlockRotation { get { return blockRotation; } set { blockRotation = value; } }
    public bool IsWaiting { get { return waitingTime > 0; } }
    public bool IsPushed { get { return pushSpeed > 0; } }

    /// <summary>
    /// Neither accessor checks bounds; the callers here check curPathIndex and the waypoint count
    /// first.
    /// </summary>
    private Vector3 NextPathTarget{get{ return currentPath.smoothedWaypoints[curPathIndex];}}
    private Vector3 LastPathTarget{get{ return currentPath.smoothedWaypoints[currentPath.smoothedWaypoints.Count-1];}}

    private void OnDrawGizmos() 
    {
        if(currentPath != null)
            currentPath.drawPath();
    }

    /// <summary>
    /// While dashing, any other unit that is a pushable MovingObject with an Attackable is shoved
    /// away at dashPushBackPower and plays its hit animation. While running a path, bumping into a
    /// mover that is not the attack target halts this unit if the mover lies within 90 degrees of
    /// the way to the next waypoint. The unit then remembers the mover for tileIsFreeCondition,
    /// waits maxWaitingTime and keeps the path end to resume.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit otherCollider)
    {
        if (monoHolder.interactiveObject.CurrentAction == ActionState.Dash)
        {
            MovingObject movObj = otherCollider.gameObject.GetComponent<MovingObject>();
            Attackable atkaObj = otherCollider.gameObject.GetComponent<Attackable>();
            if(movObj != null && atkaObj != null && movObj.canBePushed)
            {
                movObj.pushBack(trans, dashPushBackPower);
                atkaObj.playHitAni(true);
            }
        }
        else if (monoHolder.interactiveObject.CurrentAction == ActionState.Run && currentPath.smoothedWaypoints.Count > 0)
        {
            MovingObject lastObj = otherCollider.gameObject.GetComponent<MovingObject>();

            if (lastObj == null || (target != null && lastObj.gameObject == target.gameObject) || curPathIndex > (currentPath.smoothedWaypoints.Count - 1))
                return;

            Vector3 alt = NextPathTarget - trans.localPosition;
            Vector3 neu = lastObj.transform.localPosition -trans.localPosition;

            // e.g. a mover straight ahead gives 0 degrees and stops the unit, while one beside or
            // behind it, at 90 degrees or more, is ignored.
            float angle = Vector3.Angle(alt, neu);

            if (angle < 90)
            {
                lastCollidedObj = lastObj;
                hasCollidedObj = true;
                waitingTime = maxWaitingTime;
                resumeWalkTarget = LastPathTarget;
                stopWalking();
            }
        }
    }

    /// <summary>
    /// Applies the same dash push and running-block rules as OnControllerColliderHit, for trigger
    /// contacts.
    /// </summary>
    private void OnTriggerEnter(Collider otherCollider)
    {
        if(monoHolder.interactiveObject.CurrentAction == ActionState.Dash)
        {
            MovingObject movObj = otherCollider.gameObject.GetComponent<MovingObject>();
            Attackable atkaObj = otherCollider.gameObject.GetComponent<Attackable>();
            if(movObj != null && atkaObj != null && movObj.canBePushed)
            {
                movObj.pushBack(trans, dashPushBackPower);
                atkaObj.playHitAni(true);
            }
        }
        else if(monoHolder.interactiveObject.CurrentAction == ActionState.Run && currentPath.smoothedWaypoints.Count > 0)
        {
            MovingObject lastObj = otherCollider.gameObject.GetComponent<MovingObject>();

            if (lastObj == null || (target != null && lastObj.gameObject == target.gameObject) || curPathIndex > (currentPath.smoothedWaypoints.Count - 1))
                return;

            Vector3 alt = NextPathTarget - trans.localPosition;
            Vector3 neu = lastObj.transform.localPosition -trans.localPosition;

            float angle = Vector3.Angle(alt, neu);

            if (angle < 90)
            {
                lastCollidedObj = lastObj;
                hasCollidedObj = true;
                waitingTime = maxWaitingTime;
                resumeWalkTarget = LastPathTarget;
                stopWalking();
            }
        }
    }

    /// <summary>
    /// Repeats the dash push every physics step during the overlap, so the other unit stays pushed
    /// for the whole contact; the unit's own collider is skipped.
    /// </summary>
    private void OnTriggerStay(Collider otherCollider)
    {
        if (monoHolder.interactiveObject.CurrentAction == ActionState.Dash && gameObject != otherCollider.gameObject)
        {
            MovingObject movObj = otherCollider.gameObject.GetComponent<MovingObject>();
            Attackable atkaObj = otherCollider.gameObject.GetComponent<Attackable>();
            if (movObj != null && atkaObj != null && movObj.canBePushed)
            {
                movObj.pushBack(trans, dashPushBackPower);
                atkaObj.playHitAni(true);
            }
        }
    }

    public void walkInLookDirection()
    {
        currentWalkDirection = currentLookDirection;
    }

    /// <summary>
    /// Decides which tiles this unit's paths may use. Permanently blocked tiles are never free, and
    /// neither are blocked tiles owned by the last unit it collided with while hasCollidedObj is
    /// set.
    /// </summary>
    public override bool tileIsFreeCondition(Tile tile)
    {	
        if (tile.permaBlocked)
            return false;

        if(hasCollidedObj)
        {
            if(tile.IsBlocked && LastCollidedObj.ID == tile.Owner.ID)
                return false;
        }

        // A blocked tile passes here only when a target is set and the target owns the tile.
        bool isTargetOrNotBlocked = !tile.IsBlocked || (tile.IsBlocked && Target != null && Target.ID == tile.Owner.ID);

        // With hasTarget set, unblocked tiles and the target's tiles pass. In every case, a
        // blocked tile whose owner is in the Run action also passes.
        return (hasTarget && isTargetOrNotBlocked) || (tile.IsBlocked && tile.Owner.GetCurAction() == ActionState.Run);
    }

    /// <summary>
    /// e.g. a dashTime of 0.25 s gives an animation speed of 4.
    /// </summary>
    public void actDashSpeed()
    {
        monoHolder.animatedObject.GetAni("dash").speed = 1/dashTime;
    }

    /// <summary>
    /// Overwrites any remaining wait; a positive value makes IsWaiting true, and actWaitingTime
    /// retries the route when it runs out.
    /// </summary>
    public void WaitFor(float timeAmount)
    {
        waitingTime = timeAmount;
    }

    public override ActionState GetCurAction()
    {
        return monoHolder.interactiveObject.CurrentAction;
    }

    public virtual void HandleFootstep()
    {

    }
}
