/*
 * Plays shot and reload clips on this object's AudioSource when the ParticleLauncher found in
 * children fires or reloads, each after its own configurable delay. Every event starts its own
 * coroutine, so rapid events queue overlapping delayed one-shots rather than replacing earlier
 * ones.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LauncherSounds : MonoBehaviour {
    [SerializeField]
    private AudioClip shot;
    [SerializeField]
    private AudioClip reload;

    private AudioSource soundSource;
    private ParticleLauncher launcher;

    [SerializeField]
    private float shootDelay = 0.1f;
    [SerializeField]
    private float reloadDelay = 0.1f;
    
    private void Awake() {
        launcher = this.GetRequiredComponentInChildren<ParticleLauncher>();
        launcher.OnLauncherShoot += LauncherOnOnLauncherShoot;
        launcher.OnLauncherReloaded += LauncherOnOnLauncherReloaded;
        soundSource = GetComponent<AudioSource>();
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(soundSource, AudioType.Sound);
    }

    private void LauncherOnOnLauncherShoot() {
        if (shot != null) {
            StartCoroutine(PlayOneShotDelayed(shot, shootDelay));
        }
    }

    private void LauncherOnOnLauncherReloaded() {
        if (reload != null) {
            StartCoroutine(PlayOneShotDelayed(reload, reloadDelay));
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, so a timeScale of 0 holds the sound until time
    /// resumes.
    /// </summary>
    private IEnumerator PlayOneShotDelayed(AudioClip audioClip, float delay) {
        yield return new WaitForSeconds(delay);
        soundSource.PlayOneShot(audioClip);
    }
}
