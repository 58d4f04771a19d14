// Plain stand-in for Unity Ads: ads are always ready and a shown ad finishes, unless a test says otherwise.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Test hook: false makes every placement not ready (and Show fail).</summary>
        public static bool ready = true;
        /// <summary>Test hook: the result of the next ad shown; back to Finished after use.</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool IsReady(string placementId) => ready;

        /// <summary>Completes at once: the callback gets nextResult (Failed when not ready).</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            var result = ready ? nextResult : ShowResult.Failed;
            nextResult = ShowResult.Finished;
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>Test hook: ready again, the next ad finishes.</summary>
        public static void Reset() { ready = true; nextResult = ShowResult.Finished; }
    }
}
