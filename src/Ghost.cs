/*
 * Shows one ghost model by fading its shader alpha through ShaderAlphaFadeing and firing its
 * animator trigger. SetInMotion activates the object, waits _motionDelayTime, fires the trigger
 * and fades alpha from 0 up to _fadeAlpha. StopMotion fades back to 0 and deactivates the object
 * after _fadeOutTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ghost : MonoBehaviour
{
    private ShaderAlphaFadeing _alphaFadeing;
    private Animator _animator;
    
    [SerializeField] private string _animationStateName;
    [SerializeField] private float _motionDelayTime;

    [SerializeField] private float _fadeInTime = 1f;
    [SerializeField] private float _fadeOutTime = 1f;

    [SerializeField] private float _fadeAlpha = 0.6f;

    private void Awake()
    {
        _alphaFadeing = GetComponent<ShaderAlphaFadeing>();
        _animator = GetComponent<Animator>();
    }

    public void SetInMotion()
    {
        gameObject.SetActive(true);
        // A fade-out and its pending Disable from the last stop must not reach this scene.
        StopAllCoroutines();
        _alphaFadeing.SetAlpha(0f);
        StartCoroutine(Delay(_motionDelayTime, () => 
        {
            _animator.SetTrigger(_animationStateName);
            StartCoroutine(_alphaFadeing.FadeIn(_fadeInTime, 0f, _fadeAlpha));
        }));
    }

    public void StopMotion()
    {
            // The fade time works as a rate in ShaderAlphaFadeing: with the defaults, alpha falls
            // from 0.6 to 0 in about 0.6 seconds, while Disable runs at 1 second.
            StartCoroutine(_alphaFadeing.FadeOut(_fadeOutTime, _fadeAlpha, 0f));
            StartCoroutine(Delay(_fadeOutTime, () => 
            {
                Disable();
            }));
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        _alphaFadeing.SetAlpha(0f);
    }

    /// <summary>
    /// Runs callback once after the given time; StopAllCoroutines in SetInMotion also cancels it.
    /// </summary>
    IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
