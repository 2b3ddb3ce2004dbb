/*
 * Wraps Umeng analytics. Start initializes it with an app key and channel and turns its logging
 * off. Level start, fail and finish are reported as "Level_" plus the number, along with the
 * player's maximum level and ad events.
 */
using UnityEngine;
using brivario.sdk.struc;
using Messenger = ixvenia.messengers.Messenger;

public class UmengSDKController : DLSingleton<UmengSDKController>
{
    const string TAG = "UmengSDKController";
    public static readonly string ADS_CLICK = "ads_click";
    public static readonly string ADS_FINISHED = "ads_finished";

    [SerializeField]
    private string appKey = "test";
    [SerializeField]
    private string channel = "App Store";

    void Start()
    {
        ///start init Umeng
        Debug.Log("Start umeng sdk ...");

        // Both serialized fields are overwritten here before use, so values set in the inspector
        // never reach the SDK.
        appKey = "YOUR_UMENG_APP_KEY"; // <-- enter your appKey 
        channel = "google"; //<-- enter your channelId 

        Umeng.Analytics.StartWithAppKeyAndChannelId(appKey, channel);
        Umeng.Analytics.SetLogEnabled(false);
    }

    public void StartLevel(int missionLevel)
    {
        Umeng.GA.StartLevel("Level_" + missionLevel.ToString());
    }

    public void FailLevel(int missionLevel)
    {
        Umeng.GA.FailLevel("Level_" + missionLevel.ToString());
    }

    public void FinishLevel(int missionLevel)
    {
        Umeng.GA.FinishLevel("Level_" + missionLevel.ToString());
    }

    public void SetUserMaxLevel(int maxLevel)
    {
        Debug.Log("DLAC +++++ SetUserMaxLevel: " + maxLevel);
        Umeng.GA.SetUserLevel(maxLevel);
    }

    /// <summary>
    /// Static, so callers can report ad events without the singleton instance.
    /// </summary>
    public static void AdsEvent(string eventID, string adsType)
    {
        Umeng.Analytics.Event(eventID, adsType);
    }


}
