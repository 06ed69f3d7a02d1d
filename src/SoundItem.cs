/*
 * Serializable group of clips for one sound type, with a volume that the inspector keeps between 0
 * and 1. Each read of Clip chooses from the list through PickRandom.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SoundItem {
    public SoundType type;
    
    [SerializeField]
    [Range(0f, 1f)]
    private float volume = 1f;
    
    public List<AudioClip> sounds = new List<AudioClip>();

    public SoundItem() { }
    public SoundItem(SoundType type) {
        this.type = type;
    }

    public float Volume { get { return volume; } }

    public void Add(List<AudioClip> clips) {
        foreach (AudioClip clip in clips) 
            Add(clip);
    }

    public void Add(AudioClip clip) {
        sounds.Add(clip);
    }

    public AudioClip Clip {
        // This is evaluated on every read, so two reads may give different clips.
        get { return sounds.PickRandom(); }
    }
        
}
