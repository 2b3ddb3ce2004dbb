// Stand-ins for the analytics services (Umeng, brivario.sdk): each call is a log line with its
// arguments.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Debug.Log($"Umeng.Analytics.StartWithAppKeyAndChannelId {appKey} {channelId}");
        public static void SetLogEnabled(bool value) => Debug.Log($"Umeng.Analytics.SetLogEnabled {value}");
        public static void Event(string eventId, string label) => Debug.Log($"Umeng.Analytics.Event {eventId} {label}");
    }

    public static class GA
    {
        public static void StartLevel(string level) => Debug.Log("Umeng.GA.StartLevel " + level);
        public static void FailLevel(string level) => Debug.Log("Umeng.GA.FailLevel " + level);
        public static void FinishLevel(string level) => Debug.Log("Umeng.GA.FinishLevel " + level);
        public static void SetUserLevel(int level) => Debug.Log("Umeng.GA.SetUserLevel " + level);
    }
}

namespace brivario.sdk
{
    public static class AnalyticsHelper
    {
        public static void TrackAddCoin(string currency, string source, int amount, long balance) => Debug.Log($"AnalyticsHelper.TrackAddCoin {currency} {source} {amount} {balance}");
    }
}

namespace brivario.sdk.struc
{
}
