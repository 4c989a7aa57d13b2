// Stand-in for Unity Analytics: every event is written to the log instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AcquisitionType { Soft, Premium }

    public static class AnalyticsEvent
    {
        public static bool debugMode;

        public static void GameStart() => Send("GameStart");
        public static void LevelUp(string levelName) => Send("LevelUp " + levelName);
        public static void LevelFail(string levelName) => Send("LevelFail " + levelName);
        public static void AdStart(bool rewarded) => Send("AdStart " + rewarded);
        public static void AdComplete(bool rewarded) => Send("AdComplete " + rewarded);

        /// <summary>
        /// Only itemId reaches the log in this stub, while Unity's ItemAcquired also sends the
        /// other arguments.
        /// </summary>
        public static void ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType = null,
            string level = null, string transactionId = null, IDictionary<string, object> eventData = null) => Send("ItemAcquired " + itemId);

        static void Send(string analyticsEvent) => Debug.Log("Analytics: " + analyticsEvent);
    }
}
