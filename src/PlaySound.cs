/*
 * Pooled AudioSource wrapper. Play or PlayLoop sets up and starts the source, then a coroutine
 * waits for the clip length plus 0.1 s, or for the given loop time, and calls NotifyDisabled().
 * Stop does this at once.
 */
using UnityEngine;
using System.Collections;

public class PlaySound : PooledObject
{
    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public override void ToggleOff()
    {
        base.ToggleOff();
        // Clearing the clip stops a reused instance from holding the last clip.
        source.clip = null;
    }

    public void Play(AudioClip clip, float volume, bool is2DSound = false)
    {
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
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

    public bool IsPlaying
    {
        // Returns false instead of throwing when no source has been assigned.
        get { return source != null ? source.isPlaying : false; }
    }

    public void Stop()
    {
        source.Stop();
        // Stopping the coroutines first cancels the pending timed notification, so it cannot fire
        // a second time.
        StopAllCoroutines();
        NotifyDisabled();
    }

    IEnumerator NotifyDisabled(float time)
    {
        yield return new WaitForSeconds(time);
        NotifyDisabled();
    }
}
