/*
 * Fades a CanvasGroup's alpha between 0 and 1 at Speed per second of unscaled time, so fades still
 * run when Time.timeScale is 0. In activates the object first, and Out can deactivate it
 * afterwards. Each calls its optional callback when the fade ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class FadeCanvas : MonoBehaviour
    {
        private CanvasGroup _thisCanvasGroup;
        private bool _disableOnFadeOut;

        public float Speed = 2f;

        private void Awake()
        {
            _thisCanvasGroup = GetComponent<CanvasGroup>();
        }

        public void In(Action callback = null)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            StartCoroutine(FadeInCorutine(callback));
        }
        public void Out(bool disableOnFadeOut = true, Action callback = null)
        {
            StartCoroutine(FadeOutCorutine(callback));
            // Setting the flag after StartCoroutine still takes effect, because the coroutine
            // yields inside its loop before it reads the flag. The flag is shared, so a later Out
            // also changes it for an earlier fade still running.
            _disableOnFadeOut = disableOnFadeOut;
        }

        IEnumerator FadeOutCorutine(Action callback)
        {
            // With the default Speed of 2, a fade lasts about half a second; the alpha is pinned
            // afterwards because the loop stops short of the bound.
            for (float i = 1; i >= 0; i -= Speed * Time.unscaledDeltaTime)
            {
                _thisCanvasGroup.alpha = i;
                yield return null;
            }
            _thisCanvasGroup.alpha = 0;

            if (gameObject.activeSelf && _disableOnFadeOut)
            {
                gameObject.SetActive(false);
            }

            if (callback != null) callback();
        }

        IEnumerator FadeInCorutine(Action callback)
        {
            for (float i = 0; i <= 1; i += Speed * Time.unscaledDeltaTime)
            {
                _thisCanvasGroup.alpha = i;
                yield return null;
            }
            _thisCanvasGroup.alpha = 1;

            if (callback != null) callback();
        }
    }
}
