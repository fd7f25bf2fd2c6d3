/*
 * Wraps the loading-screen UI. Constructing one fades the screen in, and once the fade is done it
 * starts loading the game level additively through SceneManager and passes the operation to the UI
 * progress bar. Shown and Hide look up the UI controller on first use and forward their callbacks,
 * allowing null ones.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Scene.UI;

namespace Scene
{
    public class LoadingScreen : ILoadingScreen
    {
        private LodingScreenUIController _uiController;
        private AsyncOperation loadingProcess;

        private bool _inited;

        /// <summary>
        /// The constructor itself starts the level load, so each new instance begins another
        /// additive load of GameLevel.
        /// </summary>
        public LoadingScreen()
        {
            _inited = false;
            Shown(new Action(() =>
            {
                loadingProcess = SceneManager.LoadSceneAsync(ScenesName.GameLevel.ToString(), LoadSceneMode.Additive);
                AddProgress(loadingProcess);
            }));
        }

        public ScenesName Scene { get { return ScenesName.Loading; } }

        /// <summary>
        /// Looks up the controller only once. A LodingScreenUIController must be in a loaded scene
        /// before the first Shown or Hide.
        /// </summary>
        private void Init()
        {
            if (!_inited)
            {
                _uiController = UnityEngine.Object.FindObjectOfType<LodingScreenUIController>();
                _uiController.SetFadeSpeed(3f);
                _inited = true;
            }
        }

        public void Shown(Action callback = null)
        {
            Init();
            _uiController.Shown(new Action(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            }));
        }

        public void AddProgress(AsyncOperation progress)
        {
            _uiController.AddProgress(progress);
        }

        public void Hide(Action callback = null)
        {
            Debug.Log("LOADING DONE. EVENT RECIEVED");
            Init();
            _uiController.Hide(new Action(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            }));
        }
    }
}
