/*
 * Plays sounds looked up by SoundType in a SoundScheme through Main.SoundManager, and keeps the
 * latest PlaySound so Stop can end it. The public overloads resolve the SoundItem and skip missing
 * clips. The private Play swaps in the new sound and subscribes to its isDisabled event, which
 * clears the reference again.
 */
using UnityEngine;
using RunicRampage.Sound;

public class AudioHandler : MonoBehaviour
{
	public SoundScheme sounds;
	public bool force2DSound = false;

	protected Transform trans;
	protected PlaySound currentSound;


	void Awake()
	{
		trans = transform;
		if(sounds != null)
			sounds.Init();
	}

	public void Play(SoundType type, bool playAtPosition = true)
	{
		// Falls back to Vector3.zero when positioning is declined or force2DSound is set.
		Vector3 pos = (playAtPosition && !force2DSound) ? trans.position : Vector3.zero;
		Play(type, pos);
	}

	public void Play(SoundType type, Vector3 position)
	{
		if(sounds == null)
		{
			Debug.LogWarning("SoundScheme missing");
			return;
		}

		SoundItem item = sounds.Get(type);
		if(item != null)
		{
			AudioClip clip = item.Clip;
			if(clip == null)
				return;
			if(force2DSound)
				position = Vector3.zero;

			Play(clip, position, item.Volume);
		}
	}

	public void PlayLoop(SoundType type, float time)
	{
		PlayLoop(type, trans.position, time);
	}

	public void PlayLoop(SoundType type, Vector3 position, float time, Transform parentContainer = null)
	{
		if(sounds == null)
		{
			Debug.LogWarning("SoundScheme missing");
			return;
		}
		
		SoundItem item = sounds.Get(type);
		if(item != null)
		{
			AudioClip clip = item.Clip;
			if(clip == null)
				return;

			Play(clip, position, item.Volume, time, parentContainer);
		}
	}

	public void Stop()
	{
		if(currentSound != null)
			currentSound.Stop();
	}

	/// <summary>
	/// A loopTime of exactly zero picks a one-shot PlayClip, and any other value goes to PlayLoop.
	/// The previous sound is only forgotten here, not stopped, so Stop reaches just the newest one.
	/// </summary>
	void Play(AudioClip clip, Vector3 position, float volume, float loopTime = 0, Transform parentContainer=null)
	{
		if(currentSound != null)
		{
			RemoveCurrentSound();
		}

		if(loopTime == 0)
		{
			currentSound = Main.SoundManager.PlayClip(clip, position, volume);
		} else
		{
			currentSound = Main.SoundManager.PlayLoop(clip, position, volume, loopTime, parentContainer);
			
		}

		if(currentSound != null)
		{
			currentSound.isDisabled += CurrentSoundIsDisabled;
		}
	}

	void CurrentSoundIsDisabled(IPooledObject obj)
	{
		RemoveCurrentSound();
	}

	void RemoveCurrentSound()
	{
		currentSound.isDisabled -= CurrentSoundIsDisabled;
		currentSound = null;
	}

}
