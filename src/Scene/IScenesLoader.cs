/*
 * Loads, reloads or unloads a scene by ScenesName, optionally through a loading screen, with an
 * optional callback when the operation is done.
 */
using System;

namespace Scene
{
    public interface IScenesLoader
    {
        void LoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);
        void ReLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);
        void UnLoadScene(ScenesName scene, ILoadingScreen loadingScreen = null, Action onLoadedCallback = null);
    }
}
