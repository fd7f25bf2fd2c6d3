/*
 * Read-only achievement view for display: platform ids, icon, name, description, progress toward
 * its target and completion.
 */
using UnityEngine;

namespace Achievements
{
    public interface IAchievementAbout
    {
        string IdIos { get; }
        string IdAndroid { get; }
        Sprite Icon { get; }
        string Name { get; }
        string Description { get; }
        double Progress { get; }
        double CompleteProgress { get; }
        bool Completed { get; }
    }
}
