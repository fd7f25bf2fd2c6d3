// Stand-in for UnityEngine.SceneManagement: scenes load empty (there are no scene files); the objects created
// while a scene's sceneLoaded handlers run belong to that scene.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Has no allowSceneActivation or priority, unlike Unity's AsyncOperation, so nothing can hold
    /// a load back once its frames are counted down.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public event System.Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        private readonly SceneManager.SceneRecord _record;

        internal Scene(SceneManager.SceneRecord record) { _record = record; }

        public string name => _record?.name;
        public bool isLoaded => _record != null && _record.loaded;
    }

    public static class SceneManager
    {
        /// <summary>Frames an asynchronous load takes before its scene is there.</summary>
        private const int LoadFrames = 3;

        internal sealed class SceneRecord
        {
            public string name;
            public bool loaded = true;
        }

        private sealed class Operation
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public int framesLeft;
            public AsyncOperation async;
        }

        private static readonly List<SceneRecord> _loaded = new List<SceneRecord>();
        private static readonly List<Operation> _operations = new List<Operation>();
        private static SceneRecord _active;
        private static SceneRecord _dontDestroy;
        private static SceneRecord _filling;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>The scene new objects go to: the one whose sceneLoaded handlers run, else the active one.</summary>
        internal static SceneRecord CreationScene => _filling ?? _active;

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            _loaded.Clear();
            _operations.Clear();
            _filling = null;
            _dontDestroy = new SceneRecord { name = "DontDestroyOnLoad" };
            _active = new SceneRecord { name = "Start" };
            _loaded.Add(_active);
        }

        public static Scene GetSceneByName(string name) => new Scene(_loaded.FirstOrDefault(s => s.name == name));

        /// <summary>Loads at the end of the current frame, replacing every loaded scene.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            _operations.Add(new Operation { name = sceneName, mode = mode, framesLeft = 0, async = new AsyncOperation() });

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new Operation { name = sceneName, mode = mode, framesLeft = LoadFrames, async = new AsyncOperation() };
            _operations.Add(op);
            return op.async;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var record = _loaded.FirstOrDefault(s => s.name == sceneName);
            if (record == null)
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            if (_loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported.");
                return null;
            }
            var op = new Operation { name = sceneName, unload = true, async = new AsyncOperation() };
            _operations.Add(op);
            return op.async;
        }

        internal static void MoveToDontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.sceneRecord = _dontDestroy;
        }

        internal static void ProcessOperations()
        {
            foreach (var op in _operations.ToList())
            {
                if (op.unload)
                {
                    var record = _loaded.FirstOrDefault(s => s.name == op.name);
                    if (record != null) Unload(record);
                }
                else
                {
                    if (op.framesLeft-- > 0)
                    {
                        op.async.progress = 0.9f * (LoadFrames - op.framesLeft) / (LoadFrames + 1);
                        continue;
                    }
                    if (op.mode == LoadSceneMode.Single)
                        foreach (var record in _loaded.ToList()) Unload(record);
                    Load(op.name, op.mode);
                }
                _operations.Remove(op);
                op.async.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            // Any name loads, as an empty scene; Unity refuses a scene that is not in the build
            // settings and logs an error instead.
            var record = new SceneRecord { name = name };
            _loaded.Add(record);
            if (mode == LoadSceneMode.Single || _active == null) _active = record;
            // Unity logs nothing when a scene loads or unloads; this stub writes a line each time.
            Debug.Log("SceneManager: loaded " + name + " (" + mode + ")");
            var previous = _filling;
            _filling = record;
            try
            {
                if (sceneLoaded != null)
                    foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                        FrameLoop.Guard(() => handler(new Scene(record), mode));
            }
            finally
            {
                _filling = previous;
            }
        }

        private static void Unload(SceneRecord record)
        {
            foreach (var root in FrameLoop.Roots(record)) FrameLoop.DestroyNow(root);
            record.loaded = false;
            _loaded.Remove(record);
            if (_active == record) _active = _loaded.FirstOrDefault();
            Debug.Log("SceneManager: unloaded " + record.name);
            if (sceneUnloaded != null)
                foreach (UnityAction<Scene> handler in sceneUnloaded.GetInvocationList())
                    FrameLoop.Guard(() => handler(new Scene(record)));
        }
    }
}
