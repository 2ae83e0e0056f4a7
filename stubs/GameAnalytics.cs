// Stand-in for the GameAnalytics analytics service (GameAnalyticsSDK): each event is printed.
using System;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) =>
            Console.WriteLine("analytics: progression " + status + " " + progression01 + " " + progression02);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) =>
            Console.WriteLine("analytics: progression " + status + " " + progression01 + " " + progression02 + " score " + score);

        public static void NewDesignEvent(string eventName, float value) =>
            Console.WriteLine("analytics: design " + eventName + " " + value);

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Console.WriteLine("analytics: resource " + flowType + " " + amount + " " + currency + " " + itemType + " " + itemId);

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType) =>
            Console.WriteLine("analytics: business " + amount + " " + currency + " " + itemType + " " + itemId + " " + cartType);
    }
}
