// Stand-in for Unity audio: sources keep their clip, volume and play state; nothing is heard. A mixer is a
// blank asset with a Master group and the floats set on it.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>A played clip plays for its length in real time, a looping one until Stop.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1;
        [SerializeField] private bool _loop;
        [SerializeField] private AudioMixerGroup _outputAudioMixerGroup;
        private bool _playing;
        private double _startedAt;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public bool loop { get => _loop; set => _loop = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => _outputAudioMixerGroup; set => _outputAudioMixerGroup = value; }
        public bool isPlaying => _playing && _clip != null && (_loop || Time.realtime - _startedAt < _clip.length);

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            _playing = true;
            _startedAt = Time.realtime;
        }

        public void Stop() => _playing = false;

        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly AudioMixerGroup _master = new AudioMixerGroup { name = "Master" };

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            "Master".StartsWith(subPath) ? new[] { _master } : new AudioMixerGroup[0];

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);
    }
}
