/*
 * Tracks additive scene loads and unloads by scene name, so a callback can run when Unity reports
 * that scene loaded or unloaded. The static constructor hooks SceneManager.sceneLoaded and
 * sceneUnloaded. LoadAdditively and Unload store a callback, and the hooks run and remove it.
 * Pending load operations are kept so progress can be queried until the scene finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scene
{
    public class SimpleSceneManager
    {
        /// <summary>
        /// Keyed by scene name, so only one pending entry can exist per name.
        /// </summary>
        private static Dictionary<string, Action> _unloadedSceneCallbacks;
        private static Dictionary<string, Action> _loadedSceneCallbacks;
        private static Dictionary<string, AsyncOperation> _sceneProgrees;

        static SimpleSceneManager()
        {
            _unloadedSceneCallbacks  = new Dictionary<string, Action>();
            _loadedSceneCallbacks    = new Dictionary<string, Action>();
            _sceneProgrees           = new Dictionary<string, AsyncOperation>();
            SceneManager.sceneLoaded += AdditiveSceneLoaded;
            SceneManager.sceneUnloaded += SceneUnloadComplete;
        }

        public static void LoadAdditively(string sceneName, Action callback = null)
        {
            Debug.Log("Loading " + sceneName);
            // Requesting a scene whose previous load is still pending throws ArgumentException
            // here, before the load starts.
            _loadedSceneCallbacks.Add(sceneName, callback);
            _sceneProgrees.Add(sceneName,SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive));
        }

        /// <summary>
        /// Fires for every scene Unity loads, including ones not started here; those find no
        /// matching key and are ignored.
        /// </summary>
        private static void AdditiveSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            if (_loadedSceneCallbacks.Count == 0)
            {
                return;
            }

            var doneScenes = new List<string>();
            foreach (var callback in _loadedSceneCallbacks)
            {
                if (callback.Key == scene.name)
                {
                    doneScenes.Add(callback.Key);
                }
            }

            // Removal happens after the loop because changing a Dictionary while enumerating it
            // throws. Each callback runs once its entry is gone, so it may request loads itself.
            if (doneScenes.Count > 0)
            {
                foreach (var doneScene in doneScenes)
                {
                    var callback = _loadedSceneCallbacks[doneScene];
                    _loadedSceneCallbacks.Remove(doneScene);
                    _sceneProgrees.Remove(doneScene);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// The callback is stored before the unload starts so the sceneUnloaded hook can find it.
        /// </summary>
        public static void Unload(string sceneName, Action callback = null)
        {
            Debug.Log("UnLoading " + sceneName);
            _unloadedSceneCallbacks.Add(sceneName, callback);
            SceneManager.UnloadSceneAsync(sceneName);
        }

        /// <summary>
        /// Besides running the callback, this also drops any progress entry kept under the same
        /// name.
        /// </summary>
        private static void SceneUnloadComplete(UnityEngine.SceneManagement.Scene scene)
        {
            if (_unloadedSceneCallbacks.Count == 0)
            {
                return;
            }

            var doneScenes = new List<string>();
            foreach (var callback in _unloadedSceneCallbacks)
            {
                if (callback.Key == scene.name)
                {
                    doneScenes.Add(callback.Key);
                }
            }

            if (doneScenes.Count > 0)
            {
                foreach (var doneScene in doneScenes)
                {
                    var callback = _unloadedSceneCallbacks[doneScene];
                    _unloadedSceneCallbacks.Remove(doneScene);
                    _sceneProgrees.Remove(doneScene);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when no load of that scene is pending; otherwise returns the operation's
        /// progress between 0 and 1.
        /// </summary>
        public static float GetLoadingProgress(ScenesName scene)
        {
            if (_sceneProgrees == null || _sceneProgrees.Count == 0 || !_sceneProgrees.ContainsKey(scene.ToString()))
            {
                return 0;
            }

            return _sceneProgrees[scene.ToString()].progress;
        }

        /// <summary>
        /// Returns null once the load has finished, because the loaded hook removes the entry.
        /// </summary>
        public static AsyncOperation GetLoadingAsyncOperation(ScenesName scene)
        {
            if (_sceneProgrees == null || _sceneProgrees.Count == 0 || !_sceneProgrees.ContainsKey(scene.ToString()))
            {
                return null;
            }

            return _sceneProgrees[scene.ToString()];
        }
    }
}
