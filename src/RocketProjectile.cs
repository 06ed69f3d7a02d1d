/*
 * Lobs along a quadratic Bezier arc toward a point 2 units below the given target while turning to
 * follow its path. On the frame after it arrives, it takes the explosion prefab from the pool at
 * its position and deactivates.
 */
using UnityEngine;

public class RocketProjectile : Projectile 
{
    public GameObject explosion;
    private float totalDistance;
    private float process;

    protected override void init()
    {
        // Lowered before totalDistance is measured, so the arc length includes the 2-unit drop.
        targetPos = new Vector3(targetPos.x, targetPos.y - 2, targetPos.z);
        totalDistance = Vector3.Distance(start, targetPos);
        process = 0;
    }

    protected override void updatePosition()
    {
        if (process == 1)
        {
            Game.AssetLibrary.GetPrefabFromPool(explosion, transform.position, null);
            IsActivated = false;
            return;
        }
        // lookTo is the position before this frame's move, so LookAt turns the rocket to face back
        // along its path before the 90-degree pitch about x.
        Vector3 lookTo = transform.position;

        // This step matches the other arc projectiles: process grows by speed/totalDistance per
        // second and is clamped at 1.
        process = Mathf.Clamp(process + speed / totalDistance * Time.deltaTime, 0f, 1f);

        Vector2 p1 = new Vector2(0, 0);
        Vector2 p2 = new Vector2(totalDistance / 2, height);
        Vector2 p3 = new Vector2(totalDistance, 0);
        Vector2 r = GeneralHelper.QuadricBezier(p1, p2, p3, process);

        Vector3 pos = Vector3.Lerp(start, targetPos, (r.x / totalDistance));
        pos.y += r.y;
        transform.position = pos;

        transform.LookAt(lookTo);
        Vector3 ea = transform.localEulerAngles;
        ea.x += 90;
        transform.localEulerAngles = ea;
    }

    protected override void Activate(bool nowActive)
    {
    }
}
