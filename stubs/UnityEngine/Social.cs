// Plain stand-in for Unity's Social API and RemoteSettings: the active platform signs in (Play Games once activated); remote values are the defaults unless a test sets them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly ISocialPlatform none = new NoPlatform();
        static ISocialPlatform active;
        /// <summary>Before a platform is activated there is none: sign-in fails.</summary>
        public static ISocialPlatform Active { get => active ?? none; set => active = value; }
        public static ILocalUser localUser => Active.localUser;

        class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        /// <summary>Test hook: the value the remote service sends for key (raise Updated with ForceUpdate).</summary>
        public static void SetInt(string key, int value) => values[key] = value;

        /// <summary>Fetches at once: raises Updated.</summary>
        public static void ForceUpdate() => Updated?.Invoke();

        /// <summary>Test hook: forget the set values and the Updated handlers.</summary>
        public static void Reset() { values.Clear(); Updated = null; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}
