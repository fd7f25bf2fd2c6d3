/*
 * An interstitial that is never loaded; every request, show, cancel and destroy call is empty.
 */
using GoogleMobileAds.Api;
using System;

namespace Ads
{
    public class AdDisableInterstitial : IAdInterstitial
    {
        public bool IsLoaded { get { return false; } }
        public void Show() { }
        public void Request(string id = "", Action<bool> loadedCallback = null, Action shownCalback = null, Action hidedCalback = null) { }
        public void RequestAndShow(string id = "") { }
        public void CancelRequest() { }
        public void Destroy() { }
    }
}
