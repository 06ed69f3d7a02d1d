using System.Linq;
using System.Reflection;
using FMOD.Studio;
using UnityEngine;
using Xunit;

/// <summary>
/// Sound through SoundManager: clips on pooled PlaySounds, music as clip or FMOD event, at the
/// volumes the options give.
/// </summary>
public class SoundTests : EngineTest
{
	private static PlaySound[] PlaySounds()
	{
		return Object.FindObjectsOfType<PlaySound>();
	}

	[Fact]
	public void ButtonClickPlaysItsClipOnAPooledSoundAtTheSoundVolume()
	{
		Boot();
		Main.Options.SoundVol = 0.5f;
		GameObject button = new GameObject("Button");
		button.AddComponent<ButtonHandler>();

		UICamera.Notify(button, "OnClick", null);

		PlaySound sound = Assert.Single(PlaySounds());
		AudioSource source = sound.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal("testsound", source.clip.name);
		Assert.Equal(0.4f, source.volume, 5);

		// The clip is done: the sound goes back to the pool and the next click takes it again.
		Frames(5);
		Assert.False(sound.isActive);
		Assert.Null(source.clip);
		UICamera.Notify(button, "OnClick", null);
		Assert.Same(sound, Assert.Single(PlaySounds()));
		Assert.True(sound.isActive);
	}

	[Fact]
	public void MenuAndLevelMusicPlayAtTheMusicVolumeAndFollowIt()
	{
		Boot();
		Main.Options.MusicVol = 0.4f;

		SoundManager.Instance.PlayMenuMusic();
		Frames(31);
		AudioSource menu = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.True(menu.isPlaying);
		Assert.Equal(0.4f, menu.volume, 5);

		// A level's FMOD music, as Game sets it up: set, loaded, started after its delay.
		SoundManager.Instance.PlayMusic("event:/Act  I/rr_music_act1_dp", true, 2f);
		SoundManager.Instance.LoadMusic();
		SoundManager.Instance.StartMusic();
		FMODSoundFader fader = Object.FindObjectsOfType<FMODSoundFader>().Single();
		EventInstance instance = (EventInstance)typeof(FMODSoundFader).GetField("soundInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fader);
		Frames(55);
		Assert.False(instance.isStarted);
		Frames(36);
		Assert.True(instance.isStarted);
		Assert.Equal(0.4f, instance.volume, 5);
		Assert.True(menu == null);

		Main.Options.MusicVol = 0.2f;
		Assert.Equal(0.2f, instance.volume, 5);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void QuestItemSoundPlaysAtTheSoundVolumeAndFollowsIt()
	{
		Boot();
		Main.Options.SoundVol = 0.5f;
		GameObject rune = new GameObject("Rune");
		rune.AddComponent<CollectableQuestItem>();
		Frames(1);

		AudioSource hum = rune.transform.Find("Sound").GetComponent<AudioSource>();
		Assert.True(hum.isPlaying);
		Assert.Equal(0.5f, hum.volume);
		Main.Options.SoundEnabled = false;
		Assert.Equal(0f, hum.volume);
	}
}
