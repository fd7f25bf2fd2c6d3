/*
 * Builds new lists of every IAchievement and IAchievementAbout component on this object and its
 * children each time a property is read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Achievements {
    public class AchievementsMonoBehaviourContainer : MonoBehaviour {
        public List<IAchievement> Achievements => 
            new List<IAchievement>(transform.GetComponentsInChildren<IAchievement>());
        public List<IAchievementAbout> AchievementsAbouts => 
            new List<IAchievementAbout>(transform.GetComponentsInChildren<IAchievementAbout>());
    }
}
