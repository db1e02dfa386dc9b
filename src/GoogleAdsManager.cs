/*
 * Manages AdMob ads for the game. Start initializes the SDK, hooks every rewarded video event and
 * preloads the first video; banner and interstitial ads are built only when RequestBanner or
 * RequestInterstitial is called. Closing an interstitial destroys it and the banner and reloads
 * the play scene through GameUI. A finished rewarded video grants 200 coins, and closing it flags
 * PlayManager and loads the next video. AddRecount, ResetRecount and IsAdsTime turn a counter into
 * a rising chance of showing an ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GoogleAdsManager : MonoBehaviour {

    /// <summary>
    /// Global access point, set only by the first GoogleAdsManager to wake.
    /// </summary>
    public static GoogleAdsManager instance = null;
    BannerView bannerView;
    InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Counter raised by AddRecount and cleared by ResetRecount; IsAdsTime maps it to a chance of
    /// showing an ad.
    /// </summary>
    int recount;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        recount = 0;
    }

    public void AddRecount()
    {
        recount++;
    }

    public void ResetRecount()
    {
        recount = 0;
    }

    /// <summary>
    /// Returns true with a chance of adsRate out of 10. Over 0 to 999, value % 10 takes each digit
    /// 0 to 9 equally often, so adsRate 7 passes on 0 through 6.
    /// </summary>
    public bool IsAdsTime()
    {
        int adsRate = 0;
       

            switch (recount)
            {
                // A count of 1 never shows an ad; 2 gives 20 percent, 3 gives 70, 4 gives 80, and
                // 5 or more gives 90. A count of 0 falls to the default and also gets 90.
                case 1:
                    {
                    return false;
                }
                   
                case 2:
                    {
                        adsRate = 2;
                    }
                    break;
                case 3:
                    {
                        adsRate = 7;
                    }break;
                case 4:
                    {
                        adsRate = 8;
                    }break;
                case 5:
                    {
                        adsRate = 9;
                    }
                    break;
                default:
                    {
                        adsRate = 9;
                    }
                    break;
            }

            int value = UnityEngine.Random.Range(0, 1000);
            if (value % 10 < adsRate)
            {
                return true;
            }
     
        return false;
    }
    public void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);
        // RewardBasedVideoAd.Instance is one shared object. Its handlers are attached here, and
        // the first video is loaded right away so IsRewardLoad can report it ready.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;

        RequestRewardBasedVideo();

    }

    #region BannerView
    public void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
       
        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleOnAdOpened;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplicationBanner;

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);
    }

    /// <summary>
    /// bannerView is assigned only by RequestBanner, which must have run first.
    /// </summary>
    public void CleanUpBanner()
    {
        bannerView.Destroy();
    }
    


    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
    }

    public void HandleOnAdLeavingApplicationBanner(object sender, EventArgs args)
    {
        CleanUpBanner();
    }
    #endregion

    #region InterstitialAd
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // Create an interstitial.
        interstitial = new InterstitialAd(adUnitId);
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        interstitial.LoadAd(request);

    }

    /// <summary>
    /// Destroys this interstitial and the banner, then reloads the play scene, so RequestBanner and
    /// RequestInterstitial are needed again before the next show.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        CleanUpAds();
        CleanUpBanner();
        GameUI.instance.ReloadPlayScene();

    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {
        CleanUpAds();
    }

    /// <summary>
    /// Shows the ad only if the interstitial has finished loading, and otherwise does nothing;
    /// RequestInterstitial must have run first.
    /// </summary>
    public void AdsShow()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void CleanUpAds()
    {
        interstitial.Destroy();
    }
    #endregion

    #region RewardBasedVideos
    public void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    #region RBV Callback

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// A new video is requested here so the next show has one. GameUI is checked because the
    /// current scene may have none.
    /// </summary>
    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        PlayManager.instance.rewardAdsOn = true;
        RequestRewardBasedVideo();
        if (GameUI.instance != null)
        {
            GameUI.instance.UpdateAfterReward(false);
        }
    }

    /// <summary>
    /// Grants 200 coins whether or not a GameUI is present to update.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        if (GameUI.instance != null)
        {
            GameUI.instance.UpdateAfterReward(true);
        }
        StageData.instance.AddTotalCoin(200);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }

    public bool IsRewardLoad()
    {
        return rewardBasedVideo.IsLoaded();
    }
    /// <summary>
    /// Does nothing when no video has loaded; callers can check IsRewardLoad first.
    /// </summary>
    public void RewardAdsShow()
    {
        if(rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
    }
    #endregion
    #endregion
}
