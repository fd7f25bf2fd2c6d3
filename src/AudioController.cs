/*
 * Keeps two persistent audio channels, music and sound effects, each with its own mixer,
 * AudioSource, saved volume and saved on/off flag. Awake creates the sources at runtime and routes
 * them into the mixers, then Init replays the saved settings into the mixers. The volume and
 * enable setters of a channel all drive that channel's single exposed mixer parameter, so
 * whichever call comes last decides what is heard.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : CrossSceneSingelton<AudioController>
{
    [SerializeField]
    private AudioMixer _musicMixer;
    [SerializeField]
    private AudioMixer _soundsMixer;

    [SerializeField]
    private AudioSource _musicSource;
    [SerializeField]
    private AudioSource _soundSource;

    public float MusicVolume
    {
        get
        {
            // The stored value is the raw slider value, not decibels. With no saved key the getter
            // returns 20, which SetMusicVolume maps to 0 dB.
            return PlayerPrefs.HasKey(_musicVolumeParam) ? PlayerPrefs.GetFloat(_musicVolumeParam) : 20;
        }
        private set
        {
            PlayerPrefs.SetFloat(_musicVolumeParam, value);
        }
    }

    public float SoundsVolume
    {
        get
        {
            return PlayerPrefs.HasKey(_soundsVolumeParam) ? PlayerPrefs.GetFloat(_soundsVolumeParam) : 20;
        }
        private set
        {
            PlayerPrefs.SetFloat(_soundsVolumeParam, value);
        }
    }

    public bool MusicEnable
    {
        get
        {
            // A missing key counts as enabled; only the exact string "ON" reads as true, and any
            // other stored string reads as false.
            return PlayerPrefs.HasKey(_musicEnableParam) ? PlayerPrefs.GetString(_musicEnableParam) == "ON" ? true : false : true;
        }
        private set
        {
            PlayerPrefs.SetString(_musicEnableParam, value ? "ON" : "OFF");
        }
    }

    public bool SoundsEnable
    {
        get
        {
            return PlayerPrefs.HasKey(_soundsEnableParam) ? PlayerPrefs.GetString(_soundsEnableParam) == "ON" ? true : false : true;
        }
        private set
        {
            PlayerPrefs.SetString(_soundsEnableParam, value ? "ON" : "OFF");
        }
    }

    /// <summary>
    /// Each of these strings is both the PlayerPrefs key and the name of the exposed mixer
    /// parameter passed to SetFloat, so renaming one means renaming the parameter in the mixer
    /// asset too.
    /// </summary>
    private string _musicVolumeParam = "MusicVolume";
    private string _soundsVolumeParam = "SoundsVolume";
    private string _musicEnableParam = "MusicEnable";
    private string _soundsEnableParam = "SoundsEnable";

    private void Awake()
    {
        // The loaded assets replace whatever was assigned in the inspector, and the two
        // AddComponent calls below do the same for the sources.
        _soundsMixer = Resources.Load<AudioMixer>("Mixers/Effects");
        _musicMixer = Resources.Load<AudioMixer>("Mixers/Music");

        _musicSource = gameObject.AddComponent<AudioSource>();
        _soundSource = gameObject.AddComponent<AudioSource>();

        // Each mixer needs a group matching "Master"; an empty result makes the [0] index throw.
        _musicSource.outputAudioMixerGroup = _musicMixer.FindMatchingGroups("Master")[0];
        _soundSource.outputAudioMixerGroup = _soundsMixer.FindMatchingGroups("Master")[0];

        Init();
    }

    private void Init()
    {
        // Pushes the saved values into the mixers at startup, and keeps a disabled channel silent.
        // Saving them back writes the same values again.
        SetMusicVolume(MusicVolume, true);
        SetSoundsVolume(SoundsVolume, true);
        if (!MusicEnable) SetMusicEnable(false);
        if (!SoundsEnable) SetSoundsEnable(false);
    }

    public void SetMusicVolume(float value, bool save = true)
    {
        // Maps the value to decibels: 0 or less gives -80, and anything else gives value minus 20,
        // so 20 gives 0 dB and 10 gives -10 dB.
        float newValue = value <= 0 ? -80 : value - 20;
        _musicMixer.SetFloat(_musicVolumeParam, newValue);

        if (save)
        {
            MusicVolume = value;
        }
    }

    public void SetSoundsVolume(float value, bool save = true)
    {
        float newValue = value <= 0 ? -80 : value - 20;
        _soundsMixer.SetFloat(_soundsVolumeParam, newValue);

        if (save)
        {
            SoundsVolume = value;
        }
    }

    public void SetMusicEnable(bool value)
    {
        MusicEnable = value;

        if (value)
        {
            _musicMixer.SetFloat(_musicVolumeParam, 0);
        }
        else
        {
            // Disabling writes -80, the same floor that a zero volume maps to.
            _musicMixer.SetFloat(_musicVolumeParam, -80);
        }
    }

    public void SetSoundsEnable(bool value)
    {
        SoundsEnable = value;

        if (value)
        {
            _soundsMixer.SetFloat(_soundsVolumeParam, 0);
        }
        else
        {
            _soundsMixer.SetFloat(_soundsVolumeParam, -80);
        }
    }

    public void PlayMusic(AudioClip audioClip, bool loop = true, float volume = 1f)
    {
        _musicSource.volume = volume;
        // The one music source is reused, so each call replaces and restarts whatever track was
        // playing.
        _musicSource.clip = audioClip;
        _musicSource.loop = loop;
        _musicSource.Play();
    }

    public void StopMusic()
    {
        _musicSource.Stop();
    }

    public void PlaySound(AudioClip audioClip)
    {
        // PlayOneShot leaves clip untouched, so overlapping effects play together without cutting
        // each other off.
        _soundSource.PlayOneShot(audioClip);
    }
}
