/*
 * Plays player movement sounds: steps come from "Step" events in the Spine animation, and jump,
 * landing and slide sounds come from Player state changes. One AudioSource, registered with
 * SoundManager as a sound, serves all of them.
 */
using System;
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
	private Spine.Unity.SkeletonAnimation anim;

	private Player player;

	private PlayerState lastState;

	private PlayerState nextState;

	public AudioClip step;

	public AudioClip slide;

	public AudioClip jump;

	public AudioSource soundSource;

	private int slideId;

	private void Start()
	{
		player = this.GetRequiredComponent<Player>();
		player.onStateChanged += this.OnStateChanged;
		anim = this.GetRequiredComponentInChildren<Spine.Unity.SkeletonAnimation>();
		anim.state.Event += this.OnEvent;
		Singleton<SoundManager>.Instance.RegisterAudio(this.soundSource, AudioType.Sound);
	}

	private void OnEvent(Spine.AnimationState state, int trackindex, Spine.Event e)
	{
		if (e.Data.Name == "Step")
		{
			this.soundSource.PlayOneShot(this.step);
		}
	}

	private void OnStateChanged(PlayerState last, PlayerState next)
	{
		this.lastState = last;
		this.nextState = next;
		// Any state other than Sliding stops the looping slide clip.
		if (next != PlayerState.Sliding)
		{
			this.soundSource.Stop();
		}
		switch (this.nextState)
		{
		case PlayerState.None:
			break;
		case PlayerState.Standing:
			// A landing step plays only when coming from Falling.
			if (last == PlayerState.Falling)
			{
				this.soundSource.PlayOneShot(this.step);
			}
			break;
		case PlayerState.Running:
			break;
		case PlayerState.Falling:
			break;
		case PlayerState.Jumping:
			this.soundSource.PlayOneShot(this.jump);
			break;
		case PlayerState.WallJumping:
			this.soundSource.PlayOneShot(this.jump);
			break;
		case PlayerState.Sliding:
			// Sliding sets the source's clip and uses Play so Stop can end it later; the other
			// sounds use PlayOneShot.
			this.soundSource.clip = this.slide;
			this.soundSource.Play();
			break;
		case PlayerState.SecondJumping:
			this.soundSource.PlayOneShot(this.jump);
			break;
		default:
			// A state without a case throws.
			throw new ArgumentOutOfRangeException();
		}
	}
}
