/*
 * Runs the game's ads: an AdMob banner shown or hidden around pause, death and top-list screens,
 * and rewarded videos from Unity Ads or AdMob offered by the level-end view. Start initializes
 * AdMob, attaches the video event handlers and requests the first video. OnEnable and OnDisable
 * attach and detach the game and UI event handlers, and OnDisable also destroys the banner. The
 * banner, its flags and the video object are static, so the static SetBannerVisibility and the
 * readiness checks share them. A finished Unity video pays 100 through the level-end pop-up, while
 * an AdMob reward raises the coin drop rate multiplier.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using System.Collections;

public class AdController : MonoBehaviour
{
    private static string placementId = "rewardedVideo";
    public LevelEndPopUpController popUpController;
    private static BannerView bannerView;
    private static RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// True once a BannerView has been requested; OnDisable resets it along with the banner, so the
    /// next EnableBanner builds a new one.
    /// </summary>
    private static bool bannerLoaded = false;
    private static bool testAdBuild = false;
    /// <summary>
    /// Starts true, so the first SetBannerVisibility(true) on a new banner calls nothing, and only
    /// a false call issues Hide.
    /// </summary>
    private static bool bannerVisible = true;

    // Use this for initialization
    void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);

        // The video object is a shared instance; these handlers are removed in OnDestroy, not
        // OnDisable, so they stay attached while the component is only disabled.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardedVideo();
    }

    private void OnEnable()
    {
        // Each subscription here is undone in OnDisable; the events are static, so one added
        // without its removal keeps a handler on a disabled or destroyed component.
        GameView.PauseMenuClicked += OnPauseClicked;
        PauseMenuView.ResumeClicked += DisableBanner;
        PauseMenuView.MainMenuClicked += DisableBanner;
        PauseMenuView.LevelsClicked += DisableBanner;
        PauseMenuView.BallChooseClicked += DisableBanner;
        GameView.ReplayClicked += DisableBanner;
        HazardBehaviour.PlayerKilled += OnPlayerKilled;
        LevelEndView.ReplayClicked += DisableBanner;
        UIController.BackButtonClicked += OnBackButtonClicked;
        LevelEndView.WatchUnityAdClicked += ShowRewardedVideoUnity;
        LevelEndView.WatchAdMobAdClicked += ShowRewardedVideoAdMob;
        HighScoreController.TopListClicked += OnTopListClicked;
    }

    private void OnDisable()
    {
        GameView.PauseMenuClicked -= OnPauseClicked;
        PauseMenuView.ResumeClicked -= DisableBanner;
        PauseMenuView.MainMenuClicked -= DisableBanner;
        PauseMenuView.LevelsClicked -= DisableBanner;
        PauseMenuView.BallChooseClicked -= DisableBanner;
        GameView.ReplayClicked -= DisableBanner;
        HazardBehaviour.PlayerKilled -= OnPlayerKilled;
        LevelEndView.ReplayClicked -= DisableBanner;
        UIController.BackButtonClicked -= OnBackButtonClicked;
        LevelEndView.WatchUnityAdClicked -= ShowRewardedVideoUnity;
        LevelEndView.WatchAdMobAdClicked -= ShowRewardedVideoAdMob;
        HighScoreController.TopListClicked -= OnTopListClicked;
        // The null check covers a disable that happens before any banner was requested.
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
            bannerLoaded = false;
        }
    }

    private void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdOpening -= HandleRewardBasedVideoOpened;
        RewardBasedVideoAd.Instance.OnAdStarted -= HandleRewardBasedVideoStarted;
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= HandleRewardBasedVideoClosed;
        RewardBasedVideoAd.Instance.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
    }

#region UNITY ADVERTISEMENTS

    public static bool IsUnityAdReady()
    {
        // Readiness and Show both use the same placement ID.
        return Advertisement.IsReady(placementId);
    }

    public static bool IsAdMobAdReady()
    {
        // Depends on Start having assigned rewardBasedVideo; before that the field is null.
        return rewardBasedVideo.IsLoaded();
    }

    void ShowRewardedVideoUnity()
    {
        if (IsUnityAdReady())
        {
            // HandleShowResult receives the outcome once the ad ends.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placementId, options);
        }
        else
        {
            Debug.Log("Ad is not ready, cant show it");
        }
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            // Only Finished pays; Skipped and Failed just log. The pop-up is looked up in the
            // scene here rather than taken from popUpController.
            FindObjectOfType<LevelEndPopUpController>().RewardPlayer(100);
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
#endregion

    /// <summary>
    /// The killer argument is unused; any player death shows the banner.
    /// </summary>
    void OnPlayerKilled(GameObject killer)
    {
        EnableBanner();
    }

    void OnBackButtonClicked()
    {
        // Outside IDLE the back button acts like the pause button, so the banner follows the pause
        // menu.
        if (GameStateController.instance.GameState != GameStateController.GameStateStatus.IDLE)
        {
            OnPauseClicked();
        }
    }

    void OnPauseClicked()
    {
        StartCoroutine(DelayBannerCheck());
    }

    void OnTopListClicked(bool opened)
    {
        // True shows the banner for the top list; false hides it.
        if (opened)
        {
            EnableBanner();
        }
        else
        {
            DisableBanner();
        }
    }

    IEnumerator DelayBannerCheck()
    {
        // Waiting to the end of the frame lets the pause-menu handlers of the same click set
        // isPauseMenuOpen first, whatever order they subscribed in; an open menu then shows the
        // banner, and a closed one hides it.
        yield return new WaitForEndOfFrame();
        if (!GameStateController.instance.isPauseMenuOpen)
        {
            DisableBanner();
        }
        else
        {
            EnableBanner();
        }
    }

#region ADMOB BANNER
    // Enable/Show banner
    void EnableBanner()
    {
        // The banner is created lazily on first use and is then only shown or hidden.
        if (!bannerLoaded)
        { // If the banner is not requested, Request it
            RequestBanner();
            bannerLoaded = true;
        }
        SetBannerVisibility(true);
    }

    void DisableBanner()
    {
        SetBannerVisibility(false);
    }

    void RequestBanner()
    {
        string adBannerUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";
        if (testAdBuild) { adBannerUnitId = "ca-app-pub-3940256099942544/6300978111";  } // Test Add
        // Create a 320x50 banner at the top of the screen.
        bannerView = new BannerView(adBannerUnitId, AdSize.Banner, AdPosition.Top);
        // Register for ad events.
        bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        bannerView.OnAdOpening += this.HandleOnAdOpened;
        bannerView.OnAdClosed += this.HandleOnAdClosed;
        bannerView.OnAdLeavingApplication += this.HandleOnAdLeftApplication;

        // Load a banner ad.
        AdRequest request = new AdRequest.Builder().Build();
        // LoadAd starts the request; its outcome reaches only the logging handlers below.
        bannerView.LoadAd(request);
    }
    #region BANNER CALLBACK HANDLERS

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleOnAdLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }

    #endregion
    /// <summary>
    /// Does nothing while no banner exists, before the first EnableBanner or after OnDisable, and
    /// in that case bannerVisible is left unchanged. With a new banner, DisableBanner hides it and
    /// sets the flag false; a later EnableBanner then calls Show and sets it true.
    /// </summary>
    public static void SetBannerVisibility(bool visible)
    {
        if (bannerView != null)
        {
            if (visible)
            {
                if (!bannerVisible)
                {
                    bannerView.Show();
                }
                bannerVisible = true;
            }
            else
            {
                if (bannerVisible)
                {
                    bannerView.Hide();
                }
                bannerVisible = false;
            }
        }
    }
#endregion

#region ADMOB VIDEO
    void ShowRewardedVideoAdMob()
    {
        rewardBasedVideo.Show();
        // The next video is requested 60 seconds after showing, not from the closed handler; the
        // coroutine stops if this object is deactivated or destroyed first.
        StartCoroutine(DelayAdRequest());
    }

    IEnumerator DelayAdRequest()
    {
        yield return new WaitForSeconds(60);
        RequestRewardedVideo();
    }

    void RequestRewardedVideo()
    {
        string adVideoUnitId = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";
        if (testAdBuild) { adVideoUnitId = "ca-app-pub-3940256099942544/5224354917"; }
        // Uses the test unit ID when testAdBuild is set, as RequestBanner does; success or failure
        // is only logged by the handlers below.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adVideoUnitId);
        Debug.Log("Requested video ad from admob");
    }
#region ADMOB VIDEO CALLBACK HANDLERS
    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        // Not in use
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Not in use
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // No reward is given unless popUpController is assigned. The multiplier is increased, not
        // set, so rewards stack: from a value m, a special-offer reward gives m + 5, and a later
        // regular one brings it to m + 7.
        if (popUpController != null)
        {
            // If last offer was special -> x5 drop rate; if not -> x2 drop rate
            if (popUpController.LastWasSpecialOffer) { CoinDropController.DropRateMultiplier += 5; } else { CoinDropController.DropRateMultiplier += 2; }
        }
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received");
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
#endregion
#endregion
}
