/*
 * A static front for analytics that forwards plain and timed events to one IAnalitycsController.
 * Init must run once before any send, because every send calls the stored controller. Timed events
 * store their start minute, and the end call sends the elapsed minutes. "Once" markers are kept in
 * PlayerPrefs across runs, while "not repeated" markers last only for the current run.
 * First-session variants send only when SessionController reports exactly one session.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public static class AnalyticsSystem
    {
        private static IAnalitycsController _controller;
        private static bool _inited = false;
        private static bool _test = true;

        /// <summary>
        /// Maps each running timed event's name to the session minute at which it started.
        /// </summary>
        private static Dictionary<string, float> _eventTimers = new Dictionary<string, float>();

        /// <summary>
        /// Names already started in this run; kept only in memory, so it is empty again after a
        /// restart.
        /// </summary>
        private static List<string> _repeat = new List<string>();

        public static void Init(IAnalitycsController controller)
        {
            // A second Init is ignored and does not replace the first controller.
            if (_inited) return;

            _controller = controller;

            _controller.Init();
            // The session counter is advanced here, before the first-session check below. On a
            // fresh install the count becomes 1, so "Start Game" is sent under "First Session".
            SessionController.Init();
			
            _inited = true;

            SendFirstSessionEvent("Start Game");
            SendEvent("User", "Start Game");
        }

        public static void IncreseEventParam(string eventName)
        {
            // A missing key reads as 0, so the first increase stores 1.
            int prevCount = PlayerPrefs.GetInt(eventName);
            PlayerPrefs.SetInt(eventName, prevCount + 1);
        }

        public static int GetEventParam(string eventName)
        {
            return PlayerPrefs.GetInt(eventName);
        }

        private static bool EventRepeat(string eventName)
        {
            // Returns false the first time a name is seen and records it; later calls return true.
            if (_repeat.Contains(eventName))
            {
                return true;
            }
            else
            {
                _repeat.Add(eventName);
                return false;
            }
        }

        private static bool _isFirstSession { get { return SessionController.GameSessionCount == 1; } }

        public static void StartSessionTimeEvent(string eventName, bool repeated = true, bool once = false)
        {
            if (once)
            {
                // With once set, an event whose Start and End markers were both saved in an
                // earlier run is skipped. Otherwise it is marked as started.
                if (PlayerPrefs.GetInt(eventName + "Start") == 1 && PlayerPrefs.GetInt(eventName + "End") == 1)
                {
                    return;
                }
                else
                {
                    PlayerPrefs.SetInt(eventName + "Start", 1);
                }
            }

            if (!repeated && EventRepeat(eventName))
            {
                return;
            }

            // An event already timing keeps its first start, so starting it again does not reset
            // the clock.
            AddToEventTimer(eventName);
        }

        public static void EndSessionTimeEvent(string eventName)
        {
            // The End marker is saved even when no timer was running for this name.
            PlayerPrefs.SetInt(eventName + "End", 1);
            var timeMin = GetEventTime(eventName);
            // For example, a start at minute 1.50 and an end at 4.25 sends 2.75. An event that was
            // never started gives 0 and sends nothing.
            if (timeMin != 0) _controller.Send(eventName, timeMin);
            RemoveFromEventTimer(eventName);
        }

        public static void StartFirstSessionTimeEvent(string eventName, bool repeated = true, bool once = false)
        {
            if (_isFirstSession)
            {
                if (once)
                {
                    if (PlayerPrefs.GetInt(eventName + "Start") == 1 && PlayerPrefs.GetInt(eventName + "End") == 1)
                    {
                        return;
                    }
                    else
                    {
                        PlayerPrefs.SetInt(eventName + "Start", 1);
                    }
                }

                if (!repeated && EventRepeat(eventName))
                {
                    return;
                }

                AddToEventTimer(eventName);
            }
        }

        public static void EndFirstSessionTimeEvent(string eventName)
        {
            PlayerPrefs.SetInt(eventName + "End", 1);
            var timeMin = GetEventTime(eventName);
            // Elapsed time goes out as text such as "Level min: 2.75" under the "First Session"
            // category.
            if (timeMin != 0) _controller.Send("First Session", eventName + " min: " + timeMin);
            RemoveFromEventTimer(eventName);
        }

        public static void SendFirstSessionEvent(string eventName)
        {
            if (_isFirstSession)
            {
                _controller.Send("First Session", eventName);
            }
        }

        public static void SendFirstSessionEvent(string eventName, double value)
        {
            if (_isFirstSession)
            {
                _controller.Send("First Session", eventName + ": " + value);
            }
        }

        public static void SendEvent(string param1, double value)
        {
            _controller.Send(param1, value);
        }

        public static void SendEvent(string param1, int value)
        {
            _controller.Send(param1, value);
        }

        public static void SendEvent(string param1, string param2)
        {
            _controller.Send(param1, param2);
        }

        public static void SendFirstSessionEvent(string eventName, int value)
        {
            if (_isFirstSession)
            {
                _controller.Send("First Session", eventName + ": " + value);
            }
        }

        #region Service

        private static void AddToEventTimer(string eventName)
        {
            if (!_eventTimers.ContainsKey(eventName))
            {
                _eventTimers.Add(eventName, SessionController.GameSessionMinutes);
            }
        }

        /// <summary>
        /// Both minute readings are rounded to two decimals, so very short events can come out as
        /// 0.
        /// </summary>
        private static float GetEventTime(string eventName)
        {
            if (_eventTimers.ContainsKey(eventName))
            {
                return SessionController.GameSessionMinutes - _eventTimers[eventName];
            }

            return 0;
        }

        private static void RemoveFromEventTimer(string eventName)
        {
            if (_eventTimers.ContainsKey(eventName))
            {
                _eventTimers.Remove(eventName);
            }
        }

        #endregion

    }
}
