/*
 * Drives the screen-space effects for eye opening and closing and a pulsing noise-and-grain fear
 * effect. EyeAnim fires an animator trigger after an optional delay, while StartFearEffect and
 * StopFearEffect own a single looping coroutine that swings the grain intensity up and down.
 */
using System.Collections;
using UnityEngine;

public class EffectUIController : MonoBehaviour
{
    [SerializeField]
    private Animator _eyeAnimator;
    [SerializeField]
    private UnityStandardAssets.ImageEffects.NoiseAndGrain _noiseAndGrain;
    [SerializeField]
    private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration _vignette;

    [SerializeField]
    private GameObject _screen;
    private IEnumerator _fearEffectCorutine;

    private void Awake()
    {
        // The effect screen starts visible, and the grain stays off until a fear effect is
        // started.
        Show();
        _noiseAndGrain.enabled = false;
    }

    public void Show()
    {
        _screen.gameObject.SetActive(true);
    }

    public void Hide()
    {
        _screen.gameObject.SetActive(false);
    }

    public void EyeAnim(bool sleep, float speed = 1, float delay = 0)
    {
        // Speed is applied at once, even when the trigger itself waits for the delay.
        _eyeAnimator.speed = speed;
        StartCoroutine(Delay(delay, () =>
        {
            if (sleep)
                _eyeAnimator.SetTrigger("Sleep");
            else
                _eyeAnimator.SetTrigger("UnSleep");

        }));
    }

    public void StartFearEffect()
    {
        // The previous fear coroutine is stopped first, so two loops never push the intensity at
        // the same time.
        if (_fearEffectCorutine != null)
            StopCoroutine(_fearEffectCorutine);

        _fearEffectCorutine = FearEffectCorutine();
        _noiseAndGrain.enabled = true;
        _noiseAndGrain.generalIntensity = 0;
        StartCoroutine(_fearEffectCorutine);
    }

    public void StopFearEffect()
    {
        if (_fearEffectCorutine != null)
            StopCoroutine(_fearEffectCorutine);

        _noiseAndGrain.generalIntensity = 0;
        _noiseAndGrain.enabled = false;
    }

    private IEnumerator FearEffectCorutine()
    {
        float dir = 1.0f;
        while(true)
        {
            // Intensity changes by 12 per second: from 0 it reaches 6 after 0.5 s, turns, reaches
            // -6 after another second, so one full swing takes about 2 s; one frame's step can
            // overshoot the bounds slightly.
            _noiseAndGrain.generalIntensity += Time.deltaTime * 12 * dir;
            if (_noiseAndGrain.generalIntensity >= 6)
                dir = -1.0f;
            else if (_noiseAndGrain.generalIntensity <= -6)
                dir = 1.0f;

            yield return null;
        }
    }

    /// <summary>
    /// Waits in scaled time, so a timeScale of 0 holds the callback back.
    /// </summary>
    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
