// Stand-in for the Firebase SDK's analytics (Firebase.Analytics): events and screens go to the log.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static string EventEarnVirtualCurrency { get { return "earn_virtual_currency"; } }
        public static string EventLevelUp { get { return "level_up"; } }
        public static string EventSpendVirtualCurrency { get { return "spend_virtual_currency"; } }
        public static string EventTutorialBegin { get { return "tutorial_begin"; } }
        public static string EventTutorialComplete { get { return "tutorial_complete"; } }
        public static string EventUnlockAchievement { get { return "unlock_achievement"; } }
        public static string EventViewItemList { get { return "view_item_list"; } }
        public static string ParameterAchievementId { get { return "achievement_id"; } }
        public static string ParameterItemCategory { get { return "item_category"; } }
        public static string ParameterItemName { get { return "item_name"; } }
        public static string ParameterLevel { get { return "level"; } }
        public static string ParameterQuantity { get { return "quantity"; } }
        public static string ParameterValue { get { return "value"; } }
        public static string ParameterVirtualCurrencyName { get { return "virtual_currency_name"; } }

        public static void LogEvent(string name) { LogEvent(name, new Parameter[0]); }

        /// <summary>
        /// Only writes the event name and each parameter as name=value to the Unity log, while the
        /// Firebase SDK sends the event to Analytics.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("Analytics event: " + name + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value)));
        }

        /// <summary>
        /// screenClass is ignored and only the name is logged; the SDK records both as the current
        /// screen.
        /// </summary>
        public static void SetCurrentScreen(string screenName, string screenClass) { Debug.Log("Analytics screen: " + screenName); }
    }
}
