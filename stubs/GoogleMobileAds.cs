// A plain stand-in for the Google Mobile Ads (AdMob) plugin; not the real thing.
// Only the members the game's scripts call. A load succeeds while the device is online and
// fails offline; a shown ad is closed by the viewer a little later. Every event comes on a later
// frame (Engine.After), as the real service sends them, and each action is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The request argument is not read in this stub, and a load succeeds or fails only by
    /// Application.internetReachability; the real plugin sends the request to the ad service, so a
    /// load there can also fail while the device is online.
    /// </summary>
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

        public override string ToString()
        {
            return "AdFailedToLoad: " + Message;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    static class AdTiming
    {
        public const float Load = 0.1f;     // seconds from LoadAd to the load answer
        public const float View = 1f;       // seconds the viewer watches before closing

        public static bool Online()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public class InterstitialAd
    {
        readonly string unitId;
        bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            bool online = AdTiming.Online();
            Debug.Log("InterstitialAd: load " + unitId + (online ? "" : " (offline)"));
            Engine.After(AdTiming.Load, () =>
            {
                if (destroyed)
                    return;
                if (online)
                {
                    loaded = true;
                    Debug.Log("InterstitialAd: loaded " + unitId);
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else
                {
                    Debug.Log("InterstitialAd: failed to load " + unitId);
                    // Every failed load in this stub gives the message "Network Error"; the real
                    // plugin passes on the error message that the ad service reports.
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                Debug.Log("InterstitialAd: show " + unitId + " ignored, not loaded");
                return;
            }
            loaded = false;
            Debug.Log("InterstitialAd: showing " + unitId);
            Engine.After(AdTiming.View, () =>
            {
                if (destroyed)
                    return;
                Debug.Log("InterstitialAd: closed " + unitId);
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            Debug.Log("InterstitialAd: destroyed " + unitId);
        }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        string unitId;
        bool loaded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 0067 // the viewer never leaves the application here
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string unitId)
        {
            this.unitId = unitId;
            bool online = AdTiming.Online();
            Debug.Log("RewardBasedVideoAd: load " + unitId + (online ? "" : " (offline)"));
            Engine.After(AdTiming.Load, () =>
            {
                if (online)
                {
                    loaded = true;
                    Debug.Log("RewardBasedVideoAd: loaded " + unitId);
                    if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
                }
                else
                {
                    Debug.Log("RewardBasedVideoAd: failed to load " + unitId);
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
                }
            });
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("RewardBasedVideoAd: show ignored, not loaded");
                return;
            }
            loaded = false;
            Debug.Log("RewardBasedVideoAd: opening " + unitId);
            Engine.After(0f, () =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                Debug.Log("RewardBasedVideoAd: started " + unitId);
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
            });
            Engine.After(AdTiming.View, () =>
            {
                // The reward in this stub is always type "reward" with amount 1; in the real
                // plugin both values come from the reward settings of the ad unit.
                Reward reward = new Reward { Type = "reward", Amount = 1 };
                Debug.Log("RewardBasedVideoAd: rewarded " + reward.Amount + " " + reward.Type);
                if (OnAdRewarded != null) OnAdRewarded(this, reward);
                Debug.Log("RewardBasedVideoAd: closed " + unitId);
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
