/*
 * Shows a status effect on its target. Starting it reparents the object, reuses its old world
 * position as a local offset and plays "rise". Ending it plays "expire", and Update destroys the
 * object once that clip has stopped.
 */
using UnityEngine;

public class StatusBuffVisualisation : BuffVisualisation
{
    bool expireStarted = false;

    public override void StartVisualisation(GameObject target)
    {
        base.StartVisualisation(target);


        Vector3 pos = this.transform.position;

        this.transform.parent = target.transform;
        this.transform.localPosition = pos;
        this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.z, 1);
        this.GetComponent<Animation>().Play("rise");
    }

    public override void EndVisualisation()
    {
        base.EndVisualisation();
        this.GetComponent<Animation>().Play("expire");
        expireStarted = true;
    }

    void Update()
    {
        if (expireStarted && !this.GetComponent<Animation>().IsPlaying("expire"))
            Destroy(this.gameObject);
    }

}
