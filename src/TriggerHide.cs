/*
 * When the player enters the trigger, turns the player toward a target and runs a timed sequence.
 * After 0.35 s the door is toggled at triple animation speed without noise and a clip plays. The
 * speed returns to normal 0.5 s later, and the ghost scene plays 2 s after the toggle, 2.35 s
 * after entry.
 */
using UnityEngine;

public class TriggerHide : MonoBehaviour {
    [SerializeField] AudioClip _audioClip;
    [SerializeField] InvolveDoor _door;
    [SerializeField] GhostSceneController _ghostScene;
    [SerializeField] GameObject _target;
    [SerializeField] bool _playOnce;
    bool _played;
    MonoHelper _monoHelper = new MonoHelper();
    private void Awake()
    {
        _monoHelper.Init(gameObject);

    }
    public void Play()
    {
        if (!_playOnce)
        {
            _played = false;
        }
        if (!_played)
        {
            _played = true;

            SceneSingelton<PlayerController>.Instance.RotateTo(_target.transform.position, () => 
            {
            });

            StartCoroutine(Delay(0.35f, () =>
            {
                // Speed is read when OpenCloseDoor starts the animation, so the reset 0.5 s later
                // does not slow the running one.
                _door.ChangeSpeed(3);
                _door.Involve(false);
                _monoHelper.PlayAudio(_audioClip);
                StartCoroutine(Delay(0.5f, () =>
                {
                    _door.ChangeSpeed(1);
                }));
                StartCoroutine(Delay(2, () =>
                {
                    _ghostScene.Play();
                }));

            }));

        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            Play();
        }
    }

    System.Collections.IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
