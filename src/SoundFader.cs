/*
 * Plays one clip through an AudioSource added to the same GameObject, with volume handled by the
 * base fader. SetScheme takes an item from a scheme and passes that item's clip to SetClip.
 * SetClip sets the volume to zero before applying it. SetVolume then multiplies by the item's
 * volume whenever a scheme is set.
 */
using UnityEngine;
using RunicRampage.Sound;

public class SoundFader : BaseSoundFader
{
    private AudioSource source;
    private SoundScheme scheme;
    private SoundItem item;

    public void SetClip(AudioClip clip, bool autostop = false)
    {
        this.autostop = autostop;
        
        volume = 0;
        
        // The AudioSource is added on the first call only and reused by later calls.
        if (source == null)
            source = gameObject.AddComponent<AudioSource>();

        source.clip = clip;
        ApplyVolume();
    }

    public void SetScheme(SoundScheme scheme, bool autostop = false)
    {
        this.scheme = scheme;
        item = scheme.Get();
        SetClip(item.Clip, autostop);
    }

    public override void Play(bool loop = true)
    {
        // Does nothing without a source or clip, or while a clip is already playing, so repeated
        // calls never restart playback.
        if (source != null && !source.isPlaying && source.clip != null)
        {
            source.loop = loop;
            hasPlayed = true;
            source.Play();
        }
    }

    public AudioSource Source { get { return source; } }
    public override bool IsPlaying { get { return source != null && source.isPlaying; } }

    protected override void SetVolume(float volume)
    {
        // Example: a fade volume of 0.5 with an item volume of 0.8 gives a source volume of 0.4.
        if (scheme != null)
            source.volume = volume * item.Volume;
        else
            source.volume = volume;
    }

    public override void Stop()
    {
        source.Stop();
        
        if (removeAfterPlaying)
            DestroyThis();
    }
}
