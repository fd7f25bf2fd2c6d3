/*
 * A scene component that survives scene loads and captures the current SynchronizationContext in
 * Awake as uiContext, which the ad wrappers use to run their callbacks. Init stores and
 * initialises one IAdController and applies the saved ads-disabled flag; the static _inited flag
 * makes every later call a no-op.
 */
using UnityEngine;
using Ads;
using System.Threading;
using UnityEngine.UI;

namespace Ads
{
    public class AdSystemFixed : MonoBehaviour
    {
		public IAdController _controller;

		public static SynchronizationContext uiContext;

		private static bool _inited;

		private void Awake()
		{
			Debug.Log("fixed adsystem awakened and dontdestroyed");

			DontDestroyOnLoad(gameObject);
			uiContext = SynchronizationContext.Current;
        }

		public IAdBunner Banner => _controller.Banner;

		public IAdInterstitial Interstitial => _controller.Interstitial;

		public IAdReward Reward => _controller.Reward;

		public static bool Inited => _inited;

		public static bool AdsDisabled => PlayerPrefs.HasKey("AdsDisabled");

		public void Init(IAdController controller)
		{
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

		public void DisableAds()
		{
			PlayerPrefs.SetInt("AdsDisabled", 1);
			_controller.DisableInterstitialAd();
		}
	}
}
