/*
 * Loads audio clips from the Resources folder "Sounds" and caches them by path. It is reached
 * through a singleton that is found or created on first access.
 */
using UnityEngine;
using System.Collections;

public class SoundLibrary : MonoBehaviour {
    private static SoundLibrary instance;
    public static SoundLibrary Instance {
        get {
            // Looks for an existing instance in the scene first and creates a new GameObject only
            // if none is found. OnDestroy clears the field, so the next access searches again.
            if (instance == null) {
                instance = GameObject.FindObjectOfType<SoundLibrary>();
                if (instance == null)
                    instance = new GameObject("SoundLibrary").AddComponent<SoundLibrary>();
            }
            return instance;
        }
    }

    private Hashtable hash = new Hashtable();

    void OnDestroy() {
        instance = null;
    }

    public AudioClip GetAudio(string path) {
        if (hash.Contains(path))
            return hash[path] as AudioClip;

        AudioClip item = Resources.Load("Sounds/" + path) as AudioClip;

        if (item != null) {
            hash.Add(path, item);
            return item;
        }

        // Missing paths are not cached, so each request for one loads again and logs an error
        // before returning the fallback clip.
        AudioClip audio = Resources.Load("Sounds/testsound") as AudioClip;
        Debug.LogError("No AudioClip found for: " + path);
        return audio;
    }
}
