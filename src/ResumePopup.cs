/*
 * Restart dialog for the main menu. A full restart clears saved chapter progress before loading
 * the game level, while the reward button restarts from the checkpoint after a rewarded ad, or for
 * free when no ad is loaded. Show refreshes the button from the ad's load state, a five-second
 * fallback enables the button if loading stalls, and OnDisable stops that fallback and cancels the
 * pending ad request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResumePopup : MonoBehaviour {

    [SerializeField] private GameObject _loadingGo;

    [SerializeField] private Button _restartBtn;
    [SerializeField] private Button _rewardBtn;

    [SerializeField] private LocalizatedSprite _rewardActive;
    [SerializeField] private LocalizatedSprite _rewardUnActive;

    [SerializeField] private Button _cancelBtn;

    private bool _videoLoaded;
    private IEnumerator ignoreLoading;

    private void Awake()
    {
        _restartBtn.onClick.AddListener(RestartGame);
        _rewardBtn.onClick.AddListener(RestartCheckPoint);
        _cancelBtn.onClick.AddListener(Hide);
    }

    /// <summary>
    /// If no ad has loaded after five seconds, the button is enabled anyway; because _videoLoaded
    /// stays false, a click then takes the free restart path.
    /// </summary>
    private IEnumerator DelayedIgnoreLoading()
    {
        yield return new WaitForSeconds(5); 
        if (!_videoLoaded) ActivateBtn();
    }

    private void CancelIgnoreLoading()
    {
        if (ignoreLoading != null)
            StopCoroutine(ignoreLoading);
    }

    private void OnDisable()
    {
        CancelIgnoreLoading();
        Ads.AdsSystem.Reward.CancelRequest();
    }

    private void RestartGame()
    {
        Analytics.AnalyticsSystem.SendEvent("Use", "Main Menu Restart Game");

        PlayerPrefs.DeleteKey("ChapterOne");
        PlayerPrefs.DeleteKey("ChapterTwo");
        PlayerPrefs.DeleteKey("ChapterThree");
        PlayerPrefs.DeleteKey("ChapterFourth");
        PlayerPrefs.DeleteKey("ChapterFive");

        PlayerPrefs.DeleteKey("ShownChaperBtn");

        LoadLevel();
    }

    private void OnWhatched()
    {
        Analytics.AnalyticsSystem.SendEvent("Use", "Main Menu Restart Chapter");
        // The level load waits 0.1 seconds; if this object is deactivated first, Unity stops the
        // coroutine and no load happens.
        StartCoroutine(Delay(0.1f, () =>
        {
            LoadLevel();

        }));
    }

    private void RestartCheckPoint()
    {

        if (_videoLoaded)
            Ads.AdsSystem.Reward.Show();
        else
        {
            OnWhatched();
            Analytics.AnalyticsSystem.SendEvent("Use", "Free Main Menu Restart Chapter");
        }
    }

    private void LoadLevel()
    {
        Scene.ScenesService.LoadScene(Scene.ScenesName.GameLevel, new Scene.LoadingScreen(), null);
        Scene.ScenesService.UnLoadScene(Scene.ScenesName.MainMenu, null, null);
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UptadeStates();
    }

    private void UptadeStates()
    {

        // With an ad ready, the button is active at once, the fallback is cancelled, and the
        // request only wires callbacks: DeactivateBtn as the third argument and OnWhatched, which
        // reloads the level, as the last.
        if (Ads.AdsSystem.Reward.IsLoaded)
        {
            ActivateBtn();
            CancelIgnoreLoading();
            _videoLoaded = true;
            Ads.AdsSystem.Reward.Request(string.Empty, null, DeactivateBtn, null, OnWhatched);
        }
        else
        {
            DeactivateBtn();

            _videoLoaded = false;
            ignoreLoading = DelayedIgnoreLoading();
            StartCoroutine(ignoreLoading);

            // Without a ready ad, the first callback's bool decides the state: true marks the
            // video loaded, enables the button and cancels the fallback, while false marks it
            // unloaded and disables the button.
            Ads.AdsSystem.Reward.Request(string.Empty,
                result =>
                {
                    if(result)
                    {
                        _videoLoaded = true;
                        ActivateBtn();
                        CancelIgnoreLoading();
                    }
                    else
                    {
                        _videoLoaded = false;
                        DeactivateBtn();
                    }

                }, () =>
                {
                    DeactivateBtn();
                }, null, 
                OnWhatched);
        }

    }

    private void DeactivateBtn()
    {
        // Disabling the Button component rather than the object keeps the button visible with the
        // inactive sprite while the loading indicator shows.
        _rewardBtn.enabled = false;

        _rewardBtn.image.sprite = _rewardUnActive.Sprite;

        _loadingGo.SetActive(true);
    }

    private void ActivateBtn()
    {
        _rewardBtn.enabled = true;
        _rewardBtn.image.sprite = _rewardActive.Sprite;

        _loadingGo.SetActive(false);
    }

    private IEnumerator Delay(float time, System.Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }

}
