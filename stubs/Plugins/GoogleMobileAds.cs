// Stand-in for the mobile ads SDK (GoogleMobileAds.Api): a local ad service. Loading an ad raises
// OnAdLoaded at once; showing one raises its opening events and then, for the video, the reward and
// the close, for the interstitial the close. Nothing is shown and nothing leaves the machine.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => Debug.Log("ads: initialised");
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs { }

    public class BannerView
    {
        readonly string unitId;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { unitId = adUnitId; }

        /// <summary>Every banner request made since the program started, for a run or a test to read.</summary>
        public static int Requests { get; private set; }

        /// <summary>
        /// The real SDK fetches a banner over the network and raises OnAdLoaded later. This stub
        /// only counts the request and raises OnAdLoaded at once, inside the call.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Requests++;
            Debug.Log("ads: banner " + unitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { }
    }

    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public static int Requests { get; private set; }
        public static int Shown { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Requests++;
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Shown++;
            Debug.Log("ads: interstitial " + unitId + " shown");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;

        static RewardBasedVideoAd() => Host.FreshStart += () => instance = null;

        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public static int Requests { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Requests++;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// The SDK plays a full-screen video and raises these events as the user watches and closes
        /// it. This stub raises opening, started, rewarded and closed at once, in that order,
        /// inside Show.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
