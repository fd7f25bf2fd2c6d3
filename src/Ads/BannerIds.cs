/*
 * Each property builds a fresh Id with one name shared by both platforms and returns its
 * current-platform value. On platforms other than Android and iOS, that value is
 * "unexpected_platform".
 */
namespace Ads
{
    public static class BannerIds
    {
        public static string MainMenuScreenID { get { return new Id("MainMenuScreenID").CurrentPlatformId; } }
        public static string LoadingScreenId { get { return new Id("LoadingScreenId").CurrentPlatformId; } }
        public static string AchievementScreenId { get { return new Id("AchievementScreenId").CurrentPlatformId; } }
        public static string DeathScreenId { get { return new Id("DeathScreenId").CurrentPlatformId; } }
        public static string StoryScreenId { get { return new Id("StoryScreenId").CurrentPlatformId; } }
    }
}
