/*
 * Wraps Google Play Games saved games; InitServices must run before sign-in or any save call, and
 * authenticated reflects the signed-in local user. Save and Load open a named slot with automatic
 * conflict resolution. Save then commits the bytes with a cover image, description and playtime,
 * while Load reads the stored bytes. Every outcome reaches the callback as a success flag.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class MyCloud
{
	public const string saveName = "deadroom_rebirth_";

	public static bool isProcessing { get; private set; }

	public static bool authenticated
	{
		get { return Social.localUser.authenticated; }
	}

	public static void InitServices()
	{
		var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}

	public static void SignIn(Action<bool> callback)
	{
		Social.localUser.Authenticate(callback);
	}

	public static void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	public static void Save(string filename, byte[] data, byte[] pngData, string description, TimeSpan totalPlaytime, Action<bool> callback)
	{
		var gpg = PlayGamesPlatform.Instance.SavedGame;
		// Conflicting versions are resolved by keeping the one with the longest playtime, which is
		// why Save passes totalPlaytime as metadata.
		gpg.OpenWithAutomaticConflictResolution(
			filename,
			DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime,
			(open, game) =>
			{
				if (open == SavedGameRequestStatus.Success)
				{
					var builder = new SavedGameMetadataUpdate.Builder();
					builder = builder
						.WithUpdatedPngCoverImage(pngData)
						.WithUpdatedDescription(description)
						.WithUpdatedPlayedTime(totalPlaytime);

					var update = builder.Build();
					gpg.CommitUpdate(game, update, data, (status, savedGame) =>
					{
						callback(status == SavedGameRequestStatus.Success);
					}); 
				}
				else
				{
					callback(false);
				}
			});
	}

	public static void Load(string filename, Action<bool, byte[]> callback)
	{
		var gpg = PlayGamesPlatform.Instance.SavedGame;
		gpg.OpenWithAutomaticConflictResolution(
			filename,
			DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (open, game) =>
			{
				if (open == SavedGameRequestStatus.Success)
				{
					gpg.ReadBinaryData(game, (status, data) =>
					{
						// An empty payload is reported as failure, so callers never receive zero
						// bytes as a valid save.
						if (status == SavedGameRequestStatus.Success && data.Length > 0)
						{
							callback(true, data);
						}
						else
						{
							callback(false, null);
						}
					});
				}
				else
				{
					callback(false, null);
				}
			});
	}

	public static void ShowSelectUI(bool allowCreateNew, bool allowDelete, Action<bool, string> callback)
	{
		// Caps how many existing saves the selection dialog lists.
		uint maxDisplayedSavedGames = 4;

		var gpg = PlayGamesPlatform.Instance.SavedGame;
		gpg.ShowSelectSavedGameUI("Select saved game",
			maxDisplayedSavedGames,
			allowCreateNew,
			allowDelete,
			(status, game) =>
			{
				if (status == SelectUIStatus.SavedGameSelected)
				{
					// A selected slot without a filename stands for a new save, so a name is built
					// from saveName plus the current time in DateTime binary form.
					if (game.Filename == null 
					    || game.Filename.Length == 0
					    || game.Filename == string.Empty)
					{
						callback(true, saveName + DateTime.Now.ToBinary());
					}
					else
						callback(true, game.Filename);
				}
				else
				{
					callback(false, null);
				}
			});
	}
}
