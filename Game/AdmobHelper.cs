/*
 * Shows full-screen ads from Google Mobile Ads (interstitials and rewarded videos) and Unity Ads
 * (rewarded videos), and turns their outcomes into game-state and UI calls. Each public show
 * method only starts a request and returns. The rest happens in SDK event handlers: a loaded ad is
 * shown at once, and the close or failure handlers notify Controller. For interstitials, failure,
 * a load that is not ready, and closing all end the game with GameState.Over. For rewarded videos,
 * a static flag carries the reward event over to the close event, which decides between granting
 * the reward and closing the offer.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public class AdmobHelper
{
    private const string INTERSTITIAL_ANDROID_KEY = "ca-app-pub-0000000000000000/0000000001";
    private const string INTERSTITIAL_APPLE_KEY = "ca-app-pub-0000000000000000/0000000002";
    private const string REWARDED_ANDROID_KEY = "ca-app-pub-0000000000000000/0000000003";
    private const string REWARDED_APPLE_KEY = "ca-app-pub-0000000000000000/0000000004";
    
    /// <summary>
    /// Replaced by each ShowInterstitial call and destroyed by ResetInterstitial once the ad fails
    /// or closes.
    /// </summary>
    static InterstitialAd interstitial = null;
    /// <summary>
    /// Only logged and reset to 0; nothing here increments it.
    /// </summary>
    private static int InterstitialCount = 0;
    /// <summary>
    /// Checked before attaching handlers to the new ad; ResetInterstitial sets it back to false.
    /// </summary>
    private static bool interstitialBasedEventHandlersSet = false;

    // Rewarded video references for admob's library
    private static RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
    /// <summary>
    /// Set once handlers are attached to the shared rewarded instance, so repeated
    /// ShowRewardedVideo calls don't subscribe them again. Duplicate subscriptions would make Show
    /// and the UI callbacks run once per subscription.
    /// </summary>
    private static bool rewardBasedEventHandlersSet = false;
    /// <summary>
    /// Links two separate SDK events: set by the rewarded event, then read and cleared by the close
    /// event.
    /// </summary>
    private static bool rewardBasedVideoRewarded = false;

    public static void Init(bool forChildren = false)
    {
    }
    
    #region Show Ads
    
    // ------------------------------- Overall ----------------------------

    public static bool ShowInterstitial()
    {
        // When offline or in the editor, no ad object or handler is created, so no game-state
        // change comes from this class.
        if ( !HasConnection() || Application.isEditor)
            return false;
            Debug.Log("ADMOBHELPER::RequestInterstitial "+InterstitialCount);
            // A fresh ad object per call; the handlers below route its load, failure and close.
            interstitial = new InterstitialAd(INTERSTITIAL_ANDROID_KEY);
            AdRequest request = new AdRequest.Builder().Build();
            // LoadAd only starts the request; HandleInterstitialOnAdLoaded shows the ad later, so
            // returning true means a request was made, not that an ad appeared.
            interstitial.LoadAd(request);

            if ( !interstitialBasedEventHandlersSet )
            {
                interstitial.OnAdClosed += HandleInterstitialOnAdClosed;
                interstitial.OnAdLoaded += HandleInterstitialOnAdLoaded;
                interstitial.OnAdFailedToLoad += HandleInterstitialOnFailedToLoad;
            }
        InterstitialCount = 0;
        return true;
    }

    //Fails to load
    private static void HandleInterstitialOnFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        // Failure ends the game just as closing does, so play moves on even without an ad.
        Controller.Instance.ChangeGameState(GameState.Over);
        Debug.Log("ADMOBHELPER::HandleInterstitialOnFailedToLoad " + e.ToString());
        ResetInterstitial();
    }


    //Ad has loaded - show it if ready, else end the game
    private static void HandleInterstitialOnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleInterstitialOnAdLoaded "+interstitial.IsLoaded());
        // If the ad is not ready when loaded, it is discarded and the game ends instead of
        // waiting.
        if (interstitial.IsLoaded()) 
        {
            interstitial.Show();
            Debug.Log("ADMOBHELPER::HandleInterstitialOnAdLoaded  --- START PLAYING INTERSTITIAL");
        }
        else 
        {
            ResetInterstitial();
            Controller.Instance.ChangeGameState(GameState.Over);
        }
    }
    
    private static void HandleInterstitialOnAdClosed(object sender, EventArgs e)
    {
        ResetInterstitial();
        Controller.Instance.ChangeGameState(GameState.Over);
        Debug.Log("ADMOBHELPER::HandleInterstitialOnAdClosed " + e.ToString());
    }

    private static void ResetInterstitial()
    {
        // Releases the native ad; the next ShowInterstitial builds a new one, so interstitial must
        // not be used again before then.
        interstitial.Destroy();
        interstitialBasedEventHandlersSet = false;
    }

    //---------------------- Rewarded video ---------------------- 

    public static void ShowRewardedVideo()
    {
        
        AdRequest request = new AdRequest.Builder().Build();
        // Only requests the video; HandleRewardBasedVideoLoaded plays it when it arrives.
        rewardBasedVideo.LoadAd(request, REWARDED_ANDROID_KEY);

        if (!rewardBasedEventHandlersSet)
        {
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
            rewardBasedEventHandlersSet = true;
        } 
    }

    //Ad has loaded - video start playing
    private static void HandleRewardBasedVideoLoaded(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoLoaded " + e.ToString());
        // Audio is paused while the video plays; the failed and closed handlers resume it.
        rewardBasedVideo.Show();
        AudioPlayer.Instance.PauseAudio(true);
    }

    private static void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoFailedToLoad " + e.ToString());
        // A failed load resumes audio and closes the offer without a reward.
        AudioPlayer.Instance.PauseAudio(false);
        Controller.Instance.UIController.OnRewardedClosePopup();
    }

    private static void HandleRewardBasedVideoOpened(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoOpened " + e.ToString());
    }

    private static void HandleRewardBasedVideoStarted(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoStarted " + e.ToString());
    }

    /// <summary>
    /// Logs and notes the reward; the interface is told to grant it when the video closes.
    /// </summary>
    private static void HandleRewardBasedVideoRewarded(object sender, Reward e)
    {
        // Only notes the reward here; HandleRewardBasedVideoClosed acts on it.
        rewardBasedVideoRewarded = true;
        Debug.Log("User rewarded with: " + e.Amount.ToString() + " " + e.Type);
    }
    
    private static void HandleRewardBasedVideoClosed(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoClosed " + e.ToString());
        
        AudioPlayer.Instance.PauseAudio(false);

        // Closing grants the reward only if the rewarded event fired; a video closed early closes
        // the offer, as a failed load does.
        if (rewardBasedVideoRewarded)
            Controller.Instance.UIController.OnRewardedVideoComplete();
        else
            Controller.Instance.UIController.OnRewardedClosePopup();
        // Cleared after use, so the next video starts unrewarded even if this one granted the
        // reward.
        rewardBasedVideoRewarded = false;

    }

    private static void HandleRewardBasedVideoLeftApplication(object sender, EventArgs e)
    {
        Debug.Log("ADMOBHELPER::HandleRewardBasedVideoLeftApplication " + e.ToString());
    }

    // ------------------------------- Connection ----------------------------

    public static bool HasConnection()
    {
        //check no internet connection
        Debug.Log("ADMOBHELPER::CheckInternetConnection -- " + (!(Application.internetReachability == NetworkReachability.NotReachable) ));
        // Only NotReachable counts as offline; carrier data or a local network both count as a
        // connection.
        return !(Application.internetReachability == NetworkReachability.NotReachable) ;
    }

     // ------------------------------- Unitys Ad service ----------------------------

    public static bool ShowUnitysAd()
    {
        if ( !HasConnection() )
            return false;

        // Unity Ads placement id checked and shown below.
        string ADUNIT_REWARDED_ID = "rewardedVideo";
        ShowOptions options = new ShowOptions();
        // HandleShowResult receives the outcome after the video ends.
        options.resultCallback = HandleShowResult;
        // When the unit is not ready nothing is shown and no callback fires, so false is
        // returned and the caller closes the offer itself.
        if (Advertisement.IsReady(ADUNIT_REWARDED_ID))
        {
            Advertisement.Show(ADUNIT_REWARDED_ID, options);
            return true;
        }
        return false;

    }
    
    private static void HandleShowResult(ShowResult result)
    {
        // Finished grants the reward. Skipped and Failed both close the offer, so a video skipped
        // partway through gives nothing.
        switch (result)
        {
        case ShowResult.Finished:
            Debug.Log("ADMOBHELPER::Rewarded Video Finished");
            Controller.Instance.UIController.OnRewardedVideoComplete();
            break;
        case ShowResult.Skipped:
            Debug.Log("ADMOBHELPER::Rewarded Video Skipped");
            Controller.Instance.UIController.OnRewardedClosePopup();
            break;
        case ShowResult.Failed:
            Debug.Log("ADMOBHELPER::Rewarded Video failed");
            Controller.Instance.UIController.OnRewardedClosePopup();
            break;
        }
    }
    #endregion

    public static void Destroy()
    {
    }
    
}
