/*
 * Each property maps a hint or checkpoint moment to a rewarded-video unit id. It does this by
 * wrapping one string, shared by Android and iOS, in a new Id and returning its current-platform
 * value. Platforms other than those two get "unexpected_platform".
 */
namespace Ads
{
    public static class RewardIds
    {
        /// <summary>
        /// Nothing is cached; every read allocates a new Id and checks Application.platform again.
        /// </summary>
        public static string HintI { get { return new Id("ADMOB_REWARD_HINT_I_ID").CurrentPlatformId; } }
        public static string HintII { get { return new Id("ADMOB_REWARD_HINT_II_ID").CurrentPlatformId; } }
        public static string HintIII { get { return new Id("ADMOB_REWARD_HINT_III_ID").CurrentPlatformId; } }
        public static string HintIV { get { return new Id("ADMOB_REWARD_HINT_IV_ID").CurrentPlatformId; } }
        public static string HintV { get { return new Id("ADMOB_REWARD_HINT_V_ID").CurrentPlatformId; } }
        public static string CheckPointII { get { return new Id("ADMOB_REWARD_CHECKPOINT_II_ID").CurrentPlatformId; } }
        public static string CheckPointIII { get { return new Id("ADMOB_REWARD_CHECKPOINT_III_ID").CurrentPlatformId; } }
        public static string CheckPointIV { get { return new Id("ADMOB_REWARD_CHECKPOINT_IV_ID").CurrentPlatformId; } }
        public static string CheckPointV { get { return new Id("ADMOB_REWARD_CHECKPOINT_V_ID").CurrentPlatformId; } }
        public static string ResumeGame { get { return new Id("ADMOB_REWARD_CHECKPOINT_V_ID").CurrentPlatformId; } }
    }
}
