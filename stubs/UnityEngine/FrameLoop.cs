// Stand-in for the Unity player loop. FrameLoop is the one API the engine does not have: the start and the
// tests call Frame/Run to play frames, and Reset between runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public const float DefaultDeltaTime = 1f / 30f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
        private static readonly List<(long frame, Action action)> _later = new List<(long, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static long _counter;
        private static int _threadId;
        internal static int suspend;

        /// <summary>Every line written through Debug since the last Reset.</summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>Exceptions thrown by engine-invoked messages and coroutines; Unity logs them and goes on.</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Stand-ins for outside services clear their own state here.</summary>
        internal static event Action OnReset;

        static FrameLoop() => Reset();

        /// <summary>Forgets every object, scene and timer. With keepSaves the PlayerPrefs, the data folders
        /// and the device settings stay, as they do when the app is started again.</summary>
        public static void Reset(bool keepSaves = false)
        {
            foreach (var go in _objects) go.destroyed = true;
            foreach (var c in _components) c.destroyed = true;
            _objects.Clear();
            _components.Clear();
            _behaviours.Clear();
            _pendingDestroy.Clear();
            while (_posted.TryDequeue(out _)) { }
            _later.Clear();
            suspend = 0;
            Log.Clear();
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            // A fixed seed after each reset, so runs repeat, where Unity seeds Random anew at each
            // start.
            Random.InitState(0);
            Physics.Reset();
            if (!keepSaves)
            {
                PlayerPrefs.DeleteAll();
                Application.Reset();
            }
            SceneManager.Reset();
            OnReset?.Invoke();
            _threadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new LoopContext());
        }

        /// <summary>Plays frames until the given game time (unscaled) has passed.</summary>
        public static void Run(float seconds, float deltaTime = DefaultDeltaTime)
        {
            var end = Time.realtime + seconds - deltaTime / 2;
            while (Time.realtime < end) Frame(deltaTime);
        }

        public static void Frames(int count, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        /// <summary>A touch on the screen at this position during the next frame (Input.GetMouseButtonDown(0)).</summary>
        public static void Touch(Vector3 screenPosition) => Input.Press(screenPosition);

        /// <summary>One frame: Start, Update, the services and posted work, coroutines, LateUpdate, trigger
        /// messages, destroys, then scene loads and unloads.</summary>
        public static void Frame(float deltaTime = DefaultDeltaTime)
        {
            _threadId = Thread.CurrentThread.ManagedThreadId;
            Time.Advance(deltaTime);
            Input.BeginFrame();

            RunStarts();
            foreach (var b in _behaviours.ToArray())
                if (b.started && Live(b)) Invoke(b, "Update");
            foreach (var c in _components.ToArray())
                if (c is ITicked ticked && Live(c)) Guard(ticked.Tick);

            RunPosted();
            foreach (var b in _behaviours.ToArray())
            {
                if (b.destroyed || !b.owner.activeInHierarchy) continue;
                foreach (var co in b.coroutines.ToArray())
                    if (Ready(co)) Step(co);
            }
            foreach (var b in _behaviours.ToArray())
                if (b.started && Live(b)) Invoke(b, "LateUpdate");

            // Trigger messages come after LateUpdate here, and no FixedUpdate is ever sent; Unity
            // sends triggers from its fixed physics step, before Update.
            Physics.UpdateTriggers(_components.OfType<Collider>().ToList());
            ProcessDestroys();
            SceneManager.ProcessOperations();
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs an action of a stand-in service a number of frames later, on the loop's thread.</summary>
        internal static void Later(Action action, int frames = 1) => _later.Add((Time.frameCount + frames, action));

        private static void RunPosted()
        {
            var due = _later.Where(l => l.frame <= Time.frameCount).ToList();
            _later.RemoveAll(l => l.frame <= Time.frameCount);
            foreach (var l in due) Guard(l.action);
            var count = _posted.Count;
            for (int i = 0; i < count && _posted.TryDequeue(out var work); i++) Guard(() => work.callback(work.state));
        }

        private static void RunStarts()
        {
            while (true)
            {
                var pending = _behaviours.Where(b => !b.started && b.awoken && Live(b)).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (b.started || !Live(b)) continue;
                    b.started = true;
                    Invoke(b, "Start");
                }
            }
        }

        private static bool Live(Component c) => !c.destroyed && c.live && c.owner.activeInHierarchy;

        #region Objects

        internal static void Register(GameObject go)
        {
            go.sceneRecord = SceneManager.CreationScene;
            _objects.Add(go);
        }

        internal static void Register(Component c)
        {
            c.index = ++_counter;
            _components.Add(c);
            if (c is MonoBehaviour b)
            {
                int order = Order(b.GetType());
                int at = _behaviours.FindIndex(x => Order(x.GetType()) > order);
                if (at < 0) _behaviours.Add(b); else _behaviours.Insert(at, b);
            }
        }

        internal static void Replace(Component old, Component replacement)
        {
            var at = _components.IndexOf(old);
            if (at >= 0) _components[at] = replacement;
            old.destroyed = true;
        }

        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();

        private static int Order(Type type)
        {
            if (!_orders.TryGetValue(type, out var order))
            {
                order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                _orders[type] = order;
            }
            return order;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (var go in _objects.ToArray()) if (!go.destroyed && go.activeInHierarchy) yield return go;
                yield break;
            }
            foreach (var c in _components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c) && c.owner.activeInHierarchy) yield return c;
        }

        internal static IEnumerable<GameObject> Roots(SceneManager.SceneRecord scene) =>
            _objects.Where(go => !go.destroyed && go.transform.parentTransform == null && go.sceneRecord == scene).ToList();

        #endregion

        #region Activation

        /// <summary>Sends Awake/OnEnable or OnDisable down the hierarchy when its active state changed.</summary>
        internal static void ApplyActivation(GameObject go, bool wasActive)
        {
            var now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go.Descendants(false).SelectMany(g => g.components).ToList());
            else Deactivate(go.Descendants(true).SelectMany(g => g.components).ToList());
        }

        internal static void Activate(List<Component> list)
        {
            if (suspend > 0) return;
            foreach (var c in list.OrderBy(c => Order(c.GetType())).ThenBy(c => c.index).ToList())
            {
                if (c.destroyed || !c.owner.activeInHierarchy) continue;
                if (!c.awoken)
                {
                    c.awoken = true;
                    Invoke(c, "Awake");
                }
                if (c.destroyed || !c.owner.activeInHierarchy || c.live || !c.IsEnabled) continue;
                c.live = true;
                Invoke(c, "OnEnable");
            }
        }

        private static void Deactivate(List<Component> list)
        {
            foreach (var c in list)
            {
                if (c is MonoBehaviour b) b.StopAllCoroutines();
                if (!c.live) continue;
                c.live = false;
                Invoke(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.owner.activeInHierarchy) return;
            if (b.enabledFlag && !b.live)
            {
                b.live = true;
                Invoke(b, "OnEnable");
            }
            else if (!b.enabledFlag && b.live)
            {
                b.live = false;
                Invoke(b, "OnDisable");
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            _pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (_pendingDestroy.Count > 0)
            {
                var batch = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = go.Descendants(true).ToList();
                foreach (var c in all.SelectMany(g => g.components).ToList())
                {
                    if (c is MonoBehaviour b) b.StopAllCoroutines();
                    if (!c.live) continue;
                    c.live = false;
                    Invoke(c, "OnDisable");
                }
                foreach (var c in all.SelectMany(g => g.components).ToList())
                {
                    if (c.awoken) Invoke(c, "OnDestroy");
                    Forget(c);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    _objects.Remove(g);
                }
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour b) b.StopAllCoroutines();
                if (component.live)
                {
                    component.live = false;
                    Invoke(component, "OnDisable");
                }
                if (component.awoken) Invoke(component, "OnDestroy");
                component.owner.components.Remove(component);
                Forget(component);
            }
            else obj.destroyed = true;
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            c.live = false;
            _components.Remove(c);
            if (c is MonoBehaviour b) _behaviours.Remove(b);
        }

        #endregion

        #region Messages and coroutines

        /// <summary>Calls a message found by name, private or public, on the component's class or a base class.</summary>
        internal static void Invoke(Component c, string message, object argument = null)
        {
            var method = Find(c.GetType(), message, argument == null ? 0 : 1);
            if (method == null) return;
            Guard(() => method.Invoke(c, argument == null ? null : new[] { argument }));
        }

        private static MethodInfo Find(Type type, string message, int parameters)
        {
            if (_messages.TryGetValue((type, message), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == parameters);
                if (found != null) break;
            }
            _messages[(type, message)] = found;
            return found;
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Errors.Add(inner);
                Debug.LogException(inner);
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.done || co.lastFrame >= Time.frameCount) return false;
            if (co.waitFor != null) return co.waitFor.done;
            if (co.resumeTime >= 0) return Time.scaled >= co.resumeTime - 1e-6;
            if (co.resumeRealtime >= 0) return Time.realtime >= co.resumeRealtime - 1e-6;
            return true;
        }

        internal static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null;
            co.resumeTime = -1;
            co.resumeRealtime = -1;
            Guard(() =>
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
                // Any other yielded value, null included, resumes on the next frame; Unity gives
                // WaitForEndOfFrame and WaitForFixedUpdate their own timing.
                switch (co.routine.Current)
                {
                    case WaitForSeconds w: co.resumeTime = Time.scaled + w.seconds; break;
                    case WaitForSecondsRealtime r: co.resumeRealtime = Time.realtime + r.time; break;
                    case Coroutine nested: co.waitFor = nested; break;
                    case System.Collections.IEnumerator e: co.waitFor = co.owner.StartCoroutine(e); break;
                }
            });
            if (co.done) co.owner.coroutines.Remove(co);
        }

        #endregion

        private sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == _threadId)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>Built-in components that the loop moves every frame after Update (the navigation agents).</summary>
    internal interface ITicked
    {
        void Tick();
    }

    public static class Time
    {
        internal static double scaled;
        internal static double realtime;
        internal static long frameCount;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)scaled;
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            scaled = 0;
            realtime = 0;
            frameCount = 0;
            deltaTime = 0;
            unscaledDeltaTime = 0;
            timeScale = 1;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            // Not capped here, where Unity limits deltaTime to Time.maximumDeltaTime on long
            // frames.
            deltaTime = dt * timeScale;
            scaled += deltaTime;
            // Real time moves only by each frame's step, not by the wall clock as in Unity, so
            // WaitForSecondsRealtime and audio lengths count played frames.
            realtime += dt;
        }
    }
}
