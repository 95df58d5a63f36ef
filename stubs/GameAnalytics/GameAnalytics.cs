// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics and its GA_Progression / GA_Resource enums):
// every event call does nothing.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>
        /// No argument is checked here, whereas the SDK checks each event before queuing it and
        /// drops an invalid one, such as a currency not in its expected format, with a logged
        /// warning.
        /// </summary>
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
        }

        public static void NewDesignEvent(string eventName)
        {
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus progressionStatus, string progression01)
        {
        }

        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
        }
    }

    public static class GA_Progression
    {
        public enum GAProgressionStatus
        {
            GAProgressionStatusComplete
        }
    }

    public static class GA_Resource
    {
        public enum GAResourceFlowType
        {
            GAResourceFlowTypeSource,
            GAResourceFlowTypeSink
        }
    }
}
