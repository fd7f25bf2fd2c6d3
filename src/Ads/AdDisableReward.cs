/*
 * A reward that is never loaded. Its Request reports a failed load at once, so callers waiting on
 * it still get an answer.
 */
using System;

namespace Ads
{
    public class AdDisableReward : IAdReward
    {
        public bool IsLoaded { get { return false; } }
        public void Show() { }
        public void Request(string id, Action<bool> loadedCallback = null, Action shownCallback = null, Action closedCallback = null, Action watchedCallback = null)
        {
            if (loadedCallback != null) { loadedCallback(false); }
        }
        public void CancelRequest() { }
    }
}
