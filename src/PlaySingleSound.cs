/*
 * Plays the assigned SoundEffectClip through SoundManager at a fixed 0.8 volume.
 */
using UnityEngine;

public class PlaySingleSound : MonoBehaviour
{
	public SoundEffectClip clip;

	public void Play()
    {
        SoundManager.Instance.PlayClip(clip, 0.8f);
	}
}
