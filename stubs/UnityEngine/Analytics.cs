// Plain stand-in for Unity Analytics: custom events are recorded in memory for tests to read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        /// <summary>Test hook: every event sent, in order, with a copy of its parameters (empty if none).</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> events = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            events.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
