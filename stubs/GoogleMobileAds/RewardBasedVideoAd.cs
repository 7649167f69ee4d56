// Stand-in for the Google Mobile Ads plugin (rewarded video): loads when online and plays a video the user watches to the end.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    public class RewardBasedVideoAd
    {
        // Stand-in only: false makes the user close the video early, without the reward.
        public static bool WatchToEnd = true;

        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string loadedUnitId;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loadedUnitId = null;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                return;
            }
            if (string.IsNullOrEmpty(adUnitId))
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid Request" });
                return;
            }
            loadedUnitId = adUnitId;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loadedUnitId != null;
        }

        public void Show()
        {
            if (loadedUnitId == null)
                return;
            string unit = loadedUnitId;
            loadedUnitId = null;
            Debug.Log("AdMob: rewarded video for " + unit + (WatchToEnd ? " watched to the end" : " closed early"));
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (WatchToEnd)
                OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
