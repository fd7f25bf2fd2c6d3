// Stand-in for the Google Mobile Ads Unity plugin (legacy 3.x API), the ad service: no network; a requested ad
// loads on the next frame, and a shown ad opens, rewards (rewarded video) and closes on the frames after.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        static MobileAds() => FrameLoop.OnReset += () => NoFill = false;

        /// <summary>For tests only: the network has no ad to give, so every load fails.</summary>
        public static bool NoFill { get; set; }

        public static void Initialize(string appId) => Debug.Log("MobileAds.Initialize " + appId);

        /// <summary>
        /// Does nothing here, while the plugin sets whether the iOS app pauses while a full-screen
        /// ad is shown.
        /// </summary>
        public static void SetiOSAppPauseOnBackground(bool pause) { }

        /// <summary>Answers a load on the next frame: failed with no fill or no ad unit id, else loaded, unless the ad is gone.</summary>
        internal static void Load(object ad, string adUnitId, Func<bool> destroyed, Action loaded, EventHandler<AdFailedToLoadEventArgs> failed) =>
            FrameLoop.Later(() =>
            {
                if (destroyed()) return;
                if (string.IsNullOrEmpty(adUnitId)) failed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                else if (NoFill) failed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "No fill" });
                else loaded();
            });
    }

    public class AdRequest
    {
        public class Builder
        {
            private readonly List<string> _testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                _testDevices.Add(deviceId);
                return this;
            }

            /// <summary>
            /// The test devices are dropped here, while the plugin's request carries them.
            /// </summary>
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>
    /// Every size here is a blank object with no dimensions, unlike the plugin's AdSize, which
    /// holds a width and a height.
    /// </summary>
    public class AdSize
    {
        private AdSize() { }

        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize MediumRectangle = new AdSize();
        public static readonly AdSize Leaderboard = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6,
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        private bool _destroyed;
        private readonly string _adUnitId;

        /// <summary>
        /// The size and the position are ignored here.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => _adUnitId = adUnitId;

        public void LoadAd(AdRequest request) =>
            MobileAds.Load(this, _adUnitId, () => _destroyed, () => OnAdLoaded?.Invoke(this, EventArgs.Empty), OnAdFailedToLoad);

        /// <summary>
        /// Showing, hiding and moving the banner do nothing here, unlike the plugin, which changes
        /// the banner on screen.
        /// </summary>
        public void Show() { }
        public void Hide() { }
        public void Destroy() => _destroyed = true;
        public void SetPosition(AdPosition adPosition) { }
    }

    public class InterstitialAd
    {
        private bool _loaded;
        private bool _destroyed;
        private readonly string _adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => _adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => MobileAds.Load(this, _adUnitId, () => _destroyed, () =>
        {
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }, OnAdFailedToLoad);

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            FrameLoop.Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
            FrameLoop.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 2);
        }

        public void Destroy()
        {
            _loaded = false;
            _destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;
        private bool _loaded;

        static RewardBasedVideoAd() => FrameLoop.OnReset += () => _instance = null;

        public static RewardBasedVideoAd Instance => _instance ?? (_instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId) => MobileAds.Load(this, adUnitId, () => false, () =>
        {
            _loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }, OnAdFailedToLoad);

        public bool IsLoaded() => _loaded;

        /// <summary>The viewer watches to the end: opening, started, rewarded, then closed.</summary>
        public void Show()
        {
            if (!_loaded) return;
            _loaded = false;
            FrameLoop.Later(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
            });
            // A fixed reward of type "reward" and amount 1, where the plugin passes the reward set
            // for the ad unit.
            FrameLoop.Later(() => OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 }), 2);
            FrameLoop.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty), 3);
        }
    }
}
