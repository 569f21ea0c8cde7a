// Stand-ins for the ad networks (Unity Ads, AdColony, Chartboost), which can't be reached here.
// There is no network: an ad that is shown prints one line naming the network and the kind of ad.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static bool ready;

        /// <summary>Ready once initialized with a game id.</summary>
        public static void Initialize(string gameId, bool testMode) { ready = !string.IsNullOrEmpty(gameId); }
        public static bool IsReady() { return ready; }
        public static void Show() { Engine.Print("ad: Unity Ads video"); }
    }
}

public enum ADCVideoZoneType { Interstitial, Rewarded }

public static class AdColony
{
    internal static string[] zones = new string[0];

    /// <summary>Has a video for each zone it is configured with.</summary>
    public static void Configure(string version, string appId, params string[] zoneIds) { zones = zoneIds; }
    public static bool IsVideoAvailable(string zoneId) { return Array.IndexOf(zones, zoneId) >= 0; }
    public static void ShowVideoAd(string zoneId) { Engine.Print("ad: AdColony video " + zoneId); }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    /// <summary>The component of the prefab that AdsManager spawns.</summary>
    public class Chartboost : MonoBehaviour
    {
        public static void showInterstitial(CBLocation location) { Engine.Print("ad: Chartboost interstitial"); }
        public static void showMoreApps(CBLocation location) { Engine.Print("ad: Chartboost more apps"); }
    }
}
