/*
 * Keeps at most one LifebarItem per target Id. HitTarget creates a bar the first time an
 * Attackable is hit. LateUpdate removes bars that report Expired and moves the rest over their
 * targets, passing the screen centre as the origin for their placement.
 */
using UnityEngine;
using System.Collections.Generic;

public class LifebarManager : MonoBehaviour
{
    public GameObject lifebarPrefab;

    private List<LifebarItem> lifebars = new List<LifebarItem>();

    public void HitTarget(Attackable target)
    {
        if (target == null)
        {
            return;
        }

        // The id field is compared here and assigned when a bar is created.
        LifebarItem lbi = lifebars.Find(delegate(LifebarItem x)
        {
            return x.id == target.Id;
        });

        if (lbi == null)
        {
            // Hits on a target that already has a bar add nothing here; the bar's own damage
            // handler refreshes it.
            lbi = Instantiate(lifebarPrefab).GetComponent<LifebarItem>();
            lbi.transform.parent = transform;
            lbi.transform.localScale = Vector3.one;
            lbi.Init(target);
            lbi.id = target.Id;

            lifebars.Add(lbi);
        }
    }

    public void LateUpdate()
    {
        Vector3 screenOffset = Camera.main.ViewportToScreenPoint(new Vector2(0.5f, 0.5f));
        // The loop runs backwards so that RemoveAt does not shift an unvisited bar into the
        // current index.
        for (int i = lifebars.Count - 1; i >= 0; i--)
        {
            if (lifebars[i].Expired)
            {
                lifebars[i].Remove();
                NGUITools.Destroy(lifebars[i].gameObject);
                lifebars.RemoveAt(i);
                continue;
            }
        }
        foreach (LifebarItem lbi in lifebars)
        {
            lbi.UpdatePosition(screenOffset);
        }
    }
}
