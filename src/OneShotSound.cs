/*
 * Plays audio clips through a pool of persistent GameObjects, each carrying an AudioSource. The
 * static Play scans the scene's instances for an idle one, adding five more whenever all are busy.
 * It then moves that instance to the position and sets up its source for a single, non-looping
 * playback.
 */
using UnityEngine;
using System.Collections;

public class OneShotSound : MonoBehaviour
{
    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Loops until a clip starts. Each pass searches every OneShotSound in the scene, and if all
    /// are playing it calls CacheOneShots, so the next pass finds an idle one. is2DSound defaults
    /// to true here but to false on the instance overload.
    /// </summary>
    public static void Play(AudioClip clip, Vector3 position, float volume, bool is2DSound = true)
    {
        bool foundOneShotSound = false;
        do
        {
            OneShotSound[] oneShots = FindObjectsOfType<OneShotSound>();
            foreach (OneShotSound oneShot in oneShots)
            {
                if (!oneShot.GetComponent<AudioSource>().isPlaying)
                {
                    oneShot.transform.position = position;
                    oneShot.Play(clip, volume, is2DSound);
                    foundOneShotSound = true;
                    break;
                }
            }
            if (!foundOneShotSound)
            {
                CacheOneShots();
            }
        }
        while (!foundOneShotSound);
    }

    public static void CacheOneShots(int num = 5)
    {
        for (var i = 0; i < num; i++)
        {
            // The AudioSource is added before OneShotSound, so Awake, which runs as the component
            // is added, finds the source.
            var oneShot = new GameObject("OneShotSound").AddComponent<AudioSource>().gameObject.AddComponent<OneShotSound>();
            // The pool survives scene loads, so it is not rebuilt after each load.
            DontDestroyOnLoad(oneShot.gameObject);
        }
    }

    public static void PlayAt(OneShotSound oneShot, Vector3 position, AudioClip clip, float volume, bool is2DSound = false)
    {
        oneShot.transform.position = position;
        oneShot.Play(clip, volume, is2DSound);
    }

    public void Play(AudioClip clip, float volume, bool is2DSound = false)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        // A spatialBlend of 0 is fully 2D and 1 is fully 3D positional, so position matters only
        // when is2DSound is false.
        source.spatialBlend = is2DSound ? 0f : 1f;
        source.Play();
        StartCoroutine(NotifyDisabled(clip.length + 0.1f));
    }

    public void PlayLoop(AudioClip clip, float volume, float time)
    {
        Debug.Log("Play Audio Loop " + clip.name + " for " + time + " seconds");
        source.clip = clip;
        source.volume = volume;
        source.loop = true;
        source.Play();
        StartCoroutine(NotifyDisabled(time));
    }

    public void Stop()
    {
        source.Stop();
        StopAllCoroutines();
        // Destroying the object removes it from the set that the static Play scans.
        Destroy(gameObject);
    }

    IEnumerator NotifyDisabled(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
