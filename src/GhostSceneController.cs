/*
 * Plays a timed ghost scene: every child Ghost is set in motion along with the configured one-shot
 * audio, and after _sceneTime seconds all ghosts fade out while the audio source fades over one
 * second. The scene runs only when _useInChapter is "All" or has no PlayerPrefs key; otherwise
 * Play destroys this controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostSceneController : AnimatedObject
{
    private List<Ghost> _ghosts;
    [SerializeField] private float _sceneTime = 4f;
    [SerializeField] private string _useInChapter = "All";
    
    #region Mono Behaviour
    private void Awake() 
    {
        // The list is built once, and GetComponentsInChildren skips inactive children by default,
        // so ghosts must be active at Awake; Start then hides them.
        _ghosts = new List<Ghost>(GetComponentsInChildren<Ghost>());
        _monoHelper.Init(gameObject);    
    }

    private void Start() 
    {
        foreach (var ghost in _ghosts)
        {
            ghost.Disable();
        }
    }
    #endregion

    public override void Play()
    {   
        if (_useInChapter.Equals("All") || !PlayerPrefs.HasKey(_useInChapter))
        {
            // _played stays true until the delayed Stop, so calls during a running scene are
            // ignored.
            if (!_played)
            {
                _played = true;
                foreach (AudioClip audioClip in _audioClips)
                {
                    _monoHelper.PlayOneShotAudio(audioClip);
                }   
                foreach (var ghost in _ghosts)
                {
                    ghost.SetInMotion();
                }                
                StartCoroutine(_monoHelper.Delay(()=>
                {
                    Stop();
                    // After the scene ends, the flag is reset only when _playOnce is false, which
                    // allows the scene to replay.
                    if (_playOnce)
                        _played = true;
                    else
                        _played = false;
                }, _sceneTime));
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Stop()
    {
        StartCoroutine(AudioFade.FadeOut(_monoHelper._audioSource, 1f));
        foreach (var ghost in _ghosts)
        {
            ghost.StopMotion();
        }
    }
}
