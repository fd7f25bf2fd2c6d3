/*
 * A serializable value that carries one achievement's id, progress, ceiling and completion flag
 * between achievements and the local and server loaders.
 */
using System;

namespace Achievements {
    [Serializable]
    public struct AchievementData : IAchievementData {
        private string _id;
        private double _progress;
        private double _completeProgress;
        private bool _completed;

        /// <summary>
        /// Fixes the ceiling at 1, so progress is read as a fraction.
        /// </summary>
        public AchievementData(string id, double progress, bool completed) {
            _id = id;
            _progress = progress;
            _completeProgress = 1;
            // Completion is stored as given and is not derived from progress.
            _completed = completed;
        }
        public AchievementData(string id, double progress, double completeProgress, bool completed) {
            _id = id;
            _progress = progress;
            _completeProgress = completeProgress;
            _completed = completed;
        }
        public string Id => _id;
        public double Progress => _progress;
        public double CompleteProgress => _completeProgress;
        public bool Completed => _completed;
    }
}
