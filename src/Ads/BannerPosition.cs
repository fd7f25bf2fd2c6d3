namespace Ads
{
    /// <summary>
    /// Cast straight to GoogleMobileAds.Api.AdPosition, so each value must equal AdPosition's.
    /// </summary>
    public enum BannerPosition
    {
        BOTTOM = 1,
    }
}
