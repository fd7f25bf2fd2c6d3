/*
 * Wraps the Google Mobile Ads rewarded video singleton behind IAdReward as a component. Awake
 * subscribes its handlers to the singleton once. Request replaces the caller callbacks and either
 * loads an ad for the given or default id or, when one is already loaded, reports success
 * immediately. The rewarded event only sets _whatched; the close handler then runs OnWatched if it
 * is set and OnClosed if not, requests the next ad and clears the flag. Callbacks to the caller
 * are dispatched with Send on AdSystemFixed.uiContext.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Ads
{
	[System.Serializable]
	public class AdMobReward : MonoBehaviour, IAdReward
	{
		/// <summary>
		/// Set by the rewarded event, then read and reset by the close handler to tell a rewarded
		/// view from a close without reward.
		/// </summary>
		private bool _whatched = false;

		private RewardBasedVideoAd rewardVideo;

		private string _requestId;

		private Action<bool> OnLoaded;

		private Action OnShown;
  
		private Action OnClosed;

		private Action OnWatched;


		private Action TestAction;

		private Id _defauldId = new Id("ADMOB_REWARD_ID_1", "ADMOB_REWARD_ID_2");

		private void Awake()
		{

			try
			{
				// Get singleton reward based video ad reference.
				rewardVideo = RewardBasedVideoAd.Instance;

				// RewardBasedVideoAd is a singleton, so handlers should only be registered once.
				rewardVideo.OnAdLoaded += this.HandleRewardVideoLoaded;
				rewardVideo.OnAdFailedToLoad += this.HandleRewardVideoFailedToLoad;
				rewardVideo.OnAdOpening += this.HandleRewardVideoOpened;
				rewardVideo.OnAdStarted += this.HandleRewardVideoStarted;
				rewardVideo.OnAdRewarded += this.HandleRewardVideoRewarded;
				rewardVideo.OnAdClosed += this.HandleRewardVideoClosed;

				Debug.Log("Reward init");
			}
			catch
			{
				Debug.Log("Error init reward");
			}
		}

		public bool IsLoaded
		{
			get
			{
				// Null until Awake has fetched the singleton, and also if fetching it threw.
				if (rewardVideo == null)
				{
					return false;
				}
				return rewardVideo.IsLoaded();
			}
		}

		public void Show()
		{
			try
			{
                // Does nothing when no ad is loaded; exceptions from the SDK are logged instead of
                // reaching the caller.
                if (IsLoaded)
                {
					Debug.Log("Reward show");
                    rewardVideo.Show();
                }
			}
			catch
			{
                Debug.LogException(new Exception("Show ad exception caught"));
            }
		}

		public void Request(string id = "", Action<bool> loadedCallback = null, Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
		{
			Unsubscribe();
			Subscribe(loadedCallback, shownCallback, closedCallback, watchedCallback);
			try
            {
				// An empty id selects the platform default. A null id throws here and is reported
				// through the catch below as a failed load.
				if (id.Equals(string.Empty))
				{
					id = _defauldId.CurrentPlatformId;
				}

				if (!IsLoaded)
				{
					Debug.Log("Reward request");

					_requestId = id;

					// Create an empty ad request.
					AdRequest request = new AdRequest.Builder()
					.AddTestDevice("TEST_DEVICE_ID_1")
					.AddTestDevice("TEST_DEVICE_ID_2")
					.AddTestDevice("TEST_DEVICE_ID_3")
					.AddTestDevice("TEST_DEVICE_ID_4")
					.AddTestDevice("TEST_DEVICE_ID_5")
					.AddTestDevice("TEST_DEVICE_ID_6")
					.Build();

					// Load the rewarded video ad with the request.
					rewardVideo.LoadAd(request, id);
				}
				else
				{
					Debug.Log("Reward alredy requested");
					if (OnLoaded != null)
            	    {
                	    AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(true); }), true);
                	}
				}
			}
			catch
			{
				// Any exception during the request, including one from the SDK, is reported as a
				// failed load instead of propagating.
				if (OnLoaded != null)
                {
                    AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(false); }), false);
                }
			}
		}

		private void Subscribe(Action<bool> loadedCalback, Action openedCalback, Action closedCalback, Action watchedCalback)
		{
			Debug.Log("SUBSCRIBING");

			OnLoaded += loadedCalback;
			OnShown += openedCalback;
			OnClosed += closedCalback;
			OnWatched += watchedCalback;

			TestAction += () => { Debug.Log("TEST ACTION DELEGATE WORKED OUT OKAY"); };
		}

		private void Unsubscribe()
		{
			Debug.Log("UNSUBSCRIBING");

			OnLoaded = null;
			OnClosed = null;
			OnShown = null;
			OnWatched = null;
			TestAction = null;
		}

		public void CancelRequest()
		{
			Unsubscribe();
		}


		#region RewardVideo
		private void HandleRewardVideoLoaded(object sender, EventArgs args)
		{
			if (OnLoaded != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(true); }), true);
			}
			Debug.Log("Reward loaded");
		}

		private void HandleRewardVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
		{
			if (OnLoaded != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnLoaded.Invoke(false); }), true);
			}

			Debug.Log("Reward failed loading: " + args.Message);
		}

		private void HandleRewardVideoOpened(object sender, EventArgs args)
		{
			if (OnShown != null)
			{
				AdSystemFixed.uiContext.Send(((o) => { OnShown.Invoke(); }), null);
			}
			Debug.Log("Reward opened");
		}

		private void HandleRewardVideoStarted(object sender, EventArgs args)
		{
			Debug.Log("Reward started");
		}

		private void HandleRewardVideoClosed(object sender, EventArgs args)
		{
			// If the rewarded event fired since the last close, _whatched is true and only
			// OnWatched runs; otherwise only OnClosed runs.
			if (!_whatched)
			{
				if (OnClosed != null)
				{
					AdSystemFixed.uiContext.Send(((o) => { OnClosed.Invoke(); }), null);
				}
			}
			else
			{
				if (OnWatched != null)
				{
					Debug.Log("Executing OnWatched action in main thread: ");
					AdSystemFixed.uiContext.Send(((o) => { OnWatched.Invoke(); }), null);
				}
			}

			// Request with defaults starts loading the next ad and clears the callbacks just used,
			// so each watch needs a new Request from the caller. _whatched is then reset for the
			// next view.
			Request();
			_whatched = false;
			Debug.Log("Reward closed");
		}

		private void HandleRewardVideoRewarded(object sender, Reward args)
		{
			Debug.Log("Reward rewarded");
			_whatched = true;
		}
		#endregion
	}
}
