/*
 * A static entry point to an IAdController. Init runs once per app session. If the AdsDisabled key
 * is saved in PlayerPrefs, the interstitial is replaced by a disabled one, while the banner and
 * reward stay active.
 */
using UnityEngine;

namespace Ads
{
    public static class AdsSystem
    {
		private static IAdController _controller;

		private static bool _inited;

		public static IAdBunner Banner => _controller.Banner;
        
		public static IAdInterstitial Interstitial => _controller.Interstitial;

		public static IAdReward Reward => _controller.Reward;

		public static bool Inited => _inited;

		public static bool AdsDisabled => PlayerPrefs.HasKey("AdsDisabled");

		public static void Init(IAdController controller)
		{
			Debug.Log("Ads system static class initiation thread is : " + System.Threading.Thread.CurrentThread.ManagedThreadId);

			if (_inited)
			{
				return;
			}

			_controller = controller;
			controller.Init();

			if (AdsDisabled)
			{
				DisableAds();
			}

			_inited = true;
		}

		public static void DisableAds()
		{
			PlayerPrefs.SetInt("AdsDisabled", 1);
			_controller.DisableInterstitialAd();
		}
	}
}
