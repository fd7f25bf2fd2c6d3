/*
 * Init must run once the achievements scene is loaded. It finds the container and UI with
 * FindObjectOfType, keeps both roots alive across later loads, applies saved data and fills the
 * UI. Callers pass iOS ids, which are translated on Android. Progress only moves forward, and each
 * accepted change is saved both locally and to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using Achievements.UI;

namespace Achievements {
    public class AchievementsDefauldController : IAchievementsController {
        private IAchievementUI _achievementUI;
        private List<IAchievement> _achievements;
        private List<IAchievementAbout> _achievementsAbouts;
        private AchievementsDataProcessing _achievementsDataProcessing;
        public void Init() {

            var achievementsMonoBehaviourContainer = Object.FindObjectOfType<AchievementsMonoBehaviourContainer>();
            _achievementUI = Object.FindObjectOfType<AchievementUI>();
            // The UI's hide button closes it through this controller.
            _achievementUI.OnHideBtnClick += HideUI;
            // The scene is loaded once, so its objects are kept across the single loads that follow.
            Object.DontDestroyOnLoad(achievementsMonoBehaviourContainer.transform.root);
            Object.DontDestroyOnLoad(((AchievementUI)_achievementUI).transform.root);

            _achievements = achievementsMonoBehaviourContainer.Achievements;
            _achievementsAbouts = achievementsMonoBehaviourContainer.AchievementsAbouts;

            _achievementsDataProcessing = new AchievementsDataProcessing();

            InitAchievementsData(_achievements);
            InitUI(_achievementsAbouts);
        }

        public void ShownUI() => _achievementUI.Shown();
        public void HideUI() => _achievementUI.Hide();

        public void ChangeCompletness(string id, double progress) {
            ChangeProgress(GetAchievement(id),progress);
        }
        public void SetCompleted(string id) {
            var a = GetAchievement(id);
            ChangeProgress(a,a.CompleteProgress);
        }
        public bool GetAchiementCompletness(string id) {
            return GetAchievement(id).Completed;
        }
        public double GetAchiementProgress(string id) {
            return GetAchievement(id).Progress;
        }

        public IAchievement GetAchievement(string id) {
            // Off Android the id is matched directly against IdIos; on Android it is first mapped
            // to the Android id.
            if(Application.platform != RuntimePlatform.Android) {
                foreach(var a in _achievements)
                    if(a.IdIos.Equals(id))
                        return a;
            }else {
                id = GetAndroidId(id);
                foreach(var a in _achievements)
                    if(a.IdAndroid.Equals(id))
                        return a;
            }
            // No match yields null, which ChangeProgress ignores.
            return null;
        } 
        public string GetAndroidId(string Ios) {
            foreach(var a in _achievements)
                if(a.IdIos==Ios)
                    return a.IdAndroid;
            // An unknown iOS id is returned unchanged, so an Android id passed directly still
            // matches.
            return Ios;
        }
        private void ChangeProgress(IAchievement achievement, double progress) {
            // Completed achievements are frozen and lower progress is ignored; equal progress
            // passes and is saved again.
            if(achievement==null || achievement.Completed || achievement.Progress > progress)
                    return;
            achievement.Progress = progress;
            // Saving after the setter stores the clamped value and the derived completion.
            _achievementsDataProcessing.Save(achievement);
        }
        private void InitAchievementsData(List<IAchievement> achievements) => _achievementsDataProcessing.SetSavedAchievements(achievements);
        private void InitUI(List<IAchievementAbout> abouts)=> _achievementUI.Init(abouts);
    }
}
