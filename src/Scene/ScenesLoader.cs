/*
 * Implements IScenesLoader on top of SimpleSceneManager by nesting callbacks. With a loading
 * screen, its scene is loaded and shown first; then the target scene is loaded or reloaded while
 * the screen tracks progress. After the load callback, the screen hides and its scene is unloaded.
 * Without a loading screen, the target is simply loaded, or unloaded and then reloaded.
 */
using System;

namespace Scene
{
    public class ScenesLoader : IScenesLoader
    {

        /// <summary>
        /// onLoadedCallback runs before the loading screen starts hiding.
        /// </summary>
        public void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            if (loadingScreen != null)
            {
                SimpleSceneManager.LoadAdditively(loadingScreen.Scene.ToString(), () =>
                {
                    loadingScreen.Shown(() =>
                    {
                        SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                        {
                            if (onLoadedCallback != null)
                            {
                                onLoadedCallback();
                            }

                            loadingScreen.Hide(() =>
                            {
                                SimpleSceneManager.Unload(loadingScreen.Scene.ToString());
                            });
                        });

                        // Runs right after LoadAdditively registers the operation and before the
                        // load completes, so GetLoadingAsyncOperation still finds it. Called
                        // earlier, it would get null and the UI would track no progress.
                        loadingScreen.AddProgress(SimpleSceneManager.GetLoadingAsyncOperation(scene));
                    });
                });
            }
            else
            {
                SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                {
                    if (onLoadedCallback != null)
                    {
                        onLoadedCallback();
                    }
                });
            }
        }

        public void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            if (loadingScreen != null)
            {
                SimpleSceneManager.LoadAdditively(loadingScreen.Scene.ToString(),() =>
                {
                    loadingScreen.Shown(() =>
                    {
                        // The reload starts only from the unload callback, so the scene is fully
                        // gone before it loads again.
                        SimpleSceneManager.Unload(scene.ToString(), () =>
                        {
                            SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                            {
                                if (onLoadedCallback != null)
                                {
                                    onLoadedCallback();
                                }

                                loadingScreen.Hide(() =>
                                {
                                    SimpleSceneManager.Unload(loadingScreen.Scene.ToString());
                                });
                            });

                            loadingScreen.AddProgress(SimpleSceneManager.GetLoadingAsyncOperation(scene));
                        });
                    });
                });
            }
            else
            {
                SimpleSceneManager.Unload(scene.ToString(), () =>
                {
                    SimpleSceneManager.LoadAdditively(scene.ToString(), () =>
                    {
                        if (onLoadedCallback != null)
                        {
                            onLoadedCallback();
                        }
                    } );
                });
            }
        }

        /// <summary>
        /// onLoadedCallback fires once Unity reports the unload complete.
        /// </summary>
        public void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null)
        {
            SimpleSceneManager.Unload(scene.ToString(), () =>
            {
                if (onLoadedCallback != null)
                {
                    onLoadedCallback();
                }
            });
        }
    }
}
