/*
 * A projectile that flies a quadratic Bezier arc from start toward targetPos while dragging
 * targetPos toward the player by at most maxTargetCorrectionPerSec units per second. Its particle
 * emitter and WeaponTrail are restarted on activation, and the emitter stops on deactivation.
 */
using UnityEngine;

public class MageProjectile : Projectile 
{
    private float totalDistance;
    private float process;
    private ParticleSystem emiter;
    private WeaponTrail trail;

    public float maxTargetCorrectionPerSec = 3.5f;

    protected override void init()
    {
        totalDistance = Vector3.Distance(start, targetPos);
        process = 0;

        emiter = GetComponentInChildren<ParticleSystem>();

        trail = GetComponent<WeaponTrail>();
        trail.ClearTrail();       
        trail.time = 0.7f;
        trail.activated = true;
    }

    protected override void updatePosition()
    {
        // Deactivation happens on the frame after process reaches 1, so the projectile rests at
        // the end point for one frame.
        if (process == 1)
        {
            IsActivated = false;
            return;
        }
        // process gains speed/totalDistance per second, for example speed 10 over 20 units takes 2
        // seconds.
        process = Mathf.Clamp01(process + speed / totalDistance * Time.deltaTime);
        Vector2 p1 = new Vector2(0, 0);
        Vector2 p2 = new Vector2(totalDistance / 2, height);
        Vector2 p3 = new Vector2(totalDistance, 0);
        Vector2 r = GeneralHelper.QuadricBezier(p1, p2, p3, process);

        targetPos = Vector3.MoveTowards(targetPos, Game.UnitManager.Player.transform.position, 
            maxTargetCorrectionPerSec * Time.deltaTime);

        // totalDistance is fixed at launch, so as targetPos drifts, r.x/totalDistance still runs
        // from 0 to 1 and the arc stretches to the new target. r.y adds the arc's height.
        Vector3 pos = Vector3.Lerp(start, targetPos, (r.x / totalDistance));
        pos.y += r.y;
        transform.position = pos;
    }

    protected override void Activate(bool nowActive)
    {
        if (nowActive)
        {
            emiter.Play();

            trail.ClearTrail();
            trail.time = 0.7f;
            trail.activated = true;
        }
        else
        {
            emiter.Stop();
        }
    }
}
