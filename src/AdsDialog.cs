/*
 * Rewarded-video dialog: the coin reward shown on its label comes from remote settings, and a
 * finished ad adds that many coins, saves, and broadcasts UI events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AdsDialog : Dialog
{
	[SerializeField]
	private Text videoPriceText;

	[SerializeField]
	private string placementId = "rewardedVideo";

	private int videoPrice = 100;

	private void Awake()
	{
		RemoteSettings.Updated += this.HandleRemoteUpdate;
		// Run once directly so the label shows a price before any remote update arrives.
		this.HandleRemoteUpdate();
	}

	private void HandleRemoteUpdate()
	{
		// GetInt falls back to the current value, so a missing key keeps 100 or the last fetched
		// price.
		this.videoPrice = RemoteSettings.GetInt("RewardedVideoPrice", this.videoPrice);
		this.videoPriceText.text = string.Empty + this.videoPrice;
	}

	public void ShowAdsClicked()
	{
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
		// Only a finished view pays out; failed and skipped results do nothing.
		case MyAds.Result.Finished:
			GameManager.Data.AddCoins(this.videoPrice);
			ISSingleton<GameManager>.Instance.Save();
			Messenger.Invoke(Events.OnAdsShowed);
			Messenger.Invoke(Events.OnUIUpdated);
			break;
		}
	}

	public bool IsAdsReady()
	{
		return MyAds.IsReady(this.placementId);
	}

	public void HideClicked()
	{
		this.Hide();
	}
}
