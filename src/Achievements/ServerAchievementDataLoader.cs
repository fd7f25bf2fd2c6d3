/*
 * Reads and reports achievement progress through Unity's Social API. When the user is
 * authenticated, GetData loads every achievement and picks the one whose id matches
 * case-insensitively. Otherwise it queues the request and starts authentication, and
 * OnAuthenticate either repeats queued requests or answers them with null. SetData converts
 * progress to a percentage for reporting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SocialPlatforms=UnityEngine.SocialPlatforms;

namespace Achievements {
    public class ServerAchievementDataLoader : IAchievementDataLoader {
        /// <summary>
        /// Holds one pending callback per id; a second request for the same id while waiting is
        /// dropped.
        /// </summary>
        private Dictionary<string,Action<IAchievementData>> _waitingAuthenticate = new Dictionary<string, Action<IAchievementData>>();
        public void GetData(string id, Action<IAchievementData> callback) {
            if(Social.localUser.authenticated) {
                Social.LoadAchievements((SocialPlatforms.IAchievement[] achievements) => {
                    // Stays null when the service returns nothing or no id matches.
                    IAchievementData data = null;
                    if(achievements.Length>0) {
                        foreach(var achievement in achievements) {
                            if(achievement.id.ToUpper().Equals(id.ToUpper())) {
                                // The service's percent becomes a fraction, since the
                                // three-argument form sets CompleteProgress to 1.
                                data = new AchievementData(id, achievement.percentCompleted / 100,achievement.completed);
                                break;
                            }
                        }
                    }
                    callback.Invoke(data);
                });
            }else {
                WaitAuthenticate(id,callback);
                // Authentication is started on every unauthenticated request.
                Social.localUser.Authenticate(OnAuthenticate);
            }
        }
        public void SetData(IAchievementData data, Action<bool> callback) {
            var achievement = Social.CreateAchievement();
            achievement.id = data.Id;
            // Progress 5 of ceiling 10 is reported as 5 / 10 * 100 = 50 percent.
            achievement.percentCompleted = data.Progress / data.CompleteProgress * 100;
            achievement.ReportProgress(callback);
        }
        private void OnAuthenticate(bool result) {
            // On success each queued request goes through GetData again, now taking the
            // authenticated path.
            if(result)
                foreach(var pair in _waitingAuthenticate)
                    GetData(pair.Key,pair.Value);
            else foreach(var pair in _waitingAuthenticate)
                    pair.Value.Invoke(null);
        }
        private void WaitAuthenticate(string id, Action<IAchievementData> action) {
            if(!_waitingAuthenticate.ContainsKey(id))
                _waitingAuthenticate.Add(id,action);
        }
    }
}
