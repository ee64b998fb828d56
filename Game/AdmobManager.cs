using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
    #region Singleton

    public static AdmobManager instance = null;

    #endregion

    #region const

    public const int BANNER_SIZE_WIDTH = 250;
    public const int BANNER_SIZE_HEIGHT = 50;

    #endregion

    [SerializeField]
    private bool ENABLE_DUMMY_AD = false;
    [SerializeField]
    private bool ENABLE_TEST_AD = true;


    public string android_banner_id;
    public string ios_banner_id;

    public string android_reward_id;
    public string ios_reward_id;

    public string android_interstitial_id;
    public string ios_interstitial_id;


    private BannerView bannerView;
    private RewardBasedVideoAd rewardView;
    private InterstitialAd interstitialAd;


    private event System.EventHandler _CallbackRewardClose;
    private bool requestReward = false;
    private bool requestinterstitial = false;
    #region unity function

    private void Awake()
    {
        if(instance != null)
        {
            // The first instance lives on across scene loads, so the copy a reloaded scene brings
            // destroys itself and the static reference keeps pointing at the first one.
            DestroyImmediate(this.gameObject);

            return;
        }

        instance = this;

        // Kept across scene loads so the banner, reward and interstitial objects and their
        // handlers are created once per run.
        DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// Order matters: the SDK is initialized before the reward singleton is hooked and before the
    /// first banner request.
    /// </summary>
    void Start()
    {
        InitMobile();

        InitReward();

        RequestBannerAd();

    }
    #endregion
    #region Init
    void InitMobile()
    {
        string id = "ca-app-pub-0000000000000000~0000000000";
        MobileAds.Initialize(id);
    }


    void InitReward()
    {
        // The reward view is a shared SDK singleton, so handlers added here stay attached for the
        // life of the app.
        this.rewardView = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardView.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardView.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardView.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardView.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardView.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardView.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardView.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    #endregion
    #region Request

    /// <summary>
    /// Builds a fresh banner of BANNER_SIZE_WIDTH x BANNER_SIZE_HEIGHT and loads it hidden; callers
    /// must call a ShowBanner overload to display it.
    /// </summary>
    public void RequestBannerAd()
    {
        string adUnitId = string.Empty;
        if (ENABLE_DUMMY_AD)
        {
            adUnitId = "ca-app-pub-3940256099942544/6300978111";
        }
        else
        {
            // Only the Android ids are read here; the ios_* fields are not used by any request.
            adUnitId = android_banner_id;
        }



        AdSize adSize = new AdSize(BANNER_SIZE_WIDTH, BANNER_SIZE_HEIGHT);
        bannerView = new BannerView(adUnitId, adSize, AdPosition.BottomRight);


        //Contains all Ads Management Data.
        AdRequest request = null;
      

        // When enabled, the emulator and the current device are registered as test devices for
        // this request.
        if (ENABLE_TEST_AD)
        {

            request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
        }
        else
        {

            request = new AdRequest.Builder()
            .Build();
        }
        // Load the adrequest into the banner view.
        bannerView.LoadAd(request);
        // Hidden right after loading so no banner appears until a caller asks for one.
        HideBanner();
    }
    void RequestRewardAd()
    {
        string adUnitId = string.Empty;
        if (ENABLE_DUMMY_AD)
        {
            // This is an ad unit ID for a test ad. Replace with your own banner ID.
            adUnitId = "ca-app-pub-3940256099942544/5224354917";
        }
        else
        {
            adUnitId = android_reward_id; //AOS
        }
        AdRequest request = null;

        if (ENABLE_TEST_AD)
        {
            request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
        }
        else
        {
            request = new AdRequest.Builder()
            .Build();
        }
        rewardView.LoadAd(request, adUnitId);

        return;
    }
    void RequestInterstitialAd()
    {
        string adUnitId = string.Empty;
        if (ENABLE_DUMMY_AD)
        {
            // This is an ad unit ID for a test ad. Replace with your own banner ID.
            adUnitId = "ca-app-pub-3940256099942544/1033173712";
        }
        else
        {
            adUnitId = android_interstitial_id; //AOS
        }

        // An interstitial object shows once: a new one with its handlers is made after the last
        // one was closed (HandleInterstitialBasedVideoClosed), so handlers are never attached twice.
        if (this.interstitialAd == null)
        {
            this.interstitialAd = new InterstitialAd(adUnitId);

            // Called when an ad request has successfully loaded.
            this.interstitialAd.OnAdLoaded += this.HandleInterstitialBasedVideoLoaded;
            // Called when an ad request failed to load.
            this.interstitialAd.OnAdFailedToLoad += this.HandleInterstitialBasedVideoFailedToLoad;
            // Called when an ad is shown.
            this.interstitialAd.OnAdOpening += this.HandleInterstitialBasedVideoOpened;
            // Called when the ad is closed.
            this.interstitialAd.OnAdClosed += this.HandleInterstitialBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            this.interstitialAd.OnAdLeavingApplication += this.HandleInterstitialBasedVideoLeftApplication;

        }
        AdRequest request = null;

        if (ENABLE_TEST_AD)
        {
            request = new AdRequest.Builder()
            .AddTestDevice("SIMULATOR")
            .AddTestDevice(SystemInfo.deviceUniqueIdentifier).Build();
        }
        else
        {
            request = new AdRequest.Builder()
            .Build();
        }


        // Load the interstitial with the request.
        this.interstitialAd.LoadAd(request);



        return;
    }
    #endregion

    /// <summary>
    /// Callers pair this with RemoveRewardEvent using the same delegates; otherwise the close
    /// callback keeps firing on later ads.
    /// </summary>
    public void AddRewardEvent(System.EventHandler<Reward> callback, System.EventHandler callbackRewardClose)
    {
        rewardView.OnAdRewarded += callback;
        _CallbackRewardClose += callbackRewardClose;
    }
    public void RemoveRewardEvent(System.EventHandler<Reward> callback, System.EventHandler callbackRewardClose)
    {
        rewardView.OnAdRewarded -= callback;
        _CallbackRewardClose -= callbackRewardClose;

    }
    public void ShowBanner(AdPosition ePos)
    {
        //배너 위치 조정
        bannerView.SetPosition(ePos);

        bannerView.Show();
    }
    /// <summary>
    /// Position is given in the SDK's coordinate units, not in AdPosition presets.
    /// </summary>
    public void ShowBanner(int x, int y)
    {
        //배너 위치 조정
        bannerView.SetPosition(x, y);

        bannerView.Show();

    }

    public void ShowBanner()
    {
        bannerView.Show();

    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    /// <summary>
    /// If nothing is loaded and no request is pending, a load is started and the ad is shown from
    /// HandleInterstitialBasedVideoLoaded instead.
    /// </summary>
    public void ShowInterstitialAd()
    {
        if (!requestinterstitial)
        {
            // While a request is already pending, this check is skipped and Show is called on
            // whatever ad object exists.
            if (interstitialAd == null || !interstitialAd.IsLoaded())
            {
                requestinterstitial = true;
                RequestInterstitialAd();
                return;
            }
        }

        if (interstitialAd != null)
        {
            interstitialAd.Show();
        }

    }
    /// <summary>
    /// An unloaded reward triggers a load and returns; the ad then shows automatically from
    /// HandleRewardBasedVideoLoaded.
    /// </summary>
    public void ShowReward()
    {
        if (!rewardView.IsLoaded())
        {
            requestReward = true;
            RequestRewardAd();
            return; //실패
        }
        rewardView.Show();
    }
    #region Reward event

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        // Only auto-show when the load was started by ShowReward; the flag is cleared afterwards
        // so one request shows at most once.
        if (requestReward)
        {
            if (rewardView != null)
            {
                rewardView.Show();
            }
        }
        requestReward = false;
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        requestReward = false;
        MonoBehaviour.print( "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        // Listeners get the close callback on a failed load too, so the caller can leave its
        // waiting state.
        _CallbackRewardClose.Invoke(this, null);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        _CallbackRewardClose.Invoke(this, null);

    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");

    }

    #endregion
    #region Interstitial event

    public void HandleInterstitialBasedVideoLoaded(object sender, System.EventArgs args)
    {
        // Same one-shot auto-show rule as the reward ad, driven by requestinterstitial.
        if (requestinterstitial)
        {
            if(interstitialAd != null)
            {
                interstitialAd.Show();
            }
        }
        requestinterstitial = false;

        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleInterstitialBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        requestinterstitial = false;
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleInterstitialBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleInterstitialBasedVideoClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // A shown interstitial can't be loaded again.
        interstitialAd.Destroy();
        interstitialAd = null;
    }

    public void HandleInterstitialBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleInterstitialBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");

    }


    #endregion
    /// <summary>
    /// Converts dp to pixels against a reference resolution, with 160 DPI as 1 dp = 1 px. Example:
    /// fixed 1080, current 540, dpi 320 gives 640 DPI, ratio 4, so 10 dp = 40 px.
    /// </summary>
    public float DPToPixel(float fFixedResoulution, float fCurrentResolution, float fdp)
    {
        float fCurrentResolutionDPI = (fFixedResoulution * Screen.dpi) / fCurrentResolution;
        float fRatio = fCurrentResolutionDPI / 160.0f;
        float fPixelResult = fdp * fRatio;
        return fPixelResult;
    }
}
