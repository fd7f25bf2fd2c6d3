/*
 * Wraps a Google Mobile Ads BannerView behind IAdBunner. Request replaces the caller callbacks,
 * then either builds a new BannerView and starts loading or, when a banner has already loaded,
 * reports success at once. SDK load, open and close events update IsLoaded and IsShown and forward
 * to the stored callbacks through AdSystemFixed.uiContext. A loaded banner is hidden straight away
 * and appears only through Show, which RequestAndShow calls after any load result.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Ads
{
	[System.Serializable]
	public class AdMobBanner : IAdBunner
	{
		private BannerView bannerView;

		/// <summary>
		/// Set true by the loaded handler and false only on a failed load. After the first success,
		/// later Request calls therefore reuse the banner without loading again.
		/// </summary>
		public bool IsLoaded { get; private set; }

		public bool IsShown { get; private set; }

		private string _requestId;

		private Action<bool> OnLoaded;

		private Action OnShown;

		private Action OnHided;

		/// <summary>
		/// Source of the id whenever Request receives an empty string.
		/// </summary>
		private Id _defauldId = new Id("defauld");

		public void RequestAndShow(string id = "", BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM)
		{
			Request(id, size, position, (result) => { Show(position); });
		}

		public void Request(string id = "", BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null, Action shownCalback = null, Action hidedCalback = null)
		{
			// Callbacks from any earlier request are dropped first, so only the latest caller is
			// notified.
			Unsubscribe();
			Subscribe(loadedCallback, shownCalback, hidedCalback);
         
			if (id.Equals(string.Empty))
			{
				id = _defauldId.CurrentPlatformId;
			}

			if (!IsLoaded)
			{
           
				Debug.Log("Banner request");
				// The previous BannerView is destroyed before a new one is made, so only one
				// banner and one set of handlers exist at a time.
				if (bannerView != null)
				{
					bannerView.Destroy();
				}

				_requestId = id;
				bannerView = new BannerView(_requestId, GetBannerSize(size), GetBannerPosition(position));

				bannerView.OnAdLoaded += this.HandleAdLoaded;
				bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
				bannerView.OnAdOpening += this.HandleAdOpened;
				bannerView.OnAdClosed += this.HandleAdClosed;

				bannerView.LoadAd(new AdRequest.Builder()
				.AddTestDevice("TEST_DEVICE_ID_1")
				.AddTestDevice("TEST_DEVICE_ID_3")
				.Build());
			}
			else
			{
				Debug.Log("Banner already requested");
				if(loadedCallback != null)
                {
					loadedCallback.Invoke(true);
                }
			}
		}

		public void Show(BannerPosition position = BannerPosition.BOTTOM)
		{
			if (IsLoaded)
			{
				Debug.Log("Banner Show");
				bannerView.SetPosition(GetBannerPosition(position));
				bannerView.Show();
			}
		}

		public void Hide()
		{
			bannerView?.Hide();
			Debug.Log("Banner Hide");
		}

		public void CancelRequest()
		{
			Hide();
			Unsubscribe();
		}

		private void Subscribe(Action<bool> loadedCalback, Action shownCalback, Action hidedCalback)
		{
			OnLoaded += loadedCalback;
			OnShown += shownCalback;
			OnHided += hidedCalback;
		}

		private void Unsubscribe()
		{
			OnLoaded = null;
			OnHided = null;
			OnShown = null;
		}

		#region Banner

		private GoogleMobileAds.Api.AdPosition GetBannerPosition(BannerPosition position)
		{
			// A plain numeric cast, so it holds only while BannerPosition's values line up with
			// AdPosition's.
			return (GoogleMobileAds.Api.AdPosition)position;
		}

		private GoogleMobileAds.Api.AdSize GetBannerSize(BannerSize size)
		{
			if (size == BannerSize.BANNER_728X90)
			{
				return GoogleMobileAds.Api.AdSize.Leaderboard;
			}
			if (size == BannerSize.BANNER_300X250)
			{
				return GoogleMobileAds.Api.AdSize.MediumRectangle;
			}
			if (size == BannerSize.BANNER_320X50)
			{
				return GoogleMobileAds.Api.AdSize.Banner;
			}

			if (size == BannerSize.SMART_BANNER)
			{
				return GoogleMobileAds.Api.AdSize.SmartBanner;
			}

			// Any size not listed above falls back to the smart banner, the same as SMART_BANNER.
			return GoogleMobileAds.Api.AdSize.SmartBanner;
		}

		private void HandleAdLoaded(object sender, EventArgs args)
		{           
			Debug.Log("Banner loaded");
			IsLoaded = true;
			// Hidden as soon as it loads; the banner becomes visible only through an explicit
			// Show.
			Hide();
			if (OnLoaded != null)
			{
				// Send runs the callback synchronously on the UI context and blocks this thread
				// until it returns; the lambda ignores the state argument.
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(true); }), true);
			}
		}

		private void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			Debug.Log("Banner failed loading: " + args.Message);
			IsLoaded = false;

			if (OnLoaded != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(false); }), false);
			}
		}

		private void HandleAdOpened(object sender, EventArgs args)
		{
			IsShown = true;
			if (OnShown != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnShown.Invoke(); }), null);
			}

			Debug.Log("Banner shown");
		}

		private void HandleAdClosed(object sender, EventArgs args)
		{
			IsShown = false;
			if (OnHided != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnHided.Invoke(); }), null);
			}

			Debug.Log("Banner hided");
		}
		#endregion
	}
}
