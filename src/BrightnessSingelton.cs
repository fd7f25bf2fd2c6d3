/*
 * Persists a brightness value and applies it as the intensity of a ScreenOverlay on the main
 * camera, once in Awake and again on each SetBrightness call.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class BrightnessSingelton : CrossSceneSingelton<BrightnessSingelton>
{
    public float BrightnessVolume
    {
        get
        {
            if (!PlayerPrefs.HasKey("BrightnessVolume"))
            {
                // The first read writes the 1.5 default, so later reads find the key.
                PlayerPrefs.SetFloat("BrightnessVolume", 1.5f);
                return 1.5f;
            }
            return PlayerPrefs.GetFloat("BrightnessVolume");
        }
        private set
        {
            PlayerPrefs.SetFloat("BrightnessVolume", value);
        }
    }
   

    private void Awake()
    {
        SetBrightness(BrightnessVolume);
    }

    public void SetBrightness(float value)
    {
        // Saved before the camera checks, so with no main camera or overlay the value still
        // persists and is applied at the next Awake.
        BrightnessVolume = value;

        if (Camera.main == null)
        {
            return;
        }

        if (Camera.main.GetComponent<ScreenOverlay>() != null)
        {
            Camera.main.GetComponent<ScreenOverlay>().intensity = value;
        }
    }
}
