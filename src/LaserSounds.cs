/*
 * Drives a laser audio source from the Enemy component's state changes. Entering Active plays the
 * start clip once and starts the source's own assigned clip. Entering Passive stops that clip and
 * plays the start clip again.
 */
using UnityEngine;

public class LaserSounds : MonoBehaviour {
    private Enemy enemy;
    
    [SerializeField]
    private AudioClip laserStart;
    [SerializeField]
    private AudioSource soundSource;

    private void Awake() {
        enemy = this.GetRequiredComponentInChildren<Enemy>();
        enemy.OnStateChanged += OnStateChanged;
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(soundSource, AudioType.Sound);
    }

    private void OnStateChanged(EnemyState enemyState) {
        switch (enemyState) {
            case EnemyState.Active:
                soundSource.PlayOneShot(laserStart);
                soundSource.Play();
                break;
            case EnemyState.Passive:
                soundSource.Stop();
                soundSource.PlayOneShot(laserStart);
                break;
        }
    }
}
