/*
 * Controls achievements by string id, changing, completing and querying their progress, and shows
 * or hides their UI.
 */
namespace Achievements
{
    public interface IAchievementsController
    {
        void Init();
        void ShownUI();
        void HideUI();
        void ChangeCompletness(string id, double progress);
        void SetCompleted(string id);
        bool GetAchiementCompletness(string id);
        double GetAchiementProgress(string id);
    }
}
