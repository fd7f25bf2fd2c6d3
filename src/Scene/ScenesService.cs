/*
 * Static entry point that forwards scene requests to a replaceable IScenesLoader, a ScenesLoader
 * by default. Each method wraps the caller's callback, so the loader always receives a non-null
 * Action.
 */
using System;

namespace Scene
{
    public static class ScenesService
    { 
        private static IScenesLoader _scenesLoader = new ScenesLoader();

        /// <summary>
        /// Replaces the loader for every later call; call it before any request that should use the
        /// new loader.
        /// </summary>
        public static void Init(IScenesLoader scenesLoader)
        {
            _scenesLoader = scenesLoader;
        }

        public static void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            _scenesLoader.LoadScene(scene, loadingScreen, new Action(() =>
            {
               if(onLoadedCallback != null)
                {
                    onLoadedCallback();
                } 
            }));
        }


        public static void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            _scenesLoader.ReLoadScene(scene, loadingScreen, new Action(() =>
            {
                if (onLoadedCallback != null)
                {
                    onLoadedCallback();
                }
            }));
        }

        public static void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            _scenesLoader.UnLoadScene(scene, loadingScreen, new Action(() =>
            {
                if (onLoadedCallback != null)
                {
                    onLoadedCallback();
                }
            }));
        }
    }
}
