/*
 * Persists a vibration on/off flag as "ON" or "OFF", which reads as on when unset or "ON". Vibrate
 * calls Handheld.Vibrate only while the flag is on, and unlike the other settings here, the setter
 * is public.
 */
using UnityEngine;

public class VibrateController : CrossSceneSingelton<VibrateController>
{
    public bool VibrateEnable
    {
        get
        {
            return PlayerPrefs.HasKey("Vibrate") ? PlayerPrefs.GetString("Vibrate") == "ON" ? true : false : true;
        }
        set
        {
            PlayerPrefs.SetString("Vibrate", value ? "ON" : "OFF");
        }
    }

    public void Vibrate()
    {
        if (VibrateEnable)
            Handheld.Vibrate();
    }
}
