using UnityEngine;

/// <summary>
/// A registered AudioSource. Its volume is SoundManager's global volume times the volume of its type.
/// </summary>
public class Audio
{
	private static int lastAudioID;

	private bool paused;

	public int audioID { get; private set; }

	public AudioType type { get; private set; }

	public AudioSource audioSource { get; private set; }

	public Audio(AudioType type, AudioSource audioSource)
	{
		this.audioID = ++lastAudioID;
		this.type = type;
		this.audioSource = audioSource;
		// A new source starts at the current volume.
		Update();
	}

	public void Update()
	{
		var soundManager = Singleton<SoundManager>.Instance;
		var typeVolume = soundManager.globalUISoundsVolume;
		if (type == AudioType.Music)
		{
			typeVolume = soundManager.globalMusicVolume;
		}
		else if (type == AudioType.Sound)
		{
			typeVolume = soundManager.globalSoundsVolume;
		}
		audioSource.volume = soundManager.globalVolume * typeVolume;
	}

	public void Stop()
	{
		paused = false;
		audioSource.Stop();
	}

	/// <summary>
	/// Only a playing source is paused, so Resume restarts only what Pause stopped.
	/// </summary>
	public void Pause()
	{
		if (audioSource.isPlaying)
		{
			audioSource.Pause();
			paused = true;
		}
	}

	public void Resume()
	{
		if (paused)
		{
			audioSource.UnPause();
			paused = false;
		}
	}
}
