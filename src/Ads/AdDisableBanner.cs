/*
 * A banner that does nothing: it always reports itself as neither loaded nor shown, and every
 * request, show, hide and cancel call returns without effect.
 */
using System;

namespace Ads
{
    public class AdDisableBanner : IAdBunner
    {
        public bool IsLoaded { get { return false; } }
        public bool IsShown { get { return false; } }
        public void RequestAndShow(string id = "", BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM) { }
        public void Request(string id = "", BannerSize size = BannerSize.SMART_BANNER, BannerPosition position = BannerPosition.BOTTOM, Action<bool> loadedCallback = null, Action shownCalback = null, Action hidedCalback = null) { }
        public void Show(BannerPosition position = BannerPosition.BOTTOM) { }
        public void Hide() { }
        public void CancelRequest() { }
    }
}
