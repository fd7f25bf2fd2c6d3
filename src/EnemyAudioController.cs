/*
 * Plays an enemy's sounds through two sources: one for voices and one-shots, and one for footsteps
 * and hits. Voice sets go through Play(AudioVoices), which skips a set that is in its delay or
 * arrives while the voice source is playing, and otherwise starts the set's own playback
 * coroutine. PriorityPlay first stops the voice source and resets the set's delay so that it can
 * play. Other clips are picked at random from serialized lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemyAudioController : MonoBehaviour
{
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioSource _footStepsSource;
    int _lastFootStep = 0;
    [SerializeField]
    List<AudioClip> _footSteps;

    public List<AudioClip> FootSteps => _footSteps;

    [SerializeField]
    private List<AudioClip> _hitSound;
    [SerializeField]
    AudioVoices _intoTrapVoice;
    public AudioVoices IntoTrapVoice => _intoTrapVoice;

    

    [SerializeField]
    AudioVoices _patrollingVoices;
    public AudioVoices PatrollingVoices => _patrollingVoices;

    [SerializeField]
    AudioVoices _detectPlayerVoices;
    public AudioVoices DetectPlayerVoices => _detectPlayerVoices;

    [SerializeField]
    AudioVoices _attackPlayerVoices;
    public AudioVoices AttackPlayerVoices => _attackPlayerVoices;

    [SerializeField]
    AudioVoices _lostPlayerVoices;
    public AudioVoices LostPlayerVoices => _lostPlayerVoices;

    [SerializeField]
    private AudioClip[] _getOutClips;
    IEnumerator _playedCorutine;
    public void PatrollingVoice()
    {
        Play(_patrollingVoices);
    }
    public void GetOutPlayer()
    {
        int num = UnityEngine.Random.Range(0, _getOutClips.Length);
        _audioSource.PlayOneShot(_getOutClips[num]);
    }
    public void HitSound()
    {
        int num = UnityEngine.Random.Range(0, _hitSound.Count);
        // The same clip plays on both sources, and the list must not be empty, since Range(0, 0)
        // gives index 0.
        _footStepsSource.PlayOneShot(_hitSound[num]);
        Play(_hitSound[num]);
    }
    bool _detectDelayUse;
    public void DetectPlayerVoice()
    {
        // Calls made while a delayed voice is pending are ignored, and the voice still plays three
        // seconds after the first call, through the usual delay and busy checks.
        if(!_detectDelayUse)
        {
            _detectDelayUse = true;
            StartCoroutine(Delay(3, () => {
                Play(_detectPlayerVoices);
                _detectDelayUse = false;
            }));
        }
        
    }
    public void AtackPlayerVoice()
    {
        Play(_attackPlayerVoices);
    }
    public void ChangeAudioSourceVolume(float value)
    {
        _audioSource.volume = value;
        _footStepsSource.volume = value;
    }
    public void MuteVoice()
    {
        // Only the voice source is disabled, so footsteps and hits on the other source keep
        // playing.
        _audioSource.enabled = false;
    }
    public void UnMuteVoice()
    {
        _audioSource.enabled = true;
    }
    public void LostPlayerVoice()
    {
        Play(_lostPlayerVoices);
    }
    public void HitTrapVoice()
    {
        Play(_intoTrapVoice);
    }

    public void FootStepWalk()
    {
        int num = 0;
        // Alternates between the first two clips and the rest. From the starting 0 it picks index
        // 2 or above, say 3, and then 0 or 1, and so on. With fewer than three clips the lower
        // branch yields index 2 and fails.
        if (_lastFootStep >= 2)
        {
            num = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            num = UnityEngine.Random.Range(2, _footSteps.Count);
        }
        _lastFootStep = num;
        _footStepsSource.PlayOneShot(_footSteps[num]);
    }
    public void FootStepRun()
    {
        // Running uses only the first two clips and leaves _lastFootStep unchanged.
        int num = UnityEngine.Random.Range(0, 2);
        _footStepsSource.PlayOneShot(_footSteps[num]);
    }
    void Play(AudioClip clip)
    {
        
        _audioSource.PlayOneShot(clip);
    }
    void Play(AudioVoices voices)
    {
        
        if (voices.InDelay || _audioSource.isPlaying)
        {
           
            return;
        }
        
        _playedCorutine = voices.Play(_audioSource);
        StartCoroutine(_playedCorutine);
    }
    public void Stop()
    {
        _audioSource.Stop();
    }
    AudioVoices _lastVoice;
    public void ResetVoice(AudioVoices voices)
    {
        voices.ResetDelay();
    }
    public void PriorityPlay(AudioVoices voices)
    {
        
        Stop();
        ResetVoice(voices);
        Play(voices);
    }
    IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }

}
