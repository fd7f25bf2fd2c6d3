// Stand-in for Unity's physics: colliders are boxes from their transform and size; raycasts return the nearest
// hit, and overlapping triggers send OnTriggerEnter/OnTriggerExit each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private bool _isTrigger;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual Vector3 LocalSize => Vector3.one;
        internal override bool IsEnabled => _enabled;

        internal bool Active => !destroyed && _enabled && owner.activeInHierarchy;

        /// <summary>The world box around the collider's eight corners.</summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            var half = LocalSize / 2;
            for (int i = 0; i < 8; i++)
            {
                var corner = LocalCenter + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                var p = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        internal bool HasBody => this is CharacterController || GetComponentInParent<Rigidbody>() != null;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private Vector3 _size = Vector3.one;

        public Vector3 center { get => _center; set => _center = value; }
        public Vector3 size { get => _size; set => _size = value; }

        internal override Vector3 LocalCenter => _center;
        internal override Vector3 LocalSize => _size;
    }

    public class CharacterController : Collider
    {
        [SerializeField] private float _height = 2;
        [SerializeField] private float _radius = 0.5f;
        [SerializeField] private Vector3 _center;

        public float height { get => _height; set => _height = value; }
        public float radius { get => _radius; set => _radius = value; }
        public Vector3 center { get => _center; set => _center = value; }

        internal override Vector3 LocalCenter => _center;
        internal override Vector3 LocalSize => new Vector3(_radius * 2, _height, _radius * 2);

        /// <summary>Moves the transform by the motion; nothing blocks it.</summary>
        public void Move(Vector3 motion)
        {
            if (enabled) transform.position += motion;
        }
    }

    /// <summary>
    /// An empty body with no velocity, mass or gravity, unlike Unity's Rigidbody; here it only
    /// marks a collider as having a body for trigger checks.
    /// </summary>
    public class Rigidbody : Component { }

    /// <summary>
    /// Holds only point and collider; Unity's RaycastHit also gives distance and normal.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        /// <summary>
        /// Both maxDistance and layerMask must be passed here, while Unity's Raycast overloads let
        /// them default.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest enabled collider on the mask's layers along the ray; colliders the ray starts in
        /// are not hit, triggers are.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = float.MaxValue;
            foreach (var c in FrameLoop.FindAll(typeof(Collider)))
            {
                var collider = (Collider)c;
                if (!collider.Active || (layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                collider.Bounds(out var min, out var max);
                if (Inside(origin, min, max)) continue;
                if (!Slab(origin, dir, min, max, out var t) || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { point = origin + dir * t, collider = collider };
            }
            return best < float.MaxValue;
        }

        private static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        private static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float tMin = 0, tMax = float.MaxValue;
            t = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            t = tMin;
            return true;
        }

        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => _touching.Clear();

        /// <summary>A trigger and another collider, one of them with a Rigidbody or a CharacterController,
        /// send OnTriggerEnter when their boxes start to overlap and OnTriggerExit when they stop.</summary>
        internal static void UpdateTriggers(List<Collider> colliders)
        {
            var now = new HashSet<(Collider, Collider)>();
            var active = colliders.FindAll(c => c.Active);
            for (int i = 0; i < active.Count; i++)
            {
                var a = active[i];
                a.Bounds(out var aMin, out var aMax);
                for (int j = i + 1; j < active.Count; j++)
                {
                    var b = active[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !(a.HasBody || b.HasBody)) continue;
                    b.Bounds(out var bMin, out var bMax);
                    if (aMax.x < bMin.x || bMax.x < aMin.x || aMax.y < bMin.y || bMax.y < aMin.y || aMax.z < bMin.z || bMax.z < aMin.z) continue;
                    now.Add((a, b));
                }
            }
            foreach (var pair in now)
                if (!_touching.Contains(pair)) Send(pair, "OnTriggerEnter");
            foreach (var pair in _touching)
                if (!now.Contains(pair) && pair.Item1.Active && pair.Item2.Active) Send(pair, "OnTriggerExit");
            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static void Send((Collider a, Collider b) pair, string message)
        {
            foreach (var m in pair.a.GetComponents<MonoBehaviour>()) FrameLoop.Invoke(m, message, pair.b);
            foreach (var m in pair.b.GetComponents<MonoBehaviour>()) FrameLoop.Invoke(m, message, pair.a);
        }
    }
}
