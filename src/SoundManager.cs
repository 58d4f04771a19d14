/*
 * Keeps a registry of AudioSources, each wrapped in an Audio with a type and keyed by its audioID,
 * so playback can be stopped, paused or resumed for all entries or for one type. Setting any of
 * the four volume properties stores the value and calls Update on every registered entry. The
 * registry is emptied whenever the active scene changes. Entries whose source has been destroyed
 * are pruned before each bulk operation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SoundManager : Singleton<SoundManager> {
    private Dictionary<int, Audio> audios;

    private float vol = 1;
    private float musicVol = 1;
    private float soundsVol = 1;
    private float UISoundsVol = 1;

    public float globalVolume {
        get { return vol; }
        set {
            vol = value;
            UpdateAudios();
        }
    }

    public float globalMusicVolume {
        get { return musicVol; }
        set {
            musicVol = value;
            UpdateAudios();
        }
    }

    public float globalSoundsVolume {
        get { return soundsVol; }
        set {
            soundsVol = value;
            UpdateAudios();
        }
    }

    public float globalUISoundsVolume {
        get { return UISoundsVol; }
        set {
            UISoundsVol = value;
            UpdateAudios();
        }
    }

    private void Awake() {
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
        Init();
    }

    private void OnActiveSceneChanged(Scene last, Scene next) {
        // Sources from the previous scene are dropped all at once, so objects in the new scene
        // must register again.
        audios.Clear();
    }

    private void UpdateAudios() {
        // The keys are copied first so entries can be removed while looping. Unity's overloaded
        // null check catches sources that were destroyed without being unregistered.
        var audiosKeys = new List<int> (audios.Keys);
        foreach (var audioID in audiosKeys) {
            var audio = audios[audioID];
            if (audio.audioSource == null) {
                audios.Remove(audioID);
                continue;
            }
            audio.Update ();
        }
    }

    private void Init() {
        audios = new Dictionary<int, Audio>();
    }

    public int RegisterAudio(AudioSource source, AudioType audioType) {
        var audio = new Audio(audioType, source);
        // Dictionary.Add throws ArgumentException if an entry with the same audioID is already
        // registered.
        audios.Add(audio.audioID, audio);
        return audio.audioID;
    }

    public void UnregisterAudio(int audioID) {
        if (audios.ContainsKey(audioID)) {
            audios.Remove(audioID);
        }
    }

    public Audio GetAudio(int audioID) {
        // Returns null for unknown or pruned IDs.
        return audios.ContainsKey(audioID) ? audios[audioID] : null;
    }

    public void StopAll() {
        // Pruning first keeps Stop from running on entries whose source was destroyed.
        UpdateAudios();
        foreach (var audio in audios.Values) {
            audio.Stop();
        }
    }

    public void StopAll(AudioType type) {
        UpdateAudios();
        foreach (var audio in audios.Values) {
            if (audio.type == type) {
                audio.Stop();
            }
        }
    }

    public void PauseAll() {
        UpdateAudios();
        foreach (var audio in audios.Values) {
            audio.Pause();
        }
    }

    public void PauseAll(AudioType type) {
        UpdateAudios();
        foreach (var audio in audios.Values) {
            if (audio.type == type) {
                audio.Pause();
            }
        }
    }

    public void ResumeAll() {
        UpdateAudios();
        foreach (var audio in audios.Values) {
            audio.Resume();
        }
    }

    public void ResumeAll(AudioType type) {
        UpdateAudios();
        foreach (var audio in audios.Values) {
            if (audio.type == type) {
                audio.Resume();
            }
        }
    }
}
