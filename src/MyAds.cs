/*
 * Wraps Unity Ads so callers can check whether a placement is ready and show it with a callback
 * that receives this class's own result enum.
 */
using System;
using UnityEngine.Advertisements;

public static class MyAds
{
	public enum Result
	{
		Failed,
		Skipped ,
		Finished
	}

	public static bool IsReady(string placementId)
	{
		return Advertisement.IsReady(placementId);
	}

	public static void Show(string placementId, Action<Result> resultCallback)
	{
		var options = new ShowOptions
		{
			resultCallback = result => { resultCallback(ToResult(result)); }
		};
		Advertisement.Show(placementId, options);
	}

	public static Result ToResult(ShowResult value)
	{
		// Finished and Skipped map directly; Failed and any other value become Failed.
		switch (value)
		{
			case ShowResult.Finished:
				return Result.Finished;
			case ShowResult.Skipped:
				return Result.Skipped;
			default:
				return Result.Failed;
		}
	}
}
