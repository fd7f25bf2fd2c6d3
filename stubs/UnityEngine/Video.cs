// Stand-in for UnityEngine.Video: the player keeps its clip and play state; blank clips have no length.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length => 0;
    }

    public class VideoPlayer : Behaviour
    {
        [SerializeField] private VideoClip _clip;

        public VideoClip clip { get => _clip; set => _clip = value; }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isPlaying { get; private set; }
        internal AudioSource target;

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => target = source;
        public void Play() => isPlaying = _clip != null;
        public void Stop() => isPlaying = false;
    }
}
