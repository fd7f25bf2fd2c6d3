// Stand-in for Unity's Social API (Game Center / Google Play sign-in): nobody is signed in here, sign-in
// answers false and nothing is reported.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated => false;

            public void Authenticate(Action<bool> callback) => callback(false);
        }

        private sealed class Achievement : SocialPlatforms.IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => false;

            public void ReportProgress(Action<bool> callback) => callback(false);
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        /// <summary>
        /// Always hands back an empty array, so no earlier progress ever loads here; in Unity the
        /// callback gets whatever the platform's service returns.
        /// </summary>
        public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) => callback(new SocialPlatforms.IAchievement[0]);

        public static SocialPlatforms.IAchievement CreateAchievement() => new Achievement();
    }
}
