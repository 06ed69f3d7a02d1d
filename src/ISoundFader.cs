/// <summary>
/// Describes a fadeable, loopable sound whose willBeRemoved event hands the fader itself to
/// subscribers.
/// </summary>
public delegate void SoundFaderEvent(ISoundFader fader);

public interface ISoundFader {
	event SoundFaderEvent willBeRemoved;

	void Play(bool loop = true);

	void Stop();

	void FadeTo(float targetVolume, float dur);

	float MasterVolume { set; }

	bool RemoveAfterPlaying { set; }

	float Volume { get; set; }

	bool IsPlaying { get; }
}
