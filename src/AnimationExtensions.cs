/*
 * Plays an animation clip, either with Animation.Play as normal or, when useTimeScale is false, by
 * stepping it by hand with Time.realtimeSinceStartup so that it ignores Time.timeScale. In the
 * manual case the coroutine ends once a non-looping clip passes its length, then calls onComplete.
 */
using UnityEngine;
using System.Collections;

public static class AnimationExtensions
{
	public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete = null)
	{
		if (!useTimeScale)
		{
			AnimationState _currState = animation[clipName];
			bool isPlaying = true;
			float _progressTime = 0f;
			float _timeAtLastFrame = 0f;
			float _timeAtCurrentFrame = 0f;
			float deltaTime = 0f;

			animation.Play(clipName);
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while (isPlaying)
			{
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;

				_progressTime += deltaTime;
				// Elapsed real time is mapped to normalizedTime and sampled manually, e.g. 0.5 s
				// into a 2 s clip gives 0.25.
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();

				if (_progressTime >= _currState.length)
				{
					if (_currState.wrapMode != WrapMode.Loop)
					{
						isPlaying = false;
					}
					else
					{
						_progressTime = 0.0f;
					}
				}

				yield return new WaitForEndOfFrame();
			}

			yield return null;
			if (onComplete != null)
				onComplete();
		}
		else
		{
			// This branch never yields, so the coroutine ends at once and onComplete is not
			// called.
			animation.Play(clipName);
		}
	}
}
