/*
 * Loading screen tied to a scene, shown or hidden with optional callbacks, tracking async load
 * operations.
 */
using System;

namespace Scene
{
    public interface ILoadingScreen
    {
        ScenesName Scene { get; }
        void Shown(Action callback = null);
        void Hide(Action callback = null);
        void AddProgress(UnityEngine.AsyncOperation progress);
    }
}
