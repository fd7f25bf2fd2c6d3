using UnityEngine;

/// <summary>
/// Класс локализованных звуков 
/// </summary>
[System.Serializable]
public class LocalizatedAudio
{
    /// <summary>
    /// Английский звук
    /// </summary>
    [SerializeField] private AudioClip _en;

    /// <summary>
    /// Русский звук
    /// </summary>
    [SerializeField] private AudioClip _ru;
    
    /// <summary>
    /// Звук на текущем языке
    /// </summary>
    public AudioClip Audio
    {
        get
        {
            // Resolved each time it is read, so a clip already playing does not switch when the
            // language changes.
            return  CrossSceneSingelton<Localization>.Instance.English ? _en : _ru;
        }
    }
}
