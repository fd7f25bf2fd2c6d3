/*
 * Covers the menu shop and the ad and purchase layers. Skins are unlocked by watched ads or
 * bought, selected and saved, and the selected one is worn in the level. Ad callbacks must arrive
 * in order on the main thread, including when an ad event is raised on another thread. The no-ads
 * purchase is checked both when it fails and when it is approved, and purchase restore only runs
 * on iPhone. Ad callbacks are recorded through Note into _seen, each marked if it ran off the main
 * thread, so one sequence assertion checks both order and thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ads;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Build;

public class ShopAndAdsTests : LevelTest
{
    /// <summary>
    /// True when the item's named button object is active.
    /// </summary>
    private static bool Shown(ShopItem item, string button) => Get<Button>(item, button).gameObject.activeSelf;

    [Fact]
    public void ThreeWatchedAdsUnlockASkinLockTheOthersForADayAndTheLevelWearsIt()
    {
        StartMenu();
        Get<Button>(Menu.Menu, "_shopBtn").onClick.Invoke();
        Assert.True(Menu.Shop.gameObject.activeSelf);
        var (one, two) = (Menu.Items[0], Menu.Items[1]);
        Assert.True(two.AdUnlocker.gameObject.activeSelf);

        for (int i = 0; i < 3; i++)
        {
            two.AdUnlocker.GetComponent<Button>().onClick.Invoke();
            FrameLoop.Frames(6);
        }

        // Three watched ads buy the second skin and mark it used.
        Assert.True(two.Info.Purchased);
        Assert.True(Shown(two, "_usedBtn"));
        Assert.False(two.AdUnlocker.gameObject.activeSelf);
        Assert.True(Shown(one, "_timerBtn"));
        // The first skin gets a timer that starts near 24 hours, and the purchase is saved as
        // SkinTwo.dat under GameData.
        Assert.StartsWith("23:59:", Get<Button>(one, "_timerBtn").GetComponentInChildren<Text>().text);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData", "SkinTwo.dat")));

        NewStart();
        StartLevel();
        // The level creates the saved skin from its prefab, so the instance carries Unity's
        // "(Clone)" suffix.
        Assert.Equal("SkinTwo(Clone)", Level.Skins.transform.GetChild(0).name);
        NoErrors();
    }

    [Fact]
    public void SelectingAnOwnedSkinUsesItAndTheOtherStopsBeingUsed()
    {
        StartMenu();
        Get<Button>(Menu.Menu, "_shopBtn").onClick.Invoke();
        var (one, two) = (Menu.Items[0], Menu.Items[1]);
        one.OnPurchased();
        two.OnPurchased();
        Assert.False(one.Info.IsUse);
        Assert.True(Shown(one, "_selectBtn"));

        Get<Button>(one, "_selectBtn").onClick.Invoke();

        Assert.True(one.Info.IsUse);
        Assert.False(two.Info.IsUse);
        Assert.True(Shown(one, "_usedBtn"));
        Assert.True(Shown(two, "_selectBtn"));
        // Selecting one owned skin clears the used flag on the other, both in the items and in the
        // saved item data.
        Assert.False(ItemDataController.GetItemInfo(ItemId.SkinTwo).IsUse);
    }

    /// <summary>
    /// xUnit creates a new test object for each test, so this list starts empty in every test.
    /// </summary>
    private readonly List<string> _seen = new List<string>();
    /// <summary>
    /// The thread that builds the test object, taken as the main thread that Note compares against.
    /// </summary>
    private readonly int _mainThread = Thread.CurrentThread.ManagedThreadId;

    /// <summary>Notes what an ad callback reports, marking a call made off the main thread.</summary>
    private void Note(string what) => _seen.Add(what + (Thread.CurrentThread.ManagedThreadId == _mainThread ? "" : " elsewhere"));

    [Fact]
    public void AdCallbacksReachTheCallerOnTheMainThreadInOrder()
    {
        StartMenu();
        AdsSystem.Reward.Request(string.Empty, loaded => { Note("loaded " + loaded); AdsSystem.Reward.Show(); }, () => Note("shown"), () => Note("closed"), () => Note("watched"));
        FrameLoop.Frames(5);
        // The load callback shows the ad right away; a watched reward reports shown and then
        // watched, and the ad is loaded again afterwards.
        Assert.Equal(new[] { "loaded True", "shown", "watched" }, _seen);
        Assert.True(AdsSystem.Reward.IsLoaded);

        _seen.Clear();
        AdsSystem.Interstitial.Request(InterstitialIds.GameDoneID, loaded => { Note("loaded " + loaded); AdsSystem.Interstitial.Show(); }, () => Note("shown"), () => Note("closed"));
        FrameLoop.Frames(4);
        // An interstitial reports shown and then closed.
        Assert.Equal(new[] { "loaded True", "shown", "closed" }, _seen);

        _seen.Clear();
        var banner = (AdMobBanner)FindAdSystem().Banner;
        banner.Request(string.Empty, BannerSize.SMART_BANNER, BannerPosition.BOTTOM, loaded => Note("banner " + loaded));
        FrameLoop.Frames(2);
        Assert.True(banner.IsLoaded);
        Assert.Equal(new[] { "banner True" }, _seen);
    }

    private static AdSystemFixed FindAdSystem() => UnityEngine.Object.FindObjectOfType<AdSystemFixed>();

    /// <summary>Raises an ad's event on a thread of its own, as the SDK does on a device.</summary>
    private static void RaiseOnSdkThread(object ad, string name)
    {
        // The event's delegate is read from the ad's private field and called with the ad as
        // sender and empty event arguments.
        var handler = Get<Delegate>(ad, name);
        var sdk = new Thread(() => handler.DynamicInvoke(ad, EventArgs.Empty));
        sdk.Start();
        while (!sdk.Join(10)) FrameLoop.Frame();
    }

    [Fact]
    public void AdEventsRaisedOnTheSdkThreadReachTheCallerOnTheMainThread()
    {
        StartMenu();
        var interstitial = (AdMobInterstitial)AdsSystem.Interstitial;
        // A null load callback is passed on purpose; only the shown callback is recorded.
        interstitial.Request(string.Empty, null, () => Note("shown"));
        RaiseOnSdkThread(Get<InterstitialAd>(interstitial, "interstitial"), "OnAdOpening");
        var banner = (AdMobBanner)FindAdSystem().Banner;
        banner.Request(string.Empty, BannerSize.SMART_BANNER, BannerPosition.BOTTOM, null, () => Note("banner shown"), () => Note("banner hidden"));
        var view = Get<BannerView>(banner, "bannerView");
        RaiseOnSdkThread(view, "OnAdOpening");
        RaiseOnSdkThread(view, "OnAdClosed");

        // No entry carries " elsewhere", so every event raised on the other thread reached its
        // callback on the main thread.
        Assert.Equal(new[] { "shown", "banner shown", "banner hidden" }, _seen);
    }

    [Fact]
    public void DisablingTheBannerBeforeAnyRequestSwapsInTheDisabledOne()
    {
        StartMenu();
        ((AdMobController)FindAdSystem()._controller).DisableBannerAd();
        // Disabling the banner before any request swaps the system's banner for the disabled kind.
        Assert.IsType<AdDisableBanner>(FindAdSystem().Banner);
    }

    [Fact]
    public void TheFixedControllerLoadsARewardAdAndTellsTheCallerItWasWatched()
    {
        new GameObject("AdSystemFixed").AddComponent<AdSystemFixed>();
        var controller = new GameObject("AdMob").AddComponent<AdMobControllerFixed>();
        controller.Reward.Request(RewardIds.HintI, loaded => Note("loaded " + loaded), () => Note("shown"), () => Note("closed"), () => Note("watched"));
        FrameLoop.Frame();
        // One frame is enough for the reward ad to report a successful load and no failure.
        Assert.Contains("loaded True", _seen);
        Assert.DoesNotContain("loaded False", _seen);

        _seen.Clear();
        // Showing through the ad's instance directly still reaches this controller's callbacks as
        // shown and then watched.
        RewardBasedVideoAd.Instance.Show();
        FrameLoop.Frames(4);
        Assert.Equal(new[] { "shown", "watched" }, _seen);
    }

    [Fact]
    public void AnOpenedShopOffersUnownedItemsForSaleAndKeepsOneHandlerPerItem()
    {
        StartMenu();
        var shop = Get<Button>(Menu.Menu, "_shopBtn");
        shop.onClick.Invoke();
        Assert.True(Get<Button>(Menu.Items[0], "_buyBtn").enabled);

        Menu.Shop.Hide();
        shop.onClick.Invoke();
        // Opening the shop a second time must not add handlers, so the change event keeps exactly
        // one per item.
        Assert.Equal(Menu.Items.Length, ItemDataController.OnChangeUsed.GetInvocationList().Length);

        Menu.Items[0].AdUnlocker.DisableBtn();
        Menu.Items[0].AdUnlocker.EnableBtn();
        // Disabling and then enabling the ad unlock button leaves it active.
        Assert.True(Menu.Items[0].AdUnlocker.gameObject.activeSelf);
    }

    [Fact]
    public void NoAdsIsUnpaidHereSoNothingUnlocks()
    {
        StartMenu();
        Menu.OpenNoAds.GetComponent<Button>().onClick.Invoke();
        Assert.True(Menu.NoAds.gameObject.activeSelf);

        Menu.DisableAds.GetComponent<Button>().onClick.Invoke();
        FrameLoop.Frames(2);

        // Without approval the purchase fails and logs it, and ads, hard difficulty and the no-ads
        // button all stay as they were.
        Assert.True(Logged("OnPurchaseFailed: FAIL. Product: '09922'"));
        Assert.False(AdsSystem.AdsDisabled);
        Assert.False(ComplexityController.HardUnlocked);
        Assert.True(Menu.OpenNoAds != null);
    }

    [Fact]
    public void AnApprovedNoAdsPurchaseUnlocksEverythingAndStopsInterstitialsForGood()
    {
        StartMenu();
        Menu.OpenNoAds.GetComponent<Button>().onClick.Invoke();
        // Approving the next purchase lets the no-ads buy succeed.
        UnityPurchasing.ApproveNextPurchase();
        Menu.DisableAds.GetComponent<Button>().onClick.Invoke();
        FrameLoop.Frames(2);

        Assert.True(AdsSystem.AdsDisabled);
        Assert.True(ComplexityController.HardUnlocked && ComplexityController.InsaneUnlocked);
        Assert.True(Get<Button>(Menu.Menu, "_hardButton").enabled);
        Assert.True(Menu.OpenNoAds == null);
        Assert.False(Menu.NoAds.gameObject.activeSelf);
        AssertNoInterstitial();
        // Interstitials stop, while rewarded ads keep loading.
        Assert.True(AdsSystem.Reward.IsLoaded);

        NewStart();
        StartMenu();
        // After a new start interstitials are still off, so the purchase is kept.
        AssertNoInterstitial();
        NoErrors();
    }

    /// <summary>
    /// Requests and shows an interstitial, then asserts that no load was reported within three
    /// frames.
    /// </summary>
    private static void AssertNoInterstitial()
    {
        var loaded = false;
        AdsSystem.Interstitial.Request(InterstitialIds.ChapterDoneI, result => loaded = result);
        AdsSystem.Interstitial.Show();
        FrameLoop.Frames(3);
        Assert.False(loaded);
    }

    [Fact]
    public void RestoringPurchasesRunsOnIPhoneOnly()
    {
        Application.platform = RuntimePlatform.IPhonePlayer;
        StartMenu();
        Menu.OpenNoAds.GetComponent<Button>().onClick.Invoke();
        Get<Button>(Menu.NoAds, "_restoreBtn").onClick.Invoke();
        FrameLoop.Frames(2);
        // On iPhone the restore button starts a restore.
        Assert.True(Logged("RestorePurchases started"));

        Application.platform = RuntimePlatform.Android;
        Purchasing.Instance.RestorePurchases();
        // On Android the same call logs that restore is not supported, naming the current
        // platform.
        Assert.True(Logged("RestorePurchases FAIL. Not supported on this platform. Current = Android"));
    }
}
