/*
 * Loads saved achievement data by id and saves it, both answering through callbacks.
 */
using System;

namespace Achievements
{
    public interface IAchievementDataLoader
    {
        void GetData(string id, Action<IAchievementData> callback);
        void SetData(IAchievementData data, Action<bool> callback);
    }
}
