/*
 * Declares an achievement's platform ids, settable progress toward a completion target, and
 * filling it from saved data.
 */
namespace Achievements
{
    public interface IAchievement
    {
        string Id { get; }
        string IdIos { get; }
        string IdAndroid { get; }
        double Progress { get; set; }
        double CompleteProgress { get; }
        bool Completed { get; }
        void SetData(IAchievementData achievementData);
    }
}
