/*
 * Loads and saves achievement state through a local loader and a server loader, with a new loader
 * created on each call. On load, default data is offered first and then each loader's result, and
 * every result must pass ValidateData, so only further progress is applied whatever order results
 * arrive in. Save writes one snapshot to both stores.
 */
using System;
using System.Collections.Generic;


namespace Achievements {
    public class AchievementsDataProcessing {
        public void SetSavedAchievements(List<IAchievement> achievements) {
            foreach (var a in achievements)
                SetSavedAchievement(a);
        }
        public void SetSavedAchievement(IAchievement achievement) {
            SetAchievementData(achievement, CreateDefauldData(achievement.Id));
            // The local result arrives at once; the server result may arrive later, after
            // authentication, and is checked against the state at that time.
            GetSaveData(new LocalAchievementDataLoader(), achievement.Id,
                (IAchievementData data) => SetAchievementData(achievement, data));
            GetSaveData(new ServerAchievementDataLoader(), achievement.Id,
                (IAchievementData data) => SetAchievementData(achievement, data));
        }
        public void Save(IAchievement achievement) {
            var saveData = CreateData(achievement);
            SetSaveData(new LocalAchievementDataLoader(), saveData);
            SetSaveData(new ServerAchievementDataLoader(), saveData);
        }
        public void SetAchievementData(IAchievement achievement,IAchievementData data) {
            if(data != null && ValidateData(achievement,data))
                achievement.SetData(data);
        }
        /// <summary>
        /// Data is accepted only if it completes an uncompleted achievement or has more progress,
        /// measured against each one's own CompleteProgress. Equal or lower values never overwrite.
        /// </summary>
        public bool ValidateData(IAchievement achievement, IAchievementData data){
            // Data at 30 of 60 against a ceiling of 1 and progress 0.4 gives 30 * 1 / 60 = 0.5,
            // which is greater than 0.4, so it is accepted.
            return (data.Completed && !achievement.Completed) || data.Progress * achievement.CompleteProgress / data.CompleteProgress > achievement.Progress;
        }
        public void GetSaveData(IAchievementDataLoader loader, string id, Action<IAchievementData> callback) {
            loader.GetData(id,callback);
        }
        public void SetSaveData(IAchievementDataLoader loader, IAchievementData data, Action<bool> callback = null) {
            // A null callback is replaced by a no-op so loaders can invoke it unconditionally.
            loader.SetData(data, callback??((bool result) => {}));
        }
        public IAchievementData CreateData(IAchievement achievement) {
            return new AchievementData(achievement.Id,achievement.Progress,achievement.CompleteProgress,achievement.Completed);
        }
        public IAchievementData CreateDefauldData(string id) {
            // Zero progress with a ceiling of 1, not completed.
            return new AchievementData(id,0,1,false);
        }
    }
}
