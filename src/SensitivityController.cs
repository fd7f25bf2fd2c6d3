/*
 * Static store for look sensitivity in PlayerPrefs, with a default of 0.5, clamped to the range 0
 * to 1 on save. Listeners get the argument as passed, before clamping: SetSensitivity(1.4f) saves
 * 1 but raises the event with 1.4.
 */
using System;
using UnityEngine;

public static class SensitivityController
{
    private static string _sensitivityParam = "SensitivityVolume";
    public static event Action<float> OnSensitivityChanged;

    public static float SensitivityVolume
    {
        get
        {
            return PlayerPrefs.HasKey(_sensitivityParam) ? PlayerPrefs.GetFloat(_sensitivityParam) : .5f;
        }
        private set
        {
            PlayerPrefs.SetFloat(_sensitivityParam, value > 1f ? 1 : value < 0f ? 0 : value);
        }
    }

    public static void SetSensitivity(float value)
    {
        SensitivityVolume = value;

        if(OnSensitivityChanged != null)
        {
            OnSensitivityChanged.Invoke(value);
        }
    }
}
