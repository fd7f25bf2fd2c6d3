/*
 * Serializable voice set that plays a random clip from the English or Russian list on the caller's
 * AudioSource, then blocks further voices for a random pause. Play only runs when started as a
 * coroutine. _inDelay is the gate shared between calls, and ResetDelay or _resetDelayWhenShot can
 * open it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioVoices
{
    public bool ResetDelayWhenShot
    {
        get { return _resetDelayWhenShot; }
    }

    [SerializeField] private bool _resetDelayWhenShot;
    [SerializeField] private List<AudioClip> _voicesEn = new List<AudioClip>();
    [SerializeField] private List<AudioClip> _voicesRu = new List<AudioClip>();

    [SerializeField] private float _minTimeDelay = 2f;
    [SerializeField] private float _maxTimeDelay = 5f;

    private int _prevRandom = -1;
    private bool _inDelay = false;

    //Properties

    public List<AudioClip> Voices
    {
        get
        {
           // Read on every access, so a language switch takes effect on the next pick.
           return Localization.Instance.English ? _voicesEn : _voicesRu;
        }
    }

    public bool InDelay
    {
        get
        {
            return _inDelay;
        }
    }

    //Logic
    
    private AudioClip GetVoice()
    {
        var random = Random.Range(0, Voices.Count);
        // Re-rolls until the index differs from the last one, unless the list holds only one clip;
        // with an empty list, Voices[random] throws.
        if (_prevRandom == random && Voices.Count > 1)
        {
            return GetVoice();
        }

        _prevRandom = random;

        return Voices[random];
    }

    public IEnumerator Play(AudioSource source)
    {
        // Once the previous voice has finished, this option lets a new one play without waiting
        // out the pause.
        if (!source.isPlaying && _resetDelayWhenShot)
        {
            _inDelay = false;
        }

        if (!_inDelay)
        {
            source.clip = GetVoice();
            source.Play();
            _inDelay = true;

            // The float Random.Range includes both ends, so the default pause is 2 to 5 seconds.
            var randomTime = Random.Range(_minTimeDelay, _maxTimeDelay);

            yield return new WaitForSeconds(randomTime);

            _inDelay = false;
        }
    }

    public void ResetDelay()
    {
        _inDelay = false;
    }
}
