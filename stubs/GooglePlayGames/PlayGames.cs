// Plain stand-in for Google Play Games sign-in and saved games: sign-in succeeds, saved games live in memory for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using Status = GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        /// <summary>Makes Play Games the Social platform, so Social.localUser signs in through it.</summary>
        public static PlayGamesPlatform Activate() { UnityEngine.Social.Active = Instance; return Instance; }

        /// <summary>Test hook: saved games of the run by filename.</summary>
        public static readonly Dictionary<string, MemorySavedGame> savedGames = new Dictionary<string, MemorySavedGame>();

        /// <summary>Test hook: no saved games, signed out, not the Social platform.</summary>
        public static void Reset()
        {
            savedGames.Clear();
            UnityEngine.Social.Active = null;
            instance = null;
        }

        readonly User user = new User();
        public ILocalUser localUser => user;
        public ISavedGameClient SavedGame { get; } = new MemorySavedGameClient();
        public bool IsAuthenticated() => user.authenticated;
        public void SignOut() => user.authenticated = false;

        class User : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, AuthenticationError }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
    }

    /// <summary>A saved game held in memory: its metadata, data and PNG cover.</summary>
    public class MemorySavedGame : ISavedGameMetadata
    {
        public bool IsOpen { get; internal set; }
        public string Filename { get; internal set; }
        public byte[] Data { get; internal set; }
        public byte[] PngCoverImage { get; internal set; }
        internal long commit;
    }

    public struct SavedGameMetadataUpdate
    {
        public byte[] UpdatedPngCoverImage { get; private set; }

        public class Builder
        {
            SavedGameMetadataUpdate u;
            public Builder WithUpdatedDescription(string description) => this;
            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { u.UpdatedPngCoverImage = newPngCoverImage; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) => this;
            public SavedGameMetadataUpdate Build() => u;
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<Status, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<Status, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<Status, byte[]> callback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    /// <summary>Answers at once; every call needs a signed-in user (else AuthenticationError).</summary>
    class MemorySavedGameClient : ISavedGameClient
    {
        static long commits;
        static Dictionary<string, MemorySavedGame> Games => GooglePlayGames.PlayGamesPlatform.savedGames;
        static Status Check(bool ok) => !GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() ? Status.AuthenticationError : ok ? Status.Success : Status.BadInputError;

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy strategy, Action<Status, ISavedGameMetadata> callback)
        {
            var s = Check(!string.IsNullOrEmpty(filename));
            if (s != Status.Success) { callback(s, null); return; }
            if (!Games.TryGetValue(filename, out var game)) game = new MemorySavedGame { Filename = filename };
            game.IsOpen = true;
            callback(s, game);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data, Action<Status, ISavedGameMetadata> callback)
        {
            var game = metadata as MemorySavedGame;
            var s = Check(game != null && game.IsOpen && data != null);
            if (s != Status.Success) { callback(s, null); return; }
            game.IsOpen = false;
            game.Data = (byte[])data.Clone();
            game.PngCoverImage = update.UpdatedPngCoverImage ?? game.PngCoverImage;
            game.commit = ++commits;
            Games[game.Filename] = game;
            callback(s, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<Status, byte[]> callback)
        {
            var s = Check(metadata != null && metadata.IsOpen);
            callback(s, s != Status.Success ? null : Games.TryGetValue(metadata.Filename, out var g) ? (byte[])g.Data.Clone() : new byte[0]);
        }

        /// <summary>Picks a new slot (empty Filename) when one may be created, else the latest saved game; closed when there is none.</summary>
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (Check(true) != Status.Success) callback(SelectUIStatus.AuthenticationError, null);
            else if (showCreateSaveUI) callback(SelectUIStatus.SavedGameSelected, new MemorySavedGame { Filename = "" });
            else
            {
                var latest = Games.Values.OrderByDescending(g => g.commit).FirstOrDefault();
                callback(latest == null ? SelectUIStatus.UserClosedUI : SelectUIStatus.SavedGameSelected, latest);
            }
        }
    }
}
