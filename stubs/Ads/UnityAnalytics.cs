// Stand-in for Unity Analytics (UnityEngine.Analytics): events are written to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Only prints and always returns Ok; Unity sends the event to Analytics.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ",
                eventData.Select(kv => kv.Key + ": " + (kv.Value == null ? "null" : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
            Console.WriteLine("[analytics] " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }
    }
}
