/*
 * Groups the banner, interstitial and rewarded ad handles, with setup and a switch to turn off
 * interstitials.
 */
namespace Ads
{
    public interface IAdController
    {
        IAdBunner Banner { get; }
        IAdInterstitial Interstitial { get; }
        IAdReward Reward { get; }
        void Init();
        void DisableInterstitialAd();
    }
}
