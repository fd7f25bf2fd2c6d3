/*
 * Boots the app from its two start objects and checks that one second later the main menu is
 * loaded, the start scene is gone, and ads, analytics and the store are initialised. A second test
 * shows the start point depends on the ad object being there first.
 */
using Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void StartingTheAppLoadsTheMenuAdsAnalyticsAndTheStore()
    {
        new GameObject("AdSystemFixed").AddComponent<AdSystemFixed>();
        new GameObject("ApplicationStartPoint").AddComponent<ApplicationStartPoint>();
        FrameLoop.Run(1f);

        Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Start").isLoaded);
        Assert.True(AdsSystem.Reward.IsLoaded);
        Assert.True(Logged("MobileAds.Initialize ADMOB_APP_ID_1"));
        Assert.True(Logged("Interstitial load"));
        Assert.True(Logged("AppsFlyer.trackEvent User - Start Game"));
        Assert.True(Logged("OnInitialized: PASS"));
        NoErrors();
    }

    [Fact]
    public void StartingWithoutTheAdSystemObjectFails()
    {
        new GameObject("ApplicationStartPoint").AddComponent<ApplicationStartPoint>();

        // No frames are run, so the one recorded NullReferenceException must come from adding the
        // start point itself, with no AdSystemFixed in the scene.
        Assert.IsType<System.NullReferenceException>(Assert.Single(FrameLoop.Errors));
    }
}
