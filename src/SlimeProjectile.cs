/*
 * Lobs along a quadratic Bezier arc from start to targetPos and deactivates on the frame after it
 * reaches the end. Activation switches its particle emission, mesh renderer and collider on or off
 * together.
 */
using UnityEngine;

public class SlimeProjectile : Projectile
{
    private float totalDistance;
    private float process;
    private ParticleSystem emiter;
    private MeshRenderer meshRenderer;

    protected override void init()
    {
        // These are looked up in init, so Activate depends on initTarget having run first.
        emiter = GetComponentInChildren<ParticleSystem>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        totalDistance = Vector3.Distance(start, targetPos);
        process = 0;
    }

    protected override void updatePosition()
    {
        if (process == 1)
        {
            IsActivated = false;
            return;
        }
        Vector3 lookTo = transform.position;

        // For example, speed 5 over 10 units gives 0.5 per second, so the landing takes 2 seconds.
        process = Mathf.Clamp(process + speed / totalDistance * Time.deltaTime, 0f, 1f);

        Vector2 p1 = new Vector2(0, 0);
        Vector2 p2 = new Vector2(totalDistance / 2, height);
        Vector2 p3 = new Vector2(totalDistance, 0);
        Vector2 r = GeneralHelper.QuadricBezier(p1, p2, p3, process);

        Vector3 pos = Vector3.Lerp(start, targetPos, (r.x / totalDistance));
        pos.y += r.y;
        transform.position = pos;

        // lookTo is last frame's position, so LookAt faces back along the path, and the 180-degree
        // turn about x flips the forward axis to point along the direction of travel.
        transform.LookAt(lookTo);
        Vector3 ea = transform.localEulerAngles;
        ea.x += 180;
        transform.localEulerAngles = ea;
    }

    protected override void Activate(bool nowActive)
    {
        emiter.enableEmission = nowActive;
        meshRenderer.enabled = nowActive;
        GetComponent<Collider>().enabled = nowActive;
    }
}
