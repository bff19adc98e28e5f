// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): every ad loads at once; Show logs
// the ad and finishes it on the frame loop, as the SDK's callbacks arrive later on a device: a
// rewarded video raises OnAdRewarded and then OnAdClosed, an interstitial OnAdClosed. A shown ad
// is no longer loaded until LoadAd again. Loading never fails and no ad leaves the app.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public Builder() { }
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }

    public class Reward : EventArgs { }

    // One instance serves every rewarded placement.
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;
        string unitId;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        // A fresh program start drops the instance and the handlers of the previous run.
        internal static void Reset() { instance = null; }

        public void LoadAd(AdRequest request, string adUnitId) { unitId = adUnitId; loaded = true; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad shown: rewarded video " + unitId);
            Engine.Post(() => OnAdRewarded?.Invoke(this, new Reward()));
            Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { unitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }

        public void Destroy() { loaded = false; }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ad shown: interstitial " + unitId);
            Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
