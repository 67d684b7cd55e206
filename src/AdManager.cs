using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TapjoyUnity;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using LitJson;

public class AdManager : MonoBehaviour {

    private WebDBHelper webDBHelper;
    
    private InternetChecker internetChecker;

    private TJPlacement videoPlacement;

    private bool startTapJoy = false;

    private bool isVungleAvailable = false;

    private int ad;

    private string iosGameIdUnity; 
    [SerializeField]
    private string androidGameIdUnity;

    [SerializeField]
    private string androidIdVungle;
    private string iosIdVungle;
    private string windowsIdVungle;

    private bool enableTestMode = false;

    //Set Ids
    [SerializeField]
    private string androidZoneIdAdcolony;
    private string iosZoneIdAdcolony;
    [SerializeField]
    private string androidAppIdAdcolony;
    private string iosAppIdAdcolony;

    [SerializeField]
    private string androidInterstitialId;
    [SerializeField]
    private string iOSInterstitialId;
    [SerializeField]
    private string androidBannerId;
    [SerializeField]
    private string iOSBannerId;
    [SerializeField]
    private string androidAdmobRewardedVideoId;
    private string iOSAdmobRewardedVideoId;

    private RewardBasedVideoAd rewardBasedVideo;
    private InterstitialAd interstitial;
    private BannerView bannerView;
    private bool isBannerTop;

    private int showAdPerKill = 10;

    private Main main;

    private GameManager gameManager;

    [SerializeField]
    private bool isMain;

    private bool rewardBasedEventHandlersSet = false;
    private bool doubleCheck = false;
    private bool bgBtnsSet = false;

    private bool downloadEnd = false;
    private bool readyToSetAds = false;

    private WWW www;
    private List<string> adSequence = new List<string>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        internetChecker = new InternetChecker();
        main = GameObject.Find("Canvas").GetComponent<Main>();
        RequestInterstitial();
        webDBHelper = GameObject.Find("Canvas").transform.Find("MoreGames").GetComponent<WebDBHelper>();
        if(Application.platform == RuntimePlatform.Android)
        {
            setUnity();
            setVungle();
            setAdColony();
        } else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            getDataFromUrl();
        } else
        {
            getDataFromUrl();
        }
    }

    void Update()
    {
        if(readyToSetAds)
        {
            RequestRewardBasedVideo();
            setUnity();
            setVungle();
            setAdColony();
            readyToSetAds = false;
        }

        if(webDBHelper.isSequenceDownloaded())
        {
            if(!downloadEnd)
            {
                if (www.error == null)
                {
                    JsonData rootNode = JsonMapper.ToObject(www.text);

                    for (int i = 0; i < rootNode["list"].Count; i++)
                    {
                        iosGameIdUnity = rootNode["list"][i]["unityId"].ToString();
                        iosIdVungle = rootNode["list"][i]["vungleId"].ToString();
                        iOSAdmobRewardedVideoId = rootNode["list"][i]["admobId"].ToString();
                        iosAppIdAdcolony = rootNode["list"][i]["adcolonyGameId"].ToString();
                        iosZoneIdAdcolony = rootNode["list"][i]["adcolonyZoneId"].ToString();
                        showAdPerKill = int.Parse(rootNode["list"][i]["killCnt"].ToString());

                        adSequence.Add(rootNode["list"][i]["ad1"].ToString());
                        adSequence.Add(rootNode["list"][i]["ad2"].ToString());
                        adSequence.Add(rootNode["list"][i]["ad3"].ToString());
                        adSequence.Add(rootNode["list"][i]["ad4"].ToString());
                    }
                }
                readyToSetAds = true;
                downloadEnd = true;
            }
        }
    }

    public void setGameManager(GameManager gameManager)
    {
        this.gameManager = gameManager;
    }

    public int getAdPerKill()
    {
        return showAdPerKill;
    }

    public void showAds()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            if (isUnityEnabled())
            {
                showUnity();
            }
            else if (isVungleReady())
            {
                showVungle();
            }
            else if (isAdColonyReady())
            {
                showAdColony();
            }
        } else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (isAdReady(0))
            {
                showAdSequence(0);
            }
            else if (isAdReady(1))
            {
                showAdSequence(1);
            }
            else if (isAdReady(2))
            {
                showAdSequence(2);
            }
            else if (isAdReady(3))
            {
                showAdSequence(3);
            }
        }
    }

    private void showAdSequence(int id)
    {
        if (adSequence[id] == "unity")
            showUnity();
        else if (adSequence[id] == "vungle")
            showVungle();
        else if (adSequence[id] == "adcolony")
            showAdColony();
        else if(adSequence[id] == "admob")
            showRewardedVideo();
    }

    private bool isAdReady(int id)
    {
        if (id < 0 || id >= adSequence.Count)
            return false;
        if (adSequence[id] == "unity")
            return isUnityEnabled();
        else if (adSequence[id] == "vungle")
            return isVungleReady();
        else if (adSequence[id] == "adcolony")
            return isAdColonyReady();
        else if (adSequence[id] == "admob")
            return isRewardedVideoReady();
        return false;
    }

    public void setVungle()
    {
        Vungle.init(androidIdVungle, iosIdVungle, windowsIdVungle);

        Vungle.adPlayableEvent += (bool isAdAvailable) =>
        {
            if (isAdAvailable)
            {
                isVungleAvailable = true;
            }
            else
            {
                isVungleAvailable = false;
            }
        };
    }

    public bool isVungleReady()
    {
        return Vungle.isAdvertAvailable();
    }

    public void showVungle()
    {
        var options = new Dictionary<string, object>();
        options["incentivized"] = false;
        Vungle.playAdWithOptions(options);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {   
            Vungle.onResume();
        }
    }

    public void setTapJoy()
    {
        videoPlacement = TJPlacement.CreatePlacement("play_video");
        TJPlacement.OnRequestSuccess += PlacementRequestSuccess;
        TJPlacement.OnRequestFailure += PlacementRequestFailure;
        TJPlacement.OnContentShow += PlacementContentShow;
        TJPlacement.OnContentDismiss += PlacementContentDismiss;
        startTapJoy = true;
    }

    public void OnConnectSuccessHandler()
    {
    }

    public void setUnity()
    {
        string gameId = null;
#if UNITY_ANDROID
        gameId = androidGameIdUnity;
#elif UNITY_IOS
        gameId = iosGameIdUnity;
#endif

        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
            return;
        }
        if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
            return;
        }
        if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
            return;
        }

        Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
            gameId, enableTestMode ? "enabled" : "disabled"));
        Advertisement.Initialize(gameId, false);
    }

    public void showUnity()
    {
        Advertisement.Show();
    }

    public bool isUnityEnabled()
    {
        if (Advertisement.IsReady())
        {
            return true;
        }
        else
        {
            return false;
        }  
    }

    public bool isTapJoyStarted()
    {
        return startTapJoy;
    }

    public bool isTapJoyConnected()
    {
        if (Tapjoy.IsConnected)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool isTapJoyContentsReady()
    {
        if (videoPlacement.IsContentReady())
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void showTapJoy()
    {
        videoPlacement.ShowContent();
    }

    public void PlacementRequestSuccess(TJPlacement placement)
    {
        videoPlacement.RequestContent();
    }

    public void PlacementRequestFailure(TJPlacement placement, string error)
    {
        videoPlacement = TJPlacement.CreatePlacement("play_video");
    }

    public void PlacementContentShow(TJPlacement placement)
    {
    }

    public void PlacementContentDismiss(TJPlacement placement)
    {
        videoPlacement.RequestContent();
    }

    public void setAdColony()
    {
        AdColony.OnVideoFinished = OnVideoFinished;

        string appID = null;
        string gameVersion = null;
        string zoneID = null;

#if UNITY_ANDROID
        appID = androidAppIdAdcolony;
        gameVersion = "version:1.0.1,store:google";
        zoneID = androidZoneIdAdcolony;
#elif UNITY_IOS
        appID = iosAppIdAdcolony;
        gameVersion = "version:1.0.1,store:apple";
        zoneID = iosZoneIdAdcolony;
#endif
        AdColony.Configure(
          gameVersion,
          appID,
          new string[] { zoneID, zoneID, "ADCOLONY_ZONE_ID" } );
    }

    public void showAdColony()
    {
        string zoneID = null;

#if UNITY_ANDROID
        zoneID = androidZoneIdAdcolony;
#elif UNITY_IOS
        zoneID = iosZoneIdAdcolony;
#endif
        if (AdColony.IsVideoAvailable(zoneID))
        {
            Debug.Log("Play AdColony Video");
            AdColony.ShowVideoAd(zoneID);
        }
        else
        {
            Debug.Log("Video Not Available");
        }
    }

    public bool isAdColonyReady()
    {
        string zoneID = null;

#if UNITY_ANDROID
        zoneID = androidZoneIdAdcolony;
#elif UNITY_IOS
        zoneID = iosZoneIdAdcolony;
#endif
        if (AdColony.IsVideoAvailable(zoneID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // Handler for the V4VC ad finishing
    void OnVideoFinished(bool ad_was_shown)
    {
        Debug.Log("On Video Finished");
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = null;
#if UNITY_ANDROID
        adUnitId = androidAdmobRewardedVideoId;
#elif UNITY_IOS
        adUnitId = iOSAdmobRewardedVideoId;
#endif
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Add event handlers for the events.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        // Create empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        AdRequest request = new AdRequest.Builder().Build();
        string adUnitId = androidAdmobRewardedVideoId;
#if UNITY_IOS
        adUnitId = iOSAdmobRewardedVideoId;
#endif
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AdRequest request = new AdRequest.Builder().Build();
        string adUnitId = androidAdmobRewardedVideoId;
#if UNITY_IOS
        adUnitId = iOSAdmobRewardedVideoId;
#endif
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public bool isRewardedVideoReady()
    {
        return rewardBasedVideo.IsLoaded();
    }

    public void showRewardedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }

    public void RequestBanner(bool isTop)
    {
        string adUnitId = null;
#if UNITY_ANDROID
        adUnitId = androidBannerId;
#elif UNITY_IOS
        adUnitId = iOSBannerId;
#endif
        isBannerTop = isTop;

        // Create a smart banner at the top or the bottom right of the screen.
        if (isTop)
        {
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        }
        else
        {
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.BottomRight);
        }
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Register for ad events.
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoadBanner;
        bannerView.OnAdLoaded += HandleOnAdLoaded;

        // Load a banner ad.
        bannerView.LoadAd(request);
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
    }

    public void HandleOnAdFailedToLoadBanner(object sender, AdFailedToLoadEventArgs args)
    {
        bannerView.Destroy();
        RequestBanner(isBannerTop);
    }

    public void setBannerViewInvisible(bool val)
    {
        if (val)
        {
            bannerView.Hide();
        }
        else
        {
            bannerView.Show();
        }
    }

    public void destroyBanner()
    {
        bannerView.Destroy();
    }

    public void RequestInterstitial()
    {
        string adUnitId = androidInterstitialId;
#if UNITY_IOS
        adUnitId = iOSInterstitialId;
#endif
        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.LoadAd(request);
    }

    public bool isInterstitialLoaded()
    {
        return interstitial.IsLoaded();
    }

    public void showInterstitial()
    {
        if (isInterstitialLoaded())
        {
            interstitial.Show();
        }
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("Interstitial Failed to load: " + args.Message);
        interstitial.Destroy();
        RequestInterstitial();
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("OnAdLoaded event received.");
    }

    public void destroyInterstitial()
    {
        interstitial.Destroy();
    }

    private void getDataFromUrl()
    {
        www = webDBHelper.getAdSequenceUrl();
    }
}
