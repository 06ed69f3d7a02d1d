/*
 * Keeps the camera's parent behind and above the player's MovingObject and aimed at it, snapping
 * there in Start and then easing toward that spot each LateUpdate, when it also passes the
 * parent's yaw to the control manager.
 */
using UnityEngine;

public class ThirdPersonCam : MonoBehaviour {

    private MovingObject target;
    private Vector3 targetPosition;
    public Vector2 offset = new Vector3(5, 1); //x=front/back, y=up/down
    public float lookYOffset = 1, speed = 5;

    void Start() {
        target = Game.UnitManager.Player.gameObject.GetComponent<MovingObject>();
        targetPosition = target.transform.position;
        targetPosition.y += offset.y;
        // Negating LookDirection puts the point offset.x units behind the target, so the defaults
        // give 5 back and 1 up.
        targetPosition += target.LookDirection * offset.x * -1;
        transform.parent.position = targetPosition;
    }

    void LateUpdate() {

        // Once ClearTarget nulls this, the camera holds still and camRotationOffset stops
        // updating.
        if (target != null) {
            targetPosition = target.transform.position;
            targetPosition.y += offset.y;
            targetPosition += target.LookDirection * offset.x * -1;

            // MoveTowards caps travel per frame: at speed 5 and a 0.02 s frame the parent moves at
            // most 0.1 units.
            transform.parent.position = Vector3.MoveTowards(transform.parent.position, targetPosition, speed * Time.deltaTime);
            Vector3 t = target.transform.position;
            t.y += lookYOffset;
            transform.parent.LookAt(t);

            Vector2 dir = GeneralHelper.Deg2Vec(transform.parent.eulerAngles.y);

            Game.ControllManager.camRotationOffset = dir;
        }
    }

    public Vector3 TargetPosition
    {
        get { return targetPosition; }
        set { targetPosition = value; }
    }

    public MovingObject Target
    {
        get { return target; }
        set { target = value; }
    }

    public void ClearTarget()
    {
        target = null;
    }

}
