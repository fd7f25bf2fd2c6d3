/*
 * Animates a tappable target that repeatedly appears, runs for a few seconds and can be tapped to
 * kill it. On enable, the movement animator is parked on its RUN trigger at speed 0, and a run is
 * scheduled after a random 1–8 second wait. A run lasts 3 seconds unless a pointer-down kills it
 * first, and both outcomes freeze movement and schedule the next run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Tarakan : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] private Animator _movement;
    [SerializeField] private Animator _tarakan;
    [SerializeField] private AudioClip[] _smashs;

    private bool _isLive;
    private bool _isRun;

    private AudioSource _source;
    
    private void OnEnable()
    {
        RunDelay();
        InitializationPause();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Die();
    }

    private void Awake()
    {
        _source = GetComponent<AudioSource>();
    }

    private void InitializationPause()
    {
        _movement.SetTrigger("RUN");
        _movement.speed = 0;
    }

    private void RunDelay()
    {
        float time = Random.Range(1f, 8f);

        StartCoroutine(Delay(time, () => { RUN(); }));
    }

    private void Die()
    {
        if (!_isLive)
        {
            return;
        }

        _isLive = false;
        _source.PlayOneShot(_smashs[Random.Range(0, _smashs.Length)]);
        _tarakan.SetTrigger("DIE");
        _movement.speed = 0;

        // Stopping all coroutines cancels the pending 3-second end-of-run callback, so it cannot
        // call RunDelay a second time.
        StopAllCoroutines();
        RunDelay();
    }

    private void RUN()
    {
        _isLive = true;
        _movement.speed = Random.Range(0.8f, 1.2f);
        _tarakan.SetTrigger("RUN");
        _movement.SetTrigger("RUN");

        StartCoroutine(Delay(3, () => { _isLive = false; _movement.speed = 0; RunDelay(); }));
    }

    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback.Invoke();
    }
}
