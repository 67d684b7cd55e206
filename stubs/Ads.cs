/*
 * Stand-ins for the ad networks' SDKs (GoogleMobileAds.Api, UnityEngine.Advertisements,
 * TapjoyUnity, Vungle, AdColony), with only the members that AdManager calls. No ad network is
 * reached: a request or initialisation always loads (a rewarded video only with an ad unit id),
 * raising the loaded events and never the failure ones, and showing an ad prints one line naming
 * the network and what was shown.
 * Nothing connects Tapjoy, so it stays unconnected.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show() => Console.WriteLine("[ad] AdMob interstitial");
        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = !string.IsNullOrEmpty(adUnitId);
        public bool IsLoaded() => loaded;
        public void Show() => Console.WriteLine("[ad] AdMob rewarded video");
    }

    public class BannerView
    {
        readonly AdPosition position;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ad] AdMob banner " + position);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Hide() => Console.WriteLine("[ad] AdMob banner hidden");
        public void Show() => Console.WriteLine("[ad] AdMob banner shown");
        public void Destroy() => Console.WriteLine("[ad] AdMob banner destroyed");
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;
        public static bool IsReady() => isInitialized;
        public static void Show() => Console.WriteLine("[ad] Unity Ads video");
    }
}

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static bool IsConnected => false;
    }

    /// <summary>
    /// A content request makes the content ready without raising OnRequestSuccess, whose handler
    /// in AdManager requests content again.
    /// </summary>
    public class TJPlacement
    {
        string placementName;
        bool ready;
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement { placementName = placementName };
        public void RequestContent() => ready = true;
        public bool IsContentReady() => ready;
        public void ShowContent() => Console.WriteLine("[ad] Tapjoy " + placementName);
    }
}

public static class Vungle
{
    static bool available;
    public static event Action<bool> adPlayableEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        available = true;
        adPlayableEvent?.Invoke(true);
    }

    public static bool isAdvertAvailable() => available;
    public static void playAdWithOptions(Dictionary<string, object> options) => Console.WriteLine("[ad] Vungle video");
    public static void onPause() => Console.WriteLine("[ad] Vungle paused");
    public static void onResume() => Console.WriteLine("[ad] Vungle resumed");
}

public static class AdColony
{
    static HashSet<string> zones = new HashSet<string>();
    public static Action<bool> OnVideoFinished;

    public static void Configure(string appVersion, string appId, params string[] zoneIds) => zones = new HashSet<string>(zoneIds);
    public static bool IsVideoAvailable(string zoneId) => zoneId != null && zones.Contains(zoneId);

    public static void ShowVideoAd(string zoneId)
    {
        Console.WriteLine("[ad] AdColony video " + zoneId);
        OnVideoFinished?.Invoke(true);
    }
}
