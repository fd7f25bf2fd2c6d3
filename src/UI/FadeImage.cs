/*
 * Fades the alpha of this object's Image, or of its Text when there is no Image, between zero and
 * the alpha captured in Awake. In and Out stop any fade running on this component before starting
 * a new one. Other components can start FadeOutCorutine and FadeInCorutine themselves, as
 * FadeAnimation and ScreenFader do. Those fades then run on the caller and are not stopped by In
 * or Out. Reset restores the captured color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class FadeImage : MonoBehaviour
    {
        private UnityEngine.Color32 _startColor;
        private Image _thisImage;
        private Text _thisText;

        private bool _fadeImage = true;

        private void Awake()
        {
            _thisImage = GetComponent<Image>();
            _thisText = GetComponent<Text>();
            if (_thisImage == null) _fadeImage = false;

            // Color32 keeps channels as bytes from 0 to 255, hence the later division by 255f.
            _startColor = _fadeImage ? _thisImage.color : _thisText.color;
        }

        public void Reset()
        {
            if (_fadeImage)
            {
                _thisImage.color = _startColor;
            }
            else
            {
                _thisText.color = _startColor;
            }
        }

        public void In(float speed = 1, Action callback = null)
        {
            StopAllCoroutines();
            StartCoroutine(FadeInCorutine(speed, callback));
        }

        public void Out(float speed = 1, Action callback = null)
        {
            StopAllCoroutines();
            StartCoroutine(FadeOutCorutine(speed, callback));
        }



        public IEnumerator FadeOutCorutine(float speed, Action callback)
        {
            // Fading out starts from the saved alpha, not the current one; with alpha 255 and
            // speed 1, it takes about one second.
            float i = _startColor.a / 255f;
            while (i > 0)
            {
                i -= Time.unscaledDeltaTime * speed;
                if(_fadeImage)
                {
                    // Only alpha changes; inside each branch, the ternaries pick red, green and
                    // blue from the component being faded.
                    _thisImage.color = new Color(_fadeImage ? _thisImage.color.r : _thisText.color.r, _fadeImage ? _thisImage.color.g : _thisText.color.g, _fadeImage ? _thisImage.color.b : _thisText.color.b, i);
                }
                else
                {
                    _thisText.color = new Color(_fadeImage ? _thisImage.color.r : _thisText.color.r, _fadeImage ? _thisImage.color.g : _thisText.color.g, _fadeImage ? _thisImage.color.b : _thisText.color.b, i);
                }
                yield return null;
            }

            if (callback != null) callback();
        }

        public IEnumerator FadeInCorutine(float speed, Action callback)
        {
            float i = 0;
            // Fading in always restarts from 0 and stops once the saved alpha is reached, possibly
            // overshooting by one frame's step.
            while (i < _startColor.a / 255f)
            {
                i += Time.unscaledDeltaTime * speed;
                if(_fadeImage)
                {
                    _thisImage.color = new Color(_fadeImage ? _thisImage.color.r : _thisText.color.r, _fadeImage ? _thisImage.color.g : _thisText.color.g, _fadeImage ? _thisImage.color.b : _thisText.color.b, i);
                }
                else
                {
                    _thisText.color = new Color(_fadeImage ? _thisImage.color.r : _thisText.color.r, _fadeImage ? _thisImage.color.g : _thisText.color.g, _fadeImage ? _thisImage.color.b : _thisText.color.b, i);
                }
                yield return null;
            }

            if (callback != null) callback();
        }
    }
}
