using System;
using UnityEngine;

/// <summary>
/// Real-time countdown kept in PlayerPrefs, so it keeps running while the game is closed. Wakes after the
/// shop and its items, which subscribe to it and find their timer text in their own Awake.
/// </summary>
[DefaultExecutionOrder(1)]
public class DateTimer : MonoBehaviour
{
    public bool TimerEnd { get; private set; }

    public event Action OnStartTimer;
    public event Action OnEndTimer;
    public event Action<string> OnChangeTimerValue;

    private DateTime _timerTime;

    [SerializeField]
    private int _timerHours = 24;

    public void Awake()
    {
        string timerString = PlayerPrefs.GetString("Timer");
        if (!string.IsNullOrEmpty(timerString))
        {
            // Parses with the current culture, the same culture ToString used when the time was
            // saved.
            _timerTime = DateTime.Parse(timerString);
            TimeSpan dif = (_timerTime - DateTime.Now);
            // A deadline already passed while the game was closed ends the timer at once.
            if (dif < TimeSpan.Zero)
            {
                StopTimer();
            }
            else
            {
                TimerEnd = false;
                // Handlers added after Awake miss this start event and should read TimerEnd
                // instead.
                OnStartTimer?.Invoke();
            }
        }
        else
        {
            StopTimer();
        }
    }

    public void StartTimer()
    {
        // Deadline is now plus _timerHours, for example now plus 24 hours.
        _timerTime = DateTime.Now.AddHours(_timerHours);
        TimerEnd = false;
        PlayerPrefs.SetString("Timer", _timerTime.ToString());
        OnStartTimer?.Invoke();
    }

    public void StopTimer()
    {
        _timerTime = DateTime.Now;
        TimerEnd = true;
        OnEndTimer?.Invoke();
    }

    private void Update()
    {
        if (TimerEnd) return;

        TimeSpan dif = (_timerTime - DateTime.Now);

        // Formats as hh:mm:ss; the first eight characters, like "23:59:58", drop the fraction.
        OnChangeTimerValue?.Invoke(dif.ToString().Substring(0, 8));

        if (dif < TimeSpan.Zero)
        {
            TimerEnd = true;
            OnEndTimer?.Invoke();
        }
    }
}
