/*
 * Creates the three ad wrappers when Awake calls Init. The Google Mobile Ads SDK is initialised
 * with the platform's app id, and any exception from that step is swallowed. The banner and
 * interstitial are plain objects, while the reward wrapper is added as a component on this
 * GameObject. Rewarded and interstitial ads are requested at once so they can be ready to show.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace Ads
{
	public class AdMobController : MonoBehaviour, IAdController
	{
		public IAdBunner Banner { get; private set; }

		public IAdInterstitial Interstitial { get; private set; }

		public IAdReward Reward { get; private set; }

		private Id AppId = new Id("ADMOB_APP_ID_1", "ADMOB_APP_ID_2");

		public AdMobController()
		{
		}

		private void Awake()
        {
			Init();
			Debug.Log("Awake AdMob");
        }

		public void Init()
		{
			try
            {
				Debug.Log("Init AdMob");
				MobileAds.SetiOSAppPauseOnBackground(true);
				MobileAds.Initialize(AppId.CurrentPlatformId);
			}
			catch
			{
			}

			Debug.Log("AdMobController THREAD IS " + System.Threading.Thread.CurrentThread.ManagedThreadId);

			Banner = new AdMobBanner();
			Interstitial = new AdMobInterstitial();
			Reward = gameObject.AddComponent<AdMobReward>();

			Reward.Request();
			Interstitial.Request();
		}

		public void DisableBannerAd()
		{
			Banner.CancelRequest();
			Banner = new AdDisableBanner();
		}

		public void DisableInterstitialAd()
		{
			Interstitial.CancelRequest();
			Interstitial = new AdDisableInterstitial();
		}
	}
}
