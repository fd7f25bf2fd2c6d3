/*
 * Coroutine helpers that change an AudioSource's volume by Time.deltaTime times speed each frame.
 * FadeOut stops the source once the volume reaches zero, and FadeIn starts it from zero and raises
 * it to the target; each then calls the optional callback. With speed 0.5, a fade from 1 to 0
 * takes about two seconds.
 */
using System;
using System.Collections;
using UnityEngine;

public static class AudioFade
{
    public static IEnumerator FadeOut(AudioSource audioSource, float speed, Action callback = null)
    {
        while (audioSource.volume > 0f)
        {
            audioSource.volume -= Time.deltaTime * speed;
            yield return null;
        }

        audioSource.Stop();

        if (callback != null)
        {
            callback();
        }
    }

    public static IEnumerator FadeIn(AudioSource audioSource, float speed, float volume, Action callback = null)
    {
        audioSource.volume = 0;
        audioSource.Play();

        while (audioSource.volume < volume)
        {
            audioSource.volume += Time.deltaTime * speed;
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }
}
