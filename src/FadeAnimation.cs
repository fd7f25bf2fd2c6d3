/*
 * Makes a FadeImage on this object pulse, fading it out and then back in at Speed until stopped.
 * Enabling the object starts the loop. Disabling it stops the loop and restores the image's
 * starting color. Awake adds a FadeImage when the object lacks one.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class FadeAnimation : MonoBehaviour
{
    private FadeImage _fadeImage;
    public float Speed = 1;

    private bool _stop;

    private void Awake()
    {
        _fadeImage = GetComponent<FadeImage>();
        if (_fadeImage == null) _fadeImage = gameObject.AddComponent<FadeImage>();
    }

    IEnumerator PlayCorutine()
    {
        while(!_stop)
        {
            yield return StartCoroutine(_fadeImage.FadeOutCorutine(Speed, null));
            yield return StartCoroutine(_fadeImage.FadeInCorutine(Speed, null));
        }
    }
    void OnEnable()
    {
        Play();
    }
    void OnDisable()
    {
        Stop();
    }
    public void Play()
    {
        _stop = false;
        StartCoroutine(PlayCorutine());
    }

    public void Stop()
    {
        _stop = true;
        _fadeImage.Reset();
        StopAllCoroutines();
    }
}
