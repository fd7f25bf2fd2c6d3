/*
 * Plays the intro story video in the current language, hiding the main menu and showing the video
 * canvas. PlayStory starts both video and audio. Either a timer of clip length plus a margin or
 * the cancel button ends playback through StopStory, which runs the stored callback once and
 * restores the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;

public class StoryController : MonoBehaviour
{
    [SerializeField] private VideoPlayer _videoPlayer;

    [SerializeField] private VideoClip _videoRu;
    [SerializeField] private VideoClip _videoEn;

    [SerializeField] private AudioSource _audioSoure;

    [SerializeField] private MainMenuUIController _mainMenuUIController;

    [SerializeField] private GameObject _canvas;

    [SerializeField] private Button _cancelBtn;

    [SerializeField] private AudioVoices _storyVoices;
    private Action _callback;

    private void Awake()
    {
        _cancelBtn.onClick.AddListener(StopStory);
    }

    public void PlayStory(Action callback)
    {
        if (!PlayerPrefs.HasKey("StoryWatched"))
            PlayerPrefs.SetInt("StoryWatched", 0);

        _mainMenuUIController.gameObject.SetActive(false);
        _canvas.SetActive(true);

        if (Localization.Instance.English)
            _videoPlayer.clip = _videoEn;
        else
            _videoPlayer.clip = _videoRu;

        // Routes audio track 0 of the clip to the AudioSource, so its volume can be set here.
        _videoPlayer.SetTargetAudioSource(0, _audioSoure);
        _videoPlayer.controlledAudioTrackCount = 1;

        _audioSoure.volume = 1;

        _videoPlayer.Play();
        _audioSoure.Play();

        _callback = callback;

        // VideoClip.length is in seconds as a double; the English clip waits one extra second and
        // the Russian clip waits 1.5.
        StartCoroutine(Delay(Localization.Instance.English ? (float)_videoEn.length + 1f : (float)_videoRu.length + 1.5f, () =>
        {
            StopStory();

        }));
    }

    private IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback?.Invoke();
    }

    public void StopStory()
    {
        if (_callback != null)
            _callback.Invoke();

        // Also cancels the pending timer after a manual cancel. When the timer itself calls in,
        // running the callback is its final step, so stopping it here loses nothing.
        StopAllCoroutines();
        _mainMenuUIController.gameObject.SetActive(true);

        _videoPlayer.Stop();
        _canvas.SetActive(false);

        _audioSoure.Stop();
        // Cleared so that a later StopStory cannot run the same callback again.
        _callback = null;
    }

}
