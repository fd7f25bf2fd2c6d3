/*
 * Wraps the shared AdMob rewarded-video instance and turns its SDK events into the caller's load,
 * shown, closed and watched callbacks. Start must run first: it initializes the SDK, keeps the
 * instance and attaches the handlers. Request then replaces the callbacks and loads an ad unless
 * one is already cached. The rewarded event sets a flag that the closed event reads, so a full
 * view ends in the watched callback and an early exit ends in the closed callback. Event callbacks
 * are run through Ads.AdSystemFixed.uiContext.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AdRewardFixed
{
    private RewardBasedVideoAd rewardVideo;
    /// <summary>
    /// Set by the rewarded event and read and cleared by the closed event. It carries "was the
    /// reward earned" across the gap between those two events.
    /// </summary>
    private bool _watched;
    private string _requestId;
    private AdRequest _currentRequest;

    /// <summary>
    /// These four callbacks are replaced on every Request, so only the most recent caller's
    /// callbacks fire.
    /// </summary>
    private Action<bool> OnLoaded;
    private Action OnShown;
    private Action OnClosed;
    private Action OnWatched;
    private Id _defauldId = new Id("ADMOB_ANDROID_REWARD_UNIT_ID", "ADMOB_IOS_REWARD_UNIT_ID");

    /// <summary>
    /// Must run before Request, because it assigns rewardVideo and attaches every handler that
    /// drives the callbacks.
    /// </summary>
    public void Start()
    {
        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(_defauldId.CurrentPlatformId);

        rewardVideo = RewardBasedVideoAd.Instance;
        rewardVideo.OnAdLoaded += RewardVideo_OnAdLoaded;
        rewardVideo.OnAdFailedToLoad += RewardVideo_OnAdFailedToLoad;
        rewardVideo.OnAdOpening += RewardVideo_OnAdOpening;
        rewardVideo.OnAdStarted += RewardVideo_OnAdStarted;
        rewardVideo.OnAdRewarded += RewardVideo_OnAdRewarded;
        rewardVideo.OnAdClosed += RewardVideo_OnAdClosed;
        rewardVideo.OnAdLeavingApplication += RewardVideo_OnAdLeavingApplication;
    }

    private void RewardVideo_OnAdLeavingApplication(object sender, EventArgs e)
    {
        MonoBehaviour.print("AD LEFT APP ");
    }

    private void RewardVideo_OnAdClosed(object sender, EventArgs e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for CLOSING AD ");
        // For example, if the rewarded event then the closed event arrive, OnWatched runs; a close
        // with no reward runs OnClosed. The flag is cleared so the next showing starts unwatched.
        Action done = _watched ? OnWatched : OnClosed;
        _watched = false;
        if (done != null) { Ads.AdSystemFixed.uiContext.Send((o) => { done(); }, null); }
    }

    private void RewardVideo_OnAdRewarded(object sender, Reward e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded REWARDED event received for "
                            + e.Amount + " " + e.Type);
        _watched = true;
    }

    private void RewardVideo_OnAdStarted(object sender, EventArgs e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for STARTING AD ");
    }

    private void RewardVideo_OnAdOpening(object sender, EventArgs e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for OPENING AD ");
        // The shown callback is tied to the opening event, not to the started event.
        if (OnShown != null) { Ads.AdSystemFixed.uiContext.Send((o) => { OnShown(); }, null); }
    }

    private void RewardVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for FAILING TO OPEN AD ");
        // Success and failure both go through OnLoaded, told apart only by the flag.
        if (OnLoaded != null) { Ads.AdSystemFixed.uiContext.Send((o) => { OnLoaded(false); }, false); }
    }

    private void RewardVideo_OnAdLoaded(object sender, EventArgs e)
    {
        MonoBehaviour.print("HandleRewardBasedVideoRewarded event received for LOADED AD ");
        if (OnLoaded != null) { Ads.AdSystemFixed.uiContext.Send((o) => { OnLoaded(true); }, true); }
    }

    public void Request(string id = "", Action<bool> loadedCallback = null, Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
    {
        // Clearing first means the += in Subscribe adds onto null fields. Each field then holds
        // only the new callback, or stays null when that argument is omitted.
        Unsubscribe();
        Subscribe(loadedCallback, shownCallback, closedCallback, watchedCallback);

        try
        {
            // An empty id falls back to the default reward unit for the current platform.
            if (id.Equals(string.Empty))
            {
                id = _defauldId.CurrentPlatformId;
            }

            // A new load is sent only when no ad is cached; a cached ad counts as an immediate
            // success.
            if (!rewardVideo.IsLoaded())
            {
                Debug.Log("Reward request");

                // The id and request are kept so RequestRewardBasedVideo can repeat the same load
                // later.
                _requestId = id;
                _currentRequest =
                    new AdRequest.Builder()
                        .AddTestDevice("TEST_DEVICE_ID_1")
                        .AddTestDevice("TEST_DEVICE_ID_2")
                        .AddTestDevice("TEST_DEVICE_ID_3")
                        .AddTestDevice("TEST_DEVICE_ID_4")
                        .AddTestDevice("TEST_DEVICE_ID_5")  
                        .AddTestDevice("TEST_DEVICE_ID_6")  
                        .Build();

                rewardVideo.LoadAd(_currentRequest, id);
            }
            else
            {
                Debug.Log("Reward already requested");
                // This success is reported at once on the caller's thread, not through uiContext
                // like the event callbacks.
                if (OnLoaded != null) { OnLoaded(true); }
            }
        }
        catch (Exception e)
        {
            // Any exception, including rewardVideo not yet set by Start, is logged and reported as
            // a failed load.
            Debug.LogException(e);
            if (OnLoaded != null) { OnLoaded(false); }
        }
    }

    private void Unsubscribe()
    {
        Debug.Log("UNSUBSCRIBING");

        OnLoaded = null;
        OnClosed = null;
        OnShown = null;
        OnWatched = null;
    }

    private void Subscribe(Action<bool> loadedCalback, Action openedCalback, Action closedCalback, Action watchedCalback)
    {
        Debug.Log("SUBSCRIBING");

        OnLoaded += loadedCalback;
        OnShown += openedCalback;
        OnClosed += closedCalback;
        OnWatched += watchedCalback;
    }

    private void RequestRewardBasedVideo()
    {
        rewardVideo.LoadAd(_currentRequest, _requestId);
    }

    private void ShowRewardBasedVideo()
    {
        // The ad is shown only when one is loaded; otherwise only a message is printed.
        if (rewardVideo.IsLoaded())
        {
            rewardVideo.Show();
        }
        else
        {
            MonoBehaviour.print("Reward based video ad is not ready yet");
        }
    }
}
