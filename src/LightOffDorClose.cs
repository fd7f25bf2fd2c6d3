/*
 * When the player enters the trigger, plays a clip, interacts with the assigned door without
 * making noise, and shows a light image for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class LightOffDorClose : MonoBehaviour {
    [SerializeField] AudioClip _audioClip;
    [SerializeField] Image _light;
    [SerializeField] InvolveComponent _door;
    [SerializeField] bool _playOnce;
    bool _played;
    MonoHelper _monoHelper = new MonoHelper();
    private void Awake()
    {
        _monoHelper.Init(gameObject);

    }
    public void Play()
    {
        // Without _playOnce the flag is cleared on each call, so every entry replays; with it,
        // only the first call runs.
        if (!_playOnce)
        {
            _played = false ;
        }
        if (!_played)
        {
            _played = true;

            _monoHelper.PlayAudio(_audioClip);

            _door.Involve(false);
            _light.gameObject.SetActive(true);
            StartCoroutine(_monoHelper.Delay(() => 
            {
                _light.gameObject.SetActive(false);
            }, 2));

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
