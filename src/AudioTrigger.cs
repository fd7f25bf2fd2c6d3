/*
 * Plays one clip through a MonoHelper bound in Awake when something tagged Player enters the
 * trigger or Play is called.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{
    [SerializeField] private AudioClip _audioClip;
    [SerializeField] private bool _playOnce;
    private bool _played;
    private MonoHelper _monoHelper = new MonoHelper();

    private void Awake()
    {
        _monoHelper.Init(gameObject);
    }

    public void Play()
    {
        // When _playOnce is false the flag is reset here, so every call plays; when it is true,
        // only the first call plays.
        if (!_playOnce)
            _played = false;

        if (!_played)
        {
            _played = true;
            _monoHelper.PlayAudio(_audioClip);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            Play();
        }
    }
}
