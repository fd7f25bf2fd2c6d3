/*
 * Reads and writes achievement data as StorageSystem files keyed by id, calling the callback
 * synchronously; saving always reports true.
 */
using System;
using Storage;


namespace Achievements {
    public class LocalAchievementDataLoader : IAchievementDataLoader {
        public void Init() {}
        public void GetData(string id, Action<IAchievementData> callback) {
            var achievementData = StorageSystem.Instance.GetFromFile<IAchievementData>(id);
            callback.Invoke(achievementData);
        }
        public void SetData(IAchievementData data, Action<bool> callback) {
            StorageSystem.Instance.SaveToFile(data.Id, data);
            callback.Invoke(true);
        }
    }
}
