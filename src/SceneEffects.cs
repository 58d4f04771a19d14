/*
 * Plays blood, coin, explosion and big-explosion effects at a given position, each pairing one
 * particle system with one audio source set in the inspector. Each call moves both to the
 * position, sets the source's pitch from the shared pitch range and plays them. Awake stores this
 * object as the SceneSingleton instance, so callers reach it through sceneInstance. Start
 * registers all four sources with SoundManager as Sound.
 */
using UnityEngine;

public class SceneEffects : SceneSingleton<SceneEffects> {
    [SerializeField]
    private ParticleSystem bloodParticle;
    [SerializeField]
    private ParticleSystem noBloodParticle;
    [SerializeField]
    private ParticleSystem coinParticle;
    [SerializeField]
    private ParticleSystem explosionParticle;
    [SerializeField]
    private ParticleSystem bigExplosionParticle;

    [SerializeField]
    private AudioSource bloodSource;
    [SerializeField]
    private AudioSource coinSource;
    [SerializeField]
    private AudioSource explosionSource;
    [SerializeField]
    private AudioSource bigExplosionSource;

    [SerializeField]
    private RangeFloat pitch;

    private void Awake() {
        instance = this;
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(bloodSource, AudioType.Sound);
        Singleton<SoundManager>.Instance.RegisterAudio(coinSource, AudioType.Sound);
        Singleton<SoundManager>.Instance.RegisterAudio(explosionSource, AudioType.Sound);
        Singleton<SoundManager>.Instance.RegisterAudio(bigExplosionSource, AudioType.Sound);
    }

    public void PlayBlood(Vector3 position) {
        bloodSource.transform.position = position;
        bloodSource.pitch = pitch.randomValue;
        // AudioSource.Play restarts the assigned clip, so a second call before it finishes cuts
        // off the first sound rather than overlapping it.
        bloodSource.Play();
        
        if (GameManager.Data.settings.blood) {
            bloodParticle.transform.position = position;
            bloodParticle.Play();
        }
        // The no-blood particle plays every time; the blood particle is added on top only when the
        // blood setting is on.
        noBloodParticle.transform.position = position;
        noBloodParticle.Play();
    }

    public void PlayCoin(Vector3 position) {
        coinSource.transform.position = position;
        coinParticle.transform.position = position;
        coinParticle.Play();
        coinSource.pitch = pitch.randomValue;
        coinSource.Play();
    }

    public void PlayExplosion(Vector3 position) {
        explosionSource.transform.position = position;
        explosionParticle.transform.position = position;
        explosionParticle.Play();
        explosionSource.pitch = pitch.randomValue;
        explosionSource.Play();
    }

    public void PlayBigExplosion(Vector3 position) {
        bigExplosionSource.transform.position = position;
        bigExplosionParticle.transform.position = position;
        bigExplosionParticle.Play();
        bigExplosionSource.pitch = pitch.randomValue;
        bigExplosionSource.Play();
    }
}
