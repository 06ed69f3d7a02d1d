/*
 * Fades a sound's volume toward a target each frame and can remove its GameObject once playback
 * ends or reaches silence. Subclasses supply the playback calls. FadeTo sets a target and a rate,
 * Update steps the volume toward it, and ApplyVolume passes volume times masterVolume to
 * SetVolume.
 */
using UnityEngine;

public abstract class BaseSoundFader : MonoBehaviour, ISoundFader
{
	protected float volume = 1f;
	protected float masterVolume = 1f;
	protected float targetVolume;
	protected float fadeDur;
	protected float fadeAmount;
	protected bool autostop;
	protected bool removeAfterPlaying;
	protected bool hasPlayed;
	protected bool isPlaying;

	protected abstract void SetVolume(float volume);
	public abstract bool IsPlaying{get;}
	public abstract void Play(bool loop = true);
	public abstract void Stop();

	public event SoundFaderEvent willBeRemoved;

	void Update()
	{
		if(IsPlaying)
		{
			if(volume != targetVolume)
			{
				if(fadeDur <= 0)
				{
					volume = targetVolume;
				} else
				{
					if(fadeAmount > 0)
					{
						// The step is fadeAmount per fadeDur seconds: fading from 1 to 0 over 2 s
						// moves -0.5 per second and clamps at 0 on the frame it would overshoot.
						volume += fadeAmount / fadeDur * CustomTime.DeltaTime;
						if(volume > targetVolume)
							volume = targetVolume;
					} else
					{
						volume += fadeAmount / fadeDur * CustomTime.DeltaTime;
						if(volume < targetVolume)
							volume = targetVolume;
					}
				}
				ApplyVolume();
			}
		}

		// hasPlayed keeps a fader that never started from being destroyed, since IsPlaying is also
		// false before Play.
		if(hasPlayed)
		{
			if(removeAfterPlaying && !IsPlaying)
			{
				DestroyThis();
			}
		}
	}

	public float MasterVolume {
		set {
			masterVolume = value;
			ApplyVolume();
		}
	}

	public bool RemoveAfterPlaying {
		set {
			removeAfterPlaying = value;
		}
	}

	public float Volume {
		get {
			return volume;
		}
		// Setting both fields leaves no gap for Update to fade across.
		set {
			targetVolume = value;
			volume = value;
			ApplyVolume();
		}
	}


	public void FadeTo(float targetVolume, float dur)
	{
		this.targetVolume = targetVolume;
		fadeDur = dur;
		fadeAmount = this.targetVolume - volume;
	}
	
	protected void ApplyVolume()
	{
		if(IsPlaying)
		{
			SetVolume(volume * masterVolume);

			if(volume == 0 && targetVolume == 0 && removeAfterPlaying)
			{
				Stop();
				DestroyThis();
			}
		}
	}

	protected void OnWillBeRemoved()
	{
		if(willBeRemoved != null)
			willBeRemoved(this);
	}

	protected void DestroyThis()
	{
		OnWillBeRemoved();
		Destroy(gameObject);
	}

}
