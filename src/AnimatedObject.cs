/*
 * Plays an animator trigger and every configured clip as a one-shot, then destroys its own
 * GameObject 2.5 seconds later; a MonoHelper bound to this object in Awake does the animation,
 * audio and delay work.
 */
using UnityEngine;

public class AnimatedObject : MonoBehaviour
{
    [SerializeField] private string _trigger;
    [SerializeField] protected AudioClip[] _audioClips;
    [SerializeField] protected bool _playOnce;
    protected bool _played;
    protected MonoHelper _monoHelper = new MonoHelper();

    private void Awake()
    {
        _monoHelper.Init(gameObject);
    }

    public virtual void Play()
    {
        // Clearing the flag when replay is allowed means that only _playOnce objects ignore repeat
        // calls.
        if (!_playOnce)
            _played = false;

        if (!_played)
        {
            _played = true;
            _monoHelper.PlayAnimation(_trigger);
            foreach (AudioClip audioClip in _audioClips)
            {
                _monoHelper.PlayOneShotAudio(audioClip);
            }
            StartCoroutine(_monoHelper.Delay(() => Destroy(gameObject), 2.5f));
        }
    }
}
