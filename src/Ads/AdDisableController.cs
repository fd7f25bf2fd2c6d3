/*
 * A component that, on Awake, installs do-nothing banner, interstitial and reward objects. Code
 * written against IAdController then runs with ads switched off.
 */
using UnityEngine;

namespace Ads
{
    public class AdDisableController : MonoBehaviour, IAdController
    {
        public IAdBunner Banner { get; private set; }
        public IAdInterstitial Interstitial { get; private set; }
        public IAdReward Reward { get; private set; }

        private Id AppId = new Id("TEST_ANDROID_APP_KEY", "TEST_IOS_APP_KEY");

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            Debug.Log("Init disable ad");

            Banner = new AdDisableBanner();
            Interstitial = new AdDisableInterstitial();
            Reward = new AdDisableReward();
        }
		
		public void DisableBannerAd()
		{
			
		}
		
		public void DisableInterstitialAd()
		{

		}
    }
}
