/*
 * Attaches a buff effect to the player's weapon effect transform and, if changeLight is set,
 * briefly flashes the global light and tints the player light. Ending stops all particle emission,
 * hides the Halo child and plays "expire". Update then destroys the object once the first emitter
 * found has no live particles or is gone.
 */
using UnityEngine;
using System.Collections;

public class WeaponBuffVisualisation : BuffVisualisation
{
    private bool ended = false;
    private ParticleEmitter emitter;
    private LightTweener globalLight;
    public bool changeLight = false;
    public Color lightColor = Color.black;
    public override void StartVisualisation(GameObject target)
    {
        if (changeLight)
        {
            StartCoroutine(AnimateGlobalLight());
            Game.LightManager.PlayerLight.TweenLight(lightColor, 2, 0.2f);
        }

        // Local rotation and position are zeroed after reparenting so the effect sits exactly on
        // the weapon transform.
        this.gameObject.transform.parent = target.GetComponent<PlayerAppearance>().WeaponFXTrans;

        this.gameObject.transform.localRotation = Quaternion.identity;
        this.gameObject.transform.localPosition = Vector3.zero;

        if (this.GetComponent<Animation>() != null)
        {
            this.GetComponent<Animation>().Play("rise");
        }
    }

    public override void EndVisualisation()
    {
        base.EndVisualisation();

        if (changeLight)
        {
            // Halts AnimateGlobalLight if it is still in its 0.1-second wait.
            StopAllCoroutines();
            Game.LightManager.PlayerLight.SetDefault(0.5f);
        }

        ParticleEmitter[] emitters = this.gameObject.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter part in emitters)
        {
            part.emit = false;
        }
        if (emitters.Length > 0)
        {
            // Only the first emitter is watched; with none, emitter stays null and Update destroys
            // the object on the next frame.
            emitter = emitters[0];
        }
        ended = true;

        this.transform.Find("Halo").gameObject.SetActive(false);

        if (this.GetComponent<Animation>() != null)
        {
            this.GetComponent<Animation>().Play("expire");
        }
    }

    void Update()
    {
        if (ended)
        {
            //emitters are being destroyed when leaving the scenegraph, so they could be null here
            if (emitter == null || emitter.particleCount == 0)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    IEnumerator AnimateGlobalLight()
    {
        Game.LightManager.GlobalLight.TweenLight(lightColor, 2, 0.1f);
        yield return new WaitForSeconds(0.1f);
        Game.LightManager.GlobalLight.SetDefault(0.3f);
    }
}
