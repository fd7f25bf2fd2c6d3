/*
 * Runs the loading screen's UI. Awake pauses the game by setting Time.timeScale to 0 and shows
 * only the progress bar. A coroutine copies an AsyncOperation's progress into the bar; when the
 * operation completes, it reveals the continue button and raises SceneLoadingFinishedEvent with a
 * null callback. Hide then switches to the tap prompt, and pressing continue restores the time
 * scale, fades out and unloads the Loading scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UI;

namespace Scene.UI
{
    [RequireComponent(typeof(FadeCanvas))]
    [RequireComponent(typeof(CanvasGroup))]
    public class LodingScreenUIController : MonoBehaviour
    {
        private FadeCanvas _fadeCanvas;

        [SerializeField]
        private Slider _progressBar;

        [SerializeField]
        private Button _continueBtn;

        [SerializeField]
        private GameObject _loadingImg;

        [SerializeField]
        private Text _tapTxt;

        [SerializeField]
        private LocalizatedText _tapLocalizated;

        /// <summary>
        /// Not changed in this class, so Hide takes the tap-prompt branch and leaves fading out to
        /// Continue.
        /// </summary>
        private bool _useTapToContinue = true;

        [SerializeField]
        private Action OnNeedHide;

        /// <summary>
        /// Created in Awake, so listeners can only be added after Awake has run.
        /// </summary>
        public UnityEvent<Action> SceneLoadingFinishedEvent;

        private void Awake()
        {
            SceneLoadingFinishedEvent = new CustomActionEvent();
            _fadeCanvas = GetComponent<FadeCanvas>();
            _tapTxt.text = _tapLocalizated.ToString();
            _continueBtn.onClick.AddListener(Continue);
            _continueBtn.gameObject.SetActive(false);
            _progressBar.gameObject.SetActive(true);
            _tapTxt.gameObject.SetActive(false);
            Time.timeScale = 0;
        }

        public void SetFadeSpeed(float speed)
        {
            _fadeCanvas.Speed = speed;
        }

        /// <summary>
        /// Restores normal time before fading; once the fade ends, the Loading scene is unloaded
        /// directly through SceneManager.
        /// </summary>
        private void Continue ()
        {
            Debug.LogWarning("Pressed continue");
            Time.timeScale = 1;

            _fadeCanvas.Out(true, new Action(() => 
            {
                SceneManager.UnloadSceneAsync(ScenesName.Loading.ToString());
            }));
            _continueBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// OnFadeIn is called without a null check, so callers must pass one.
        /// </summary>
        public void Shown(Action OnFadeIn)
        {
             _fadeCanvas.In(new Action(()=> 
             {
                 OnFadeIn();
             }));
        }

        public void AddProgress(AsyncOperation progress)
        {
            if (_progressBar != null && progress != null)
            {
                StartCoroutine(ChangeProgress(progress));
            }
        }

        /// <summary>
        /// With tap-to-continue, OnFadeOut is not called here, and the screen stays up until
        /// Continue.
        /// </summary>
        public void Hide(Action OnFadeOut)
        {
            if (!_useTapToContinue)
            {
                _fadeCanvas.Out(true, new Action(() => 
                { 
                    OnFadeOut(); 
                }));
            }
            else
            {
                _loadingImg.SetActive(false);
                _progressBar.gameObject.SetActive(false);
                _tapTxt.gameObject.SetActive(true);
            }

            if (_progressBar != null)
            {
                _progressBar.value = 100;
            }
        }


        /// <summary>
        /// Updates the bar once per frame until progress reaches 1, scaling it to the bar's 0 to
        /// 100 range; for example, 0.45 shows 45. The button and the event follow only if the
        /// operation also reports isDone.
        /// </summary>
        public IEnumerator ChangeProgress(AsyncOperation progress)
        {
            while (progress.progress < 1)
            {
                _progressBar.value = progress.progress * 100;
                yield return null;
            }

            if (progress.isDone)
            {
                _continueBtn.gameObject.SetActive(true);
                Debug.LogWarning("Finished loading level");
                SceneLoadingFinishedEvent.Invoke(null);
                yield return null;
            }
        }

    }
}
