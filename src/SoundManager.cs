using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RunicRampage.Sound;

/// <summary>
/// The game's sound service, one for the whole run as Main is. It plays clips on pooled PlaySounds,
/// creates faders for clips and SoundSchemes, and plays one music at a time: a SoundEffectClip
/// through a Playlist, or an FMOD event through an FMODSoundFader, which also takes the level
/// progress and the music events. Sounds follow the options' sound volume, music their music volume.
/// A SoundEffectClip is the clip named like the value under Resources/Sounds (SoundLibrary).
/// </summary>
public class SoundManager
{
	private const float FADE_IN = 1f;
	// The FMOD music parameters the manager sets; an event without one ignores it.
	private const string PARAMETER_PROGRESS = "Distance";
	private const string PARAMETER_PLAYER_DEATH = "PlayerDeath";
	private const string PARAMETER_SUCCESS = "Success";
	private const string PARAMETER_DARKMAGE_VULNERABLE = "DarkMageVulnerable";

	private static SoundManager instance;

	private Options options;
	private List<PlaySound> playSounds = new List<PlaySound>();
	private List<SoundFader> sounds = new List<SoundFader>();

	private BaseSoundFader music;
	private Playlist playlist;
	private bool musicLoop;
	private float musicDelay;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
				instance = new SoundManager();
			instance.FollowOptions();
			return instance;
		}
	}

	/// <summary>
	/// Listens to the options Main holds now. The manager outlives Main's services only when a run
	/// starts afresh with a new Main; then the volumes follow its new options.
	/// </summary>
	private void FollowOptions()
	{
		if (options != Main.Options)
		{
			options = Main.Options;
			options.soundVolumeChanged += ApplyVolume;
		}
	}

	public float SoundVolume
	{
		get { return options.SoundVol; }
	}

	private float MusicVolume
	{
		get { return options.MusicVol; }
	}

	#region Clips

	public PlaySound PlayClip(SoundEffectClip clip, float volume)
	{
		return PlayClip(clip, Vector3.zero, volume);
	}

	public PlaySound PlayClip(SoundEffectClip clip, Vector3 position, float volume = 1f)
	{
		if (clip == SoundEffectClip.NONE)
			return null;
		return PlayClip(SoundLibrary.Instance.GetAudio(clip.ToString()), position, volume);
	}

	/// <summary>
	/// A zero position plays the clip in 2D, anywhere else in 3D at that position.
	/// </summary>
	public PlaySound PlayClip(AudioClip clip, Vector3 position, float volume)
	{
		PlaySound sound = GetPlaySound(position, null);
		sound.Play(clip, volume * SoundVolume, position == Vector3.zero);
		return sound;
	}

	public PlaySound PlayRandomClip(SoundEffectClip[] clips, Vector3 position)
	{
		if (clips.Length == 0)
			return null;
		return PlayClip(clips[Random.Range(0, clips.Length)], position);
	}

	/// <summary>
	/// Loops the clip for the given seconds; under a parent the sound moves (and is destroyed) with it.
	/// </summary>
	public PlaySound PlayLoop(AudioClip clip, Vector3 position, float volume, float time, Transform parent)
	{
		PlaySound sound = GetPlaySound(position, parent);
		sound.PlayLoop(clip, volume * SoundVolume, time);
		return sound;
	}

	/// <summary>
	/// Takes an idle PlaySound or makes a new one. They are kept across scene loads, so a clip
	/// started just before a screen change plays to its end.
	/// </summary>
	private PlaySound GetPlaySound(Vector3 position, Transform parent)
	{
		PlaySound sound = null;
		foreach (PlaySound pooled in playSounds)
		{
			if (!pooled.isActive)
			{
				sound = pooled;
				break;
			}
		}

		if (sound == null)
		{
			GameObject go = new GameObject("PlaySound");
			go.AddComponent<AudioSource>();
			Object.DontDestroyOnLoad(go);
			sound = go.AddComponent<PlaySound>();
			sound.isUsedByObjectPool = true;
			sound.isDisabled += PlaySoundDisabled;
			sound.isDestroyed += PlaySoundDestroyed;
			playSounds.Add(sound);
		}

		sound.transform.parent = parent;
		sound.transform.position = position;
		sound.ToggleOn();
		return sound;
	}

	private void PlaySoundDisabled(IPooledObject pooled)
	{
		PlaySound sound = (PlaySound)pooled;
		sound.ToggleOff();
		sound.transform.parent = null;
	}

	private void PlaySoundDestroyed(IPooledObject pooled)
	{
		playSounds.Remove((PlaySound)pooled);
	}

	#endregion

	#region Faders

	public SoundFader CreateSound(SoundEffectClip clip, Transform parent)
	{
		SoundFader fader = NewSound(parent);
		fader.SetClip(SoundLibrary.Instance.GetAudio(clip.ToString()));
		fader.FadeTo(1, FADE_IN);
		return fader;
	}

	public SoundFader CreateSound(SoundScheme scheme, Transform parent = null)
	{
		SoundFader fader = NewSound(parent);
		fader.SetScheme(scheme);
		fader.FadeTo(1, FADE_IN);
		return fader;
	}

	/// <summary>
	/// A fader on its own object (under the parent, else in the scene), so it goes with the scene.
	/// Its clip starts silent (SetClip); the fade to full set after it runs once it plays.
	/// </summary>
	private SoundFader NewSound(Transform parent)
	{
		GameObject go = new GameObject("Sound");
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		SoundFader fader = go.AddComponent<SoundFader>();
		fader.MasterVolume = SoundVolume;
		fader.willBeRemoved += SoundRemoved;
		sounds.Add(fader);
		return fader;
	}

	private void SoundRemoved(ISoundFader fader)
	{
		sounds.Remove(fader as SoundFader);
	}

	/// <summary>
	/// Fades the fader out and removes it; one not playing goes at once.
	/// </summary>
	private void FadeOut(BaseSoundFader fader, float duration)
	{
		fader.RemoveAfterPlaying = true;
		if (fader.IsPlaying && duration > 0)
			fader.FadeTo(0, duration);
		else
			fader.Stop();
	}

	#endregion

	#region Music

	/// <summary>
	/// The menus share the main theme: coming from another menu it plays on.
	/// </summary>
	public void PlayMenuMusic()
	{
		if (music != null && playlist != null && playlist.getCurrentSong() == SoundEffectClip.MUSIC_MAIN_THEME.ToString())
			return;
		PlayMusic(SoundEffectClip.MUSIC_MAIN_THEME, true, 0, true);
	}

	/// <summary>
	/// Sets the clip as the music, started by StartMusic (delay seconds later) or at once.
	/// </summary>
	public void PlayMusic(SoundEffectClip clip, bool loop, int delay, bool startNow = false)
	{
		StopMusic();
		playlist = new Playlist();
		playlist.shufflePlaylist = false;
		playlist.loopPlaylist = loop;
		playlist.AddEntry(clip.ToString(), 1);
		playlist.Start();
		musicLoop = loop;
		musicDelay = delay;
		music = NewMusic(playlist.getCurrentSong());
		if (startNow)
			StartMusic();
	}

	/// <summary>
	/// Sets the FMOD event as the music; LoadMusic loads it and StartMusic starts it delay seconds later.
	/// </summary>
	public void PlayMusic(string assetPath, bool loop, float delay)
	{
		StopMusic();
		musicLoop = loop;
		musicDelay = delay;
		FMODSoundFader fader = NewMusicObject().AddComponent<FMODSoundFader>();
		fader.SetAsset(assetPath);
		music = Music(fader);
	}

	public void LoadMusic()
	{
		FMODSoundFader fader = music as FMODSoundFader;
		if (fader != null)
			fader.Load();
	}

	public void StartMusic()
	{
		if (music == null || music.IsPlaying)
			return;
		if (musicDelay > 0)
			music.StartCoroutine(StartAfter(music, musicDelay));
		else
			StartFader(music, FADE_IN);
	}

	public void StopMusic(float fadeDuration = 1f)
	{
		if (playlist != null)
		{
			playlist.Stop();
			playlist = null;
		}
		if (music != null)
		{
			BaseSoundFader stopped = music;
			music = null;
			FadeOut(stopped, fadeDuration);
		}
	}

	/// <summary>
	/// Fades out the music and every created sound. Clips on PlaySounds end by themselves, as the
	/// click that leads here is still playing.
	/// </summary>
	public void StopAll(float fadeDuration)
	{
		StopMusic(fadeDuration);
		foreach (SoundFader sound in sounds.ToArray())
		{
			if (sound != null)
				FadeOut(sound, fadeDuration);
		}
		sounds.Clear();
	}

	/// <summary>
	/// A level restart: everything stops at once, the level sets up its sounds again.
	/// </summary>
	public void Reset()
	{
		StopAll(0);
		foreach (PlaySound sound in playSounds)
		{
			if (sound.isActive)
				sound.Stop();
		}
	}

	public void SetLevelProgress(float progress)
	{
		SetMusicParameter(PARAMETER_PROGRESS, progress);
	}

	public void TriggerEventPlayerDeath()
	{
		SetMusicParameter(PARAMETER_PLAYER_DEATH, 1);
	}

	public void TriggerEventSuccess()
	{
		SetMusicParameter(PARAMETER_SUCCESS, 1);
	}

	public void TriggerEventDarkMageVulnerable()
	{
		SetMusicParameter(PARAMETER_DARKMAGE_VULNERABLE, 1);
	}

	public void TriggerEventDarkMageInVulnerable()
	{
		SetMusicParameter(PARAMETER_DARKMAGE_VULNERABLE, 0);
	}

	private void SetMusicParameter(string name, float value)
	{
		FMODSoundFader fader = music as FMODSoundFader;
		if (fader != null)
			fader.SetParameter(name, value);
	}

	/// <summary>
	/// The music lives across scene loads until it is stopped or replaced.
	/// </summary>
	private GameObject NewMusicObject()
	{
		GameObject go = new GameObject("Music");
		Object.DontDestroyOnLoad(go);
		return go;
	}

	private SoundFader NewMusic(string song)
	{
		SoundFader fader = NewMusicObject().AddComponent<SoundFader>();
		fader.SetClip(SoundLibrary.Instance.GetAudio(song));
		return Music(fader);
	}

	private T Music<T>(T fader) where T : BaseSoundFader
	{
		fader.MasterVolume = MusicVolume;
		// Removed when its clip has ended, so the playlist goes on.
		fader.RemoveAfterPlaying = true;
		fader.willBeRemoved += MusicRemoved;
		return fader;
	}

	private IEnumerator StartAfter(BaseSoundFader fader, float delay)
	{
		yield return CustomTime.WaitForRealSeconds(delay);
		if (fader == music)
			StartFader(fader, FADE_IN);
	}

	/// <summary>
	/// Starts silent and rises to full over fadeIn seconds. A clip plays once, its playlist starts
	/// it again.
	/// </summary>
	private void StartFader(BaseSoundFader fader, float fadeIn)
	{
		fader.Volume = 0;
		fader.Play(playlist == null && musicLoop);
		fader.FadeTo(1, fadeIn);
	}

	/// <summary>
	/// The current music's clip has ended: the playlist's next song follows unless it has ended.
	/// A music that was stopped is no longer the current one.
	/// </summary>
	private void MusicRemoved(ISoundFader fader)
	{
		if (music == null || (fader as BaseSoundFader) != music)
			return;
		music = null;
		if (playlist == null)
			return;
		playlist.Next();
		if (!playlist.PlaylistEnded)
		{
			music = NewMusic(playlist.getCurrentSong());
			StartFader(music, 0);
		}
	}

	#endregion

	private void ApplyVolume()
	{
		if (music != null)
			music.MasterVolume = MusicVolume;
		foreach (SoundFader sound in sounds.ToArray())
		{
			if (sound != null)
				sound.MasterVolume = SoundVolume;
		}
	}
}
