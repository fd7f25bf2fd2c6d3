/*
 * Counts game sessions and reports how long the previous session lasted, using PlayerPrefs so the
 * values survive restarts. After Init, the current session's minutes are written about once a
 * second through SessionTimeUpdate. The next Init reads that stored value, raises
 * OnHaveLeftGameSessionMinutes with it and clears it. Handlers must subscribe before Init to see
 * the event.
 */
using System;
using UnityEngine;

namespace Analytics
{
    public static class SessionController
    {
        public static event Action<int, float> OnHaveLeftGameSessionMinutes;

        private static Action uc;

        /// <summary>
        /// Seconds since the app started, turned into minutes and rounded to two places. For
        /// example, 95 s gives 1.58.
        /// </summary>
        public static float GameSessionMinutes
        {
            get
            {
                return (float)Math.Round(Time.time / 60d, 2);
            }
        }

        /// <summary>
        /// Holds minutes, not seconds. A missing key reads as 0, which Init treats as nothing to
        /// report.
        /// </summary>
        private static float _leftGameSessionMinutes
        {
            get
            {
                if (!PlayerPrefs.HasKey("PreviousGameSessionSeconds")) return 0;
                return PlayerPrefs.GetFloat("PreviousGameSessionSeconds");
            }
            set
            {
                PlayerPrefs.SetFloat("PreviousGameSessionSeconds", value);
            }
        }

        public static int GameSessionCount
        {
            get
            {
                if (!PlayerPrefs.HasKey("GameSessionCount")) return 0;
                return PlayerPrefs.GetInt("GameSessionCount");
            }
            private set
            {
                PlayerPrefs.SetInt("GameSessionCount", value);
            }
        }

        public static void Init()
        {
            if (_leftGameSessionMinutes != 0)
            {
                Debug.Log("Left game session" + GameSessionCount + ", minutes: " + _leftGameSessionMinutes);
                if (OnHaveLeftGameSessionMinutes != null)
                {
                    // The count passed here is still the previous session's number, because the
                    // increment comes after.
                    OnHaveLeftGameSessionMinutes(GameSessionCount, _leftGameSessionMinutes);
                }
                _leftGameSessionMinutes = 0;
            }

            // The first launch goes from 0 to 1, which AnalyticsSystem treats as the first
            // session.
            GameSessionCount++;
            Debug.Log("Start game session: " + GameSessionCount);
            CrossSceneSingelton<SessionTimeUpdate>.Instance.OnUpdate += UpdateLeftGameSessionTime;
        }

        private static void UpdateLeftGameSessionTime()
        {
            _leftGameSessionMinutes = GameSessionMinutes;
        }
    }
}
