// Stand-in for Unity's rendering and animation components: plain state, nothing is drawn or animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Font : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : default;
        public void SetColor(string name, Color value) => _colors[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0;
        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material _sharedMaterial;

        public bool enabled { get => _enabled; set => _enabled = value; }
        public Material sharedMaterial { get => _sharedMaterial; set => _sharedMaterial = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }

    /// <summary>A pinhole camera with a 60 degree vertical field of view over the Screen size.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float _fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FrameLoop.FindAll(typeof(Camera)))
                {
                    var camera = (Camera)c;
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        private float TanHalf => (float)Math.Tan(_fieldOfView * Mathf.Deg2Rad / 2);
        private static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(p.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var x = p.x / (p.z * TanHalf * Aspect);
            var y = p.y / (p.z * TanHalf);
            return new Vector3((x + 1) / 2 * Screen.width, (y + 1) / 2 * Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var x = (pos.x / Screen.width * 2 - 1) * TanHalf * Aspect;
            var y = (pos.y / Screen.height * 2 - 1) * TanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] private float _scaleFactor = 1;

        public float scaleFactor { get => _scaleFactor; set => _scaleFactor = value; }
    }

    public class CanvasGroup : Component
    {
        [SerializeField] private float _alpha = 1;

        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    /// <summary>Keeps its parameters; triggers stay set, as no state machine consumes them.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly HashSet<string> _triggers = new HashSet<string>();

        public float speed { get; set; } = 1;

        public void SetTrigger(string name) => _triggers.Add(name);
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => _triggers.Contains(name) || (_bools.TryGetValue(name, out var b) && b);
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Always zero, so isPlaying turns false as soon as Play returns; Unity gives the clip's
        /// length in seconds.
        /// </summary>
        public float length => 0;
    }

    public class AnimationState
    {
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1;
    }

    /// <summary>Legacy animation: Play starts the clip, which plays for its length (blank clips: none).</summary>
    public class Animation : Behaviour
    {
        [SerializeField] private AnimationClip _clip;
        [SerializeField] private bool _playAutomatically = true;
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private double _playedAt = double.NegativeInfinity;

        public AnimationClip clip { get => _clip; set => _clip = value; }
        public bool playAutomatically { get => _playAutomatically; set => _playAutomatically = value; }
        public bool isPlaying => _clip != null && Time.realtime - _playedAt < _clip.length;

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name creates a fresh state here, where Unity's indexer returns null
                // for a state the Animation does not have.
                if (!_states.TryGetValue(name, out var state)) _states[name] = state = new AnimationState();
                return state;
            }
        }

        public bool Play()
        {
            if (_clip == null) return false;
            _playedAt = Time.realtime;
            return true;
        }
    }
}
