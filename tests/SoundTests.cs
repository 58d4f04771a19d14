/*
 * SoundManager handles registered audio sources by type. Each source's volume is the master volume
 * times its type's volume, and pausing, resuming and stopping act on every source of a type. It
 * drops destroyed sources and clears registrations on a scene load. MyAudio plays one-shots on
 * enable and on trigger entry, with a random pitch in its range.
 */
using UnityEngine;
using Xunit;

/// <summary>Sound.</summary>
public class SoundTests
{
	static AudioSource Source(AudioType type)
	{
		var source = new GameObject(type.ToString()).AddComponent<AudioSource>();
		Singleton<SoundManager>.Instance.RegisterAudio(source, type);
		return source;
	}

	[Fact]
	public void VolumesPausesAndStopsFollowTheType()
	{
		World.Reset();
		var sounds = Singleton<SoundManager>.Instance;
		sounds.globalSoundsVolume = 0.5f;
		var music = Source(AudioType.Music);
		var sound = Source(AudioType.Sound);
		var ui = Source(AudioType.UISound);
		// The sound source already has 0.5 right after registration, so its type's volume applies
		// on register.
		Assert.Equal(0.5f, sound.volume);
		sounds.globalVolume = 0.5f;
		sounds.globalMusicVolume = 0.8f;
		sounds.globalUISoundsVolume = 0.2f;
		// Each volume is master times type: 0.5 × 0.8 = 0.4 for music, 0.5 × 0.5 = 0.25 for sound
		// and 0.5 × 0.2 = 0.1 for UI.
		Assert.Equal((0.4f, 0.25f, 0.1f), (music.volume, sound.volume, ui.volume));

		music.Play();
		sound.Play();
		sounds.PauseAll(AudioType.Sound);
		Assert.True(music.isPlaying);
		Assert.False(sound.isPlaying);
		sounds.ResumeAll();
		// ResumeAll restarts only what was paused; the UI source never played, so it stays silent.
		Assert.True(sound.isPlaying && !ui.isPlaying);
		sounds.StopAll(AudioType.Music);
		Assert.False(music.isPlaying);
		Assert.True(sound.isPlaying);

		// The destroyed sound source is gone before StopAll walks the registered sources.
		Object.Destroy(sound.gameObject);
		Engine.Frame();
		sounds.StopAll();
		Engine.AddScene("Next", () => { });
		// A source registered just before a scene load can no longer be found by its id
		// afterwards.
		var id = sounds.RegisterAudio(ui, AudioType.UISound);
		World.Load("Next");
		Assert.Null(sounds.GetAudio(id));
	}

	[Fact]
	public void MyAudioPlaysOneShotsWithRandomPitch()
	{
		World.Reset();
		var go = Scenes.Inactive("Crate", null, typeof(AudioSource));
		var audio = go.AddComponent<MyAudio>();
		audio.oneShot = new AudioClip();
		audio.triggerEnter = new AudioClip();
		audio.pitch = new RangeFloat { min = 0.8f, max = 1.2f };
		go.SetActive(true);
		Engine.Frame();
		var source = go.GetComponent<AudioSource>();
		Assert.Same(audio.oneShot, source.lastOneShot);
		Assert.InRange(source.pitch, 0.8f, 1.2f);
		go.SendMessage("OnTriggerEnter2D", null);
		go.SendMessage("OnCollisionEnter2D", null);
		// There are two one-shots in all: the enable clip, then the trigger clip. The collision
		// message adds none here.
		Assert.Equal(2, source.oneShots);
		Assert.Same(audio.triggerEnter, source.lastOneShot);
	}
}
