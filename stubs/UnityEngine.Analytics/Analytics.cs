// Stand-in for Unity Analytics (UnityEngine.Analytics), a service that cannot be had here: events are
// recorded and printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>Every event sent, as printed.</summary>
        public static readonly List<string> Events = new List<string>();

        static AnalyticsResult Record(string line) { Events.Add(line); Debug.Log("Analytics " + line); return AnalyticsResult.Ok; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return Record(customEventName + " " + string.Join(",", (eventData ?? new Dictionary<string, object>()).Select(kv => kv.Key + "=" + kv.Value)));
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return Record("Transaction " + productId + " " + amount + " " + currency);
        }
    }
}
