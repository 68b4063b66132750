// Stand-in for UnityEngine.Analytics: events are accepted and recorded nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Every call returns Ok and sends nothing, unlike Unity Analytics, which can return other
        /// results such as NotInitialized or TooManyItems.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.Ok; }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelComplete(string levelName) { return AnalyticsResult.Ok; }
        public static AnalyticsResult LevelUp(int newLevelIndex) { return AnalyticsResult.Ok; }
        public static AnalyticsResult FirstInteraction(string actionId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialStart(string tutorialId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialComplete(string tutorialId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialSkip(string tutorialId) { return AnalyticsResult.Ok; }
    }
}
