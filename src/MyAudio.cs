/*
 * Sound component for 2D physics objects. It plays an optional clip on Start and optional clips on
 * collision and trigger enter and exit, all through this object's AudioSource. The pitch is drawn
 * from the pitch range in Awake and drawn again before each contact clip. The source is registered
 * with SoundManager under the audioType chosen in the inspector.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MyAudio : MonoBehaviour {
    public AudioClip oneShot;
    public AudioClip collisionEnter;
    public AudioClip collisionExit;
    public AudioClip triggerEnter;
    public AudioClip triggerExit;
    public AudioType audioType;

    public RangeFloat pitch;

    private AudioSource audioSource;

    private void Awake() {
        audioSource = GetComponent<AudioSource>();

        // Setting the pitch in Awake means the one-shot in Start already plays at a drawn pitch.
        audioSource.pitch = pitch.randomValue;
    }

    private void Start() {
        Singleton<SoundManager>.Instance.RegisterAudio(audioSource, audioType);

        if (oneShot != null) {
            audioSource.PlayOneShot(oneShot);
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (collisionEnter != null) {
            audioSource.pitch = pitch.randomValue;
            audioSource.PlayOneShot(collisionEnter);
        }
    }

    private void OnCollisionExit2D(Collision2D other) {
        if (collisionExit != null) {
            audioSource.pitch = pitch.randomValue;
            audioSource.PlayOneShot(collisionExit);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (triggerEnter != null) {
            audioSource.pitch = pitch.randomValue;
            audioSource.PlayOneShot(triggerEnter);
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (triggerExit != null) {
            audioSource.pitch = pitch.randomValue;
            audioSource.PlayOneShot(triggerExit);
        }
    }
}
