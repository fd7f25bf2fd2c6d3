/*
 * Interstitial ad: request it with an optional id and loaded, shown and hidden callbacks, then
 * show or cancel it.
 */
using System;

namespace Ads
{
    public interface IAdInterstitial
    {
        void Request(string id = "", Action<bool> loadedCallback = null, Action shownCalback = null, Action hidedCalback = null);
        void Show();
        void CancelRequest();
    }
}
