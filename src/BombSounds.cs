/*
 * Plays the explosion clip through the serialized audio source whenever the sibling DownsideBomb
 * raises BombExploded, setting the source's pitch from the pitch range first. Start registers the
 * source with SoundManager as a Sound.
 */
using UnityEngine;

[RequireComponent(typeof(DownsideBomb))]
public class BombSounds : MonoBehaviour {
    private DownsideBomb downsideBomb;

    [SerializeField]
    private AudioClip explosion;
    [SerializeField]
    private AudioSource soundSource;

    [SerializeField]
    private RangeFloat pitch;
    
    private void Awake() {
        downsideBomb = GetComponent<DownsideBomb>();
        downsideBomb.BombExploded += DownsideBombOnBombExploded;
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(soundSource, AudioType.Sound);
    }

    private void DownsideBombOnBombExploded() {
        soundSource.pitch = pitch.randomValue;
        soundSource.PlayOneShot(explosion);
    }
}
