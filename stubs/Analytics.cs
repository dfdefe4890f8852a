// Stand-in for the engine's analytics (not Unity Analytics): events are recorded in memory and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        internal static readonly List<string> sent = new List<string>();
        public static IReadOnlyList<string> Sent => sent;

        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            sent.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
