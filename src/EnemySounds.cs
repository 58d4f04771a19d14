/*
 * Plays one-shot clips through a single audio source in response to events from components looked
 * up in children: detector detection and miss, enemy state changes and health death. Subscriptions
 * are made in Awake, and Start registers the source with SoundManager as a Sound. Every clip is
 * optional, and a null clip is skipped silently.
 */
using System;
using UnityEngine;

public class EnemySounds : MonoBehaviour {
    private DetectorBase detector;
    private EnemyHealth health;
    private Enemy enemy;
    
    [SerializeField]
    private AudioClip activeEnemyState;
    [SerializeField]
    private AudioClip passiveEnemyState;
    [SerializeField]
    private AudioClip die;
    [SerializeField]
    private AudioClip detection;
    [SerializeField]
    private AudioClip miss;
    
    [SerializeField]
    private AudioSource soundSource;

    private void Awake() {
        detector = this.GetRequiredComponentInChildren<DetectorBase>();
        detector.OnTargetDetected += OnTargetDetected;
        detector.OnTargetMissed += OnTargetMissed;
        enemy = this.GetRequiredComponentInChildren<Enemy>();
        enemy.OnStateChanged += OnStateChanged;
        health = this.GetRequiredComponentInChildren<EnemyHealth>();
        health.OnDie += OnDie;
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(soundSource, AudioType.Sound);
    }

    private void OnStateChanged(EnemyState enemyState) {
        switch (enemyState) {
            case EnemyState.Active:
                if (activeEnemyState != null) {
                    soundSource.PlayOneShot(activeEnemyState);
                }
                break;
            case EnemyState.Passive:
                if (passiveEnemyState != null) {
                    soundSource.PlayOneShot(passiveEnemyState);
                }
                break;
            // Any EnemyState other than Active or Passive throws, so a new state value needs a
            // case here even if it should stay silent.
            default:
                throw new ArgumentOutOfRangeException(nameof(enemyState), enemyState, null);
        }
    }
    
    
    
    /// <summary>
    /// The detected or missed object is ignored; only the event matters.
    /// </summary>
    private void OnTargetDetected(GameObject g) {
        if (detection != null) {
            soundSource.PlayOneShot(detection);
        }
    }
    
    private void OnTargetMissed(GameObject g) {
        if (miss != null) {
            soundSource.PlayOneShot(miss);
        }
    }

    private void OnDie() {
        if (die != null) {
            soundSource.PlayOneShot(die);
        }
    }
}
