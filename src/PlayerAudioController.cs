/*
 * Drives the player's sounds over four audio sources. The required source on this object plays
 * voices and single clips, the second loops the near-enemy sound, the music source fades
 * near-enemy music in and out, and the third is shared by the heartbeat and breathing loops, so
 * starting one replaces the other. Level music goes through the cross-scene AudioController, and
 * the current clip is kept here so it can be replayed or reset. A pending breath delay and the
 * active fade are held so they can be cancelled.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerAudioController : MonoBehaviour
{
    public AudioSource _audioSource;
    public AudioSource _audioSource2;
    public AudioSource _audioSourceMusic;
    public AudioSource _audioSource3;
    public AudioClip _nearEnemySound;
    public AudioClip _nearEnemyMusic;
    public AudioClip _gameDefauldMusic;
    public AudioClip _breathSound;
    public AudioClip _heartSound;

    /// <summary>
    /// Clip that PlayGameMusic sends to the shared AudioController. It starts as the default in
    /// Awake and is swapped by ChangeGameMusic.
    /// </summary>
    private AudioClip _gameMusic;

    [SerializeField]
    private AudioVoices _pickUpVoices;

    [SerializeField]
    private AudioVoices _lockedVoices;

    [SerializeField]
    private AudioVoices _stuckVoices;

    private IEnumerator _playedCorutine;
    private AudioVoices _lastVoice;
    private IEnumerator _fadeCorutine;
    private IEnumerator breatDelay;
    private bool _breathing;
    public AudioVoices PickUpVoices { get { return _pickUpVoices; } }
    public AudioVoices LockedVoices { get { return _lockedVoices; } }
    public AudioVoices StuckVoices { get { return _stuckVoices; } }


    void Awake()
    {
        // Replaces any inspector value with the AudioSource this component requires, so voices and
        // single clips use this object's source.
        _audioSource = GetComponent<AudioSource>();

        _gameMusic = _gameDefauldMusic;
    }

    public void StopGameMusic()
    {
        CrossSceneSingelton<AudioController>.Instance.StopMusic();
    }

    public void PlayGameMusic()
    {
        CrossSceneSingelton<AudioController>.Instance.PlayMusic(_gameMusic, true, 0.1f);
    }

    public void ChangeGameMusic(AudioClip audioClip)
    {
        _gameMusic = audioClip;
        PlayGameMusic();
    }

    public void ResetGameMusic()
    {
        _gameMusic = _gameDefauldMusic;
        PlayGameMusic();
    }

    public void PlayHeart()
    {
        // Cancels a pending breath delay first; otherwise its callback could later put the breath
        // clip on the shared third source and cut off the heartbeat.
        StopBreath();

        _audioSource3.volume = 3;
        _audioSource3.clip = _heartSound;
        _audioSource3.loop = true;
        _audioSource3.Play();
    }

    public void StopHeart()
    {
        _audioSource3.loop = false;
        _audioSource3.Stop();
    }

    public void PlayBreath(float delay)
    {
        // PlayerController.Update calls this every frame while sprinting, and the flag keeps the
        // delay from restarting. With a delay of 2, the breath loop begins 2 s after sprinting
        // starts.
        if (_breathing)
            return;
        _breathing = true;
        breatDelay = Delay(delay, () =>
        {
            _audioSource3.volume = 1;
            _audioSource3.clip = _breathSound;
            _audioSource3.loop = true;
            _audioSource3.Play();
        });
        StartCoroutine(breatDelay);
    }

    public void StopBreath()
    {
        if (!_breathing)
            return;
        _breathing = false;
        // Only looping is turned off, so a breath clip already playing ends after its current pass
        // rather than stopping at once.
        _audioSource3.loop = false;
        if (breatDelay != null)
            StopCoroutine(breatDelay);
    }

    /// <summary>
    /// Fear plays the near-enemy sound on the second source and fades the near-enemy music in.
    /// </summary>
    public void PlayFear()
    {
        _audioSource2.clip = _nearEnemySound;
        _audioSource2.loop = true;
        _audioSource2.Play();
        PlayMusicFaded(_nearEnemyMusic);
    }

    public void StopFear()
    {
        _audioSource2.Stop();
        StopMusicFaded();
    }

    public void PlayMusicFaded(AudioClip audioClip, float speed = 1f, float volume = 1)
    {
        _audioSourceMusic.volume = volume;
        _audioSourceMusic.clip = audioClip;
        _audioSourceMusic.loop = true;
        // A running fade is stopped before a new one starts, so two coroutines do not change the
        // music volume at the same time.
        if (_fadeCorutine != null)
            StopCoroutine(_fadeCorutine);
        _fadeCorutine = AudioFade.FadeIn(_audioSourceMusic, speed, volume);
        StartCoroutine(_fadeCorutine);
    }

    public void StopMusicFaded(float speed = 1f)
    {
        if (_fadeCorutine != null)
            StopCoroutine(_fadeCorutine);
        _fadeCorutine = AudioFade.FadeOut(_audioSourceMusic, speed);
        StartCoroutine(_fadeCorutine);
    }

    public void PickUpVoice()
    {
         Play(_pickUpVoices);
    }

    public void LockedVoice()
    {
        Play(_lockedVoices);
    }

    public void StuckVoice()
    {
        Play(_stuckVoices);
    }

    public void PlayOneShot(AudioClip clip)
    {
        _audioSource.PlayOneShot(clip);
    }

    public void Play(AudioClip clip)
    {
        // A clip is started only on an idle source; a call made while anything plays is dropped
        // rather than cutting off the current sound.
        if (!_audioSource.isPlaying)
        {
            _audioSource.Stop();
            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }

    public void Play(AudioVoices voices)
    {
        // A voice set that is in its delay, or that meets a busy source, is skipped unless
        // ResetDelayWhenShot is set, in which case it starts anyway.
        if (voices.InDelay || _audioSource.isPlaying)
        {
            if (voices.ResetDelayWhenShot == false)
            {
                return;
            }
        }

        _playedCorutine = voices.Play(_audioSource);
        StartCoroutine(_playedCorutine);
    }

    public void Stop()
    {
        _audioSource.Stop();
    }

    public void ResetVoice(AudioVoices voices)
    {
        voices.ResetDelay();
    }

    public void PriorityPlay(AudioVoices voices)
    {
        // Stopping first clears isPlaying, and the delay is reset before Play reads InDelay, so
        // neither check skips the voice set.
        Stop();
        ResetVoice(voices);
        Play(voices);
    }

    IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
