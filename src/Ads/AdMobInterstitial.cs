/*
 * Wraps a Google Mobile Ads InterstitialAd behind IAdInterstitial. Request replaces the stored
 * callbacks and, unless an ad is already loaded, destroys any old InterstitialAd, creates one for
 * the given or default id and starts loading. SDK events are forwarded to the callbacks through
 * AdSystemFixed.uiContext. After an ad closes, a fresh Request with default arguments starts the
 * next load and clears the previous caller's callbacks.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Ads
{
	[System.Serializable]
	public class AdMobInterstitial : IAdInterstitial
	{
		private InterstitialAd interstitial;

		private string _requestId;

		private Action<bool> OnLoaded;

		private Action OnOpened;

		private Action OnClosed;

		private Id _defauldId = new Id("ADMOB_INTERSTITIAL_ID_1", "ADMOB_INTERSTITIAL_ID_2");

		public void RequestAndShow(string id = "")
		{
			Request(id, ((result) => { Show(); }));
		}

		public void Request(string id = "", Action<bool> loadedCallback = null, Action shownCalback = null, Action hidedCalback = null)
		{
			Unsubscribe();
			Subscribe(loadedCallback, shownCalback, hidedCalback);

			if (id.Equals(string.Empty))
			{
				id = _defauldId.CurrentPlatformId;
			}

			if (!IsLoaded)
			{
				Debug.Log("Interstitial request");

				_requestId = id;

				if (interstitial != null)
				{
					interstitial.Destroy();
				}

				interstitial = new InterstitialAd(id);

				interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
				interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
				interstitial.OnAdOpening += this.HandleInterstitialOpened;
				interstitial.OnAdClosed += this.HandleInterstitialClosed;

				interstitial.LoadAd(new AdRequest.Builder()
				.AddTestDevice("TEST_DEVICE_ID_1")
				.AddTestDevice("TEST_DEVICE_ID_2")
				.AddTestDevice("TEST_DEVICE_ID_3")
				.AddTestDevice("TEST_DEVICE_ID_4")
				.AddTestDevice("TEST_DEVICE_ID_5")
				.AddTestDevice("TEST_DEVICE_ID_6")
				.Build());
			}
			else
			{
				// When an ad is already loaded, the loaded callback runs at once on the calling
				// thread, not through uiContext.
				if (OnLoaded != null)
				{
					OnLoaded.Invoke(true);
				}
			}
		}

		/// <summary>
		/// Queried from the SDK object on each read rather than cached, and false before the first
		/// Request creates one.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				if (interstitial == null)
				{
					return false;
				}
				return interstitial.IsLoaded();
			}
		}

		public void Show()
		{
			if (IsLoaded)
			{
				Debug.Log("Interstitial show");
				interstitial.Show();
			}
		}

		public void CancelRequest()
		{
			// Only the callbacks are cleared; an ad that is loading or loaded stays and can still
			// be shown.
			Unsubscribe();
		}

		private void Subscribe(Action<bool> loadedCalback, Action openedCalback, Action closedCalback)
		{
			OnLoaded += loadedCalback;
			OnOpened += openedCalback;
			OnClosed += closedCalback;
		}

		private void Unsubscribe()
		{
			OnLoaded = null;
			OnClosed = null;
			OnOpened = null;
		}



		#region Interstitial

		private void HandleInterstitialLoaded(object sender, EventArgs args)
		{
			Debug.Log("Interstitial load");

			if (OnLoaded != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(true); }), true);
			}
		}

		private void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			Debug.Log("Interstitial failed loading: " + args.Message);
			if (OnLoaded != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(false); }), false);
			}
		}

		private void HandleInterstitialOpened(object sender, EventArgs args)
		{
			Debug.Log("Interstitial opened");
			if (OnOpened != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnOpened.Invoke(); }), null);
			}

		}

		private void HandleInterstitialClosed(object sender, EventArgs args)
		{
			Debug.Log("Interstitial closed");
			if (OnClosed != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnClosed.Invoke(); }), null);
			}
			// Request with no arguments uses the default id and clears the callbacks just invoked,
			// so a caller that wants later events must call Request again.
			Request();
		}
		#endregion
	}
}
