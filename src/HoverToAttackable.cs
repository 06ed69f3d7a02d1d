/*
 * Moves this object toward a BuffableObject target. On arrival it applies its buffs to the target
 * and shakes the camera, then destroys itself after 0.4 seconds. It also ends when maxLifeTime
 * runs out or the target is destroyed. HoverToTarget starts the flight, optionally after a delay.
 */
using System.Collections;
using UnityEngine;

public class HoverToAttackable : MonoBehaviour
{
    /// <summary>
    /// Compared against squared distance, so a value of 4 means arrival within 2 units.
    /// </summary>
    public float targetSqrDistance;
    public float speed;
    public float maxLifeTime;

    private BuffableObject target;
    private BuffableObject buffableObj;
    private float time;
    private bool isActive = true;
    private Transform trans;

    protected virtual bool targetIsReached
    {
        get
        {
            if (target == null)
            {
                return false;
            }

            return (target.transform.position - trans.position).sqrMagnitude < targetSqrDistance;
        }
    }

    private void Awake()
    {
        buffableObj = GetComponent<BuffableObject>();
        trans = GetComponent<Transform>();
    }

    private void Update()
    {
        // ReferenceEquals skips objects that were never given a target. The Unity == null check
        // below then catches a target that was assigned but has since been destroyed.
        if (!isActive || ReferenceEquals(target, null))
        {
            return;
        }

        if (target == null)
        {
            EndLife();
            return;
        }

        time += Time.deltaTime;

        trans.Translate((target.transform.position - trans.position).normalized * Time.deltaTime * speed);

        if (time >= maxLifeTime)
        {
            EndLife();
        }
        else if (targetIsReached)
        {
			
            TriggerEffect();
        }
    }

    public void HoverToTarget(BuffableObject target)
    {
        this.target = target;
        isActive = true;
    }

	public void HoverToTarget(BuffableObject target, float delayTime) {
		StartCoroutine(StartDelayedHovering (target, delayTime));
	}

	
	private IEnumerator StartDelayedHovering(BuffableObject target, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		HoverToTarget(target);
	}
    protected virtual void TriggerEffect()
    {
        if (target != null)
        {
            buffableObj.CheckSourceBuffsByCollider(target);
            Game.CameraShaker.Shake(CameraShaker.NORMAL_INTENSITY, 0.007f);
        }

        EndLife();
    }

    protected virtual void EndLife()
    {
        isActive = false;
        Destroy(gameObject, 0.4f);
    }



}
