using UnityEngine;

public class RunAwayBehaviour : MonoBehaviour
{
    protected bool panicActive = false;
    /// <summary>
    /// Time span the enemy should flee, so it runs around the room at random.
    /// </summary>
    protected float runAwayTime = 0f;   //Zeitspanne, in der weggelaufen werden soll. Damit es immer völlig zufällig im Raum rumrennt.

    protected FollowBehaviour follow;
    protected MovingObject movingObj;

    // Use this for initialization
    protected virtual void Start()
    {
        follow = GetComponent<FollowBehaviour>();
        movingObj = GetComponent<MovingObject>();
    }

    protected void StartRunningAway(float duration)
    {
        // A frozen or hit unit does not start fleeing; the request is dropped, not queued.
        if (GetComponent<MonoHolder>().interactiveObject.CurrentAction == ActionState.Freeze ||
            GetComponent<MonoHolder>().interactiveObject.CurrentAction == ActionState.Hit)
        {
            return;
        }

        // Duration varies by ±10%; for example 2 s becomes 1.8 to 2.2 s.
        float pertubation = Random.Range(0.9f, 1.1f);    //Um die Kontrolle der Geschwindigkeit zu lockern, wird noch ein wenig um die Länge der Zeit randomisiert.
        duration *= pertubation;

		runAwayTime = duration;

        Vector3 playerPos = Game.UnitManager.Player.transform.position;
        Vector3 fleeDirection = (transform.position - playerPos).normalized;

        // Flee target lies 100 units away from the player along the line through this unit; if
        // both positions match, normalized gives zero and the target is the unit's own position.
        follow.FleeToPosition = fleeDirection * 100 + transform.position;

        follow.PanicActive = true;
        panicActive = true;
    }

    protected void StopRunningAway ()
    {
        runAwayTime = 0f;
        follow.PanicActive = false;
        panicActive = false;
        follow.FollowActive = true;
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Hitting anything but the player ends the panic and resumes following, so the enemy does
        // not stay pressed against a wall.
        if (panicActive && hit.gameObject != Game.UnitManager.Player.gameObject)
        {
            StopRunningAway();
            movingObj.FaceToAutoFollowTarget();
        }
    }

    public bool IsRunningAway
    {
        get
        {
            return panicActive;
        }
    }
}
