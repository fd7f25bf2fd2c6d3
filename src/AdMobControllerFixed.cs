/*
 * On Awake, sets up AdMob interstitial and rewarded-video wrappers and starts loading one ad of
 * each with their default unit ids. The reward wrapper must be started before its first request.
 */
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AdMobControllerFixed : MonoBehaviour
{
    private Id AppId = new Id("ADMOB_ANDROID_APP_ID", "ADMOB_IOS_APP_ID");
    
    public AdRewardFixed Reward { get; private set; }
    public Ads.AdMobInterstitial Interstitial { get; private set; }

    public void Awake()
    {
	    Debug.Log("Admob controller awakened");
        Init();
    }

    public void Init()
    {
	  Debug.Log("AdMobController thread is " + Thread.CurrentThread.ManagedThreadId);
	  
      Interstitial = new Ads.AdMobInterstitial();
      Reward = new AdRewardFixed();
      // Start assigns the shared video instance that Request depends on, so this order matters.
      Reward.Start();

      Reward.Request(string.Empty);
      Interstitial.Request(string.Empty);
    }
}
