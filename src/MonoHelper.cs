/*
 * A plain helper, not a component, that caches a GameObject's Animator, Animation, AudioSources
 * and Collider in Init. It then offers null-guarded shortcuts for sound, animation and the
 * collider. Init must run before any other member, since they all read the cached fields. Delay
 * only runs when some MonoBehaviour starts it as a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MonoHelper
{
    public Collider _collider;
    public Animator _animator;
    public AudioSource _audioSource;
    public AudioSource[] _audioSources;
    public Animation _animation;

    /// <summary>
    /// Each lookup tries the object itself before its children; the collider is looked up on the
    /// object only.
    /// </summary>
    public void Init(GameObject from)
    {
        _animator = from.GetComponent<Animator>();
        if (_animator == null) _animator = from.GetComponentInChildren<Animator>();
        _animation = from.GetComponent<Animation>();
        if (_animation == null) _animation = from.GetComponentInChildren<Animation>();
        // Stops the default clip from starting on its own, so playback comes only from
        // PlayAnimation.
        if (_animation != null) _animation.playAutomatically = false;
        _audioSources = from.GetComponents<AudioSource>();
        // GetComponents returns an empty array when nothing matches, so it is the Length test that
        // leads to the child search.
        if (_audioSources == null || _audioSources.Length == 0) _audioSources = from.GetComponentsInChildren<AudioSource>();
        _audioSource = from.GetComponent<AudioSource>();
        if (_audioSource == null) _audioSource = from.GetComponentInChildren<AudioSource>();
        _collider = from.GetComponent<Collider>();
    }

    public IEnumerator Delay(Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// A given clip replaces the source's clip, so later calls without an argument replay it.
    /// </summary>
    public void PlayAudio(AudioClip audioClip = null)
    {
        if (_audioSource != null)
        {
            if (audioClip != null)
            {
                _audioSource.clip = audioClip;
            }
            _audioSource.Play();
        }
    }
    public void PlayAudios()
    {
        if (_audioSources != null)
        {
            foreach (var item in _audioSources)
            {
                item.Play();
            }
        }
    }
    /// <summary>
    /// PlayOneShot layers the clip over current playback and leaves the source's clip unchanged.
    /// </summary>
    public void PlayOneShotAudio(AudioClip audioClip)
    {

        if (_audioSource != null && audioClip != null)
        {
            _audioSource.PlayOneShot(audioClip);
        }
    }
    public void StopAudio()
    {
        _audioSource.Stop();
    }
    public void StopAudios()
    {
        foreach (var item in _audioSources)
        {
            item.Stop();
        }
    }

    public void ColliderEnable(bool enabel)
    {
        if (_collider != null)
        {
            _collider.enabled = enabel;
        }
    }

    public void PlayAnimation(AnimationClip animationClip = null)
    {
        if (_animation != null)
        {
            if (animationClip != null)
            {
                _animation.clip = animationClip;
            }
            _animation.Play();
        }
    }
    public void PlayAnimation(string triggerName)
    {
        if (_animator != null)
        {
            _animator.SetTrigger(triggerName);
        }
    }
    public void PlayAnimation(string triggerName, bool triggerActive)
    {
        if (_animator != null)
        {
            _animator.SetBool(triggerName, triggerActive);
        }
    }

    /// <summary>
    /// Reaches the scene's PlayerController through SceneSingelton, whose Instance is null until
    /// that controller calls InitSingelton.
    /// </summary>
    public void MakeNoize()
    {
        SceneSingelton<PlayerController>.Instance.MakeNoize(true);
    }
}
