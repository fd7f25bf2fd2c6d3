/*
 * Each property maps a completion point to an interstitial unit id. It creates a new Id using the
 * same string for Android and iOS and returns the value for the running platform. Other platforms
 * get "unexpected_platform".
 */
namespace Ads
{
    public static class InterstitialIds
    {
        public static string ChapterDoneI { get { return new Id("ADMOB_INTERSTITIAL_CHAPTER_DONE_I_ID").CurrentPlatformId; } }
        public static string ChapterDoneII { get { return new Id("ADMOB_INTERSTITIAL_CHAPTER_DONE_II_ID").CurrentPlatformId; } }
        public static string ChapterDoneIII { get { return new Id("ADMOB_INTERSTITIAL_CHAPTER_DONE_III_ID").CurrentPlatformId; } }
        public static string ChapterDoneIV { get { return new Id("ADMOB_INTERSTITIAL_CHAPTER_DONE_VI_ID").CurrentPlatformId; } }
        public static string GameDoneID { get { return new Id("ADMOB_INTERSTITIAL_GAME_DONE_ID").CurrentPlatformId; } }
    }
}
