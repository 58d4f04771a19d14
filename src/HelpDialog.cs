/*
 * Help offer dialog that pauses time and sounds while enabled; either button restores both, and
 * accepting plays a rewarded ad whose finished result broadcasts OnHelpActivated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HelpDialog : Dialog
{
	[SerializeField]
	private string placementId = "rewardedVideo";

	private void OnEnable()
	{
		// OnEnable runs each time Show reactivates the object, so every showing pauses the game.
		Time.timeScale = 0f;
		Singleton<SoundManager>.Instance.PauseAll(AudioType.Sound);
	}

	public void OnNegativeClicked()
	{
		Time.timeScale = 1f;
		base.Hide();
		Singleton<SoundManager>.Instance.ResumeAll(AudioType.Sound);
	}

	public void OnPositiveClicked()
	{
		Time.timeScale = 1f;
		base.Hide();
		Singleton<SoundManager>.Instance.ResumeAll(AudioType.Sound);
		// If no ad is ready, the dialog still closes and nothing is granted.
		if (MyAds.IsReady(this.placementId))
		{
			MyAds.Show(this.placementId, this.ResultCallback);
		}
	}

	private void ResultCallback(MyAds.Result result)
	{
		switch (result)
		{
		case MyAds.Result.Failed:
			break;
		case MyAds.Result.Skipped:
			break;
		case MyAds.Result.Finished:
			Messenger.Invoke(Events.OnHelpActivated);
			break;
		}
	}

	public bool IsHelpReady()
	{
		return MyAds.IsReady(this.placementId);
	}
}
