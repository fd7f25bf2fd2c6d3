/*
 * Drives the main-menu progress panel: new game, continue, and restarting from a chapter. Enabling
 * the panel puts the chapter buttons into loading state, requests a rewarded ad, and starts a
 * five-second fallback that enables the buttons if no ad arrives. A chapter button click shows the
 * ad when it is loaded and starts the chapter once the ad is watched; otherwise the chapter starts
 * at once. Starting a chapter other than Continue clears the save and writes the earlier chapters
 * as done before the Loading scene opens.
 */
using Ads;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Analytics;

public class Progress : MonoBehaviour
{
    [SerializeField] private StoryController _storyController = null;

    [SerializeField] private Button _exitBtn = null;
    [SerializeField] private Button _newGameBtn = null;

    [SerializeField] private RestartChapterBtn[] _chapterBtns = null;
    [SerializeField] private RestartChapterBtn _chapterOneBtn = null;
    [SerializeField] private QualitySelector _quality = null;

    /// <summary>
    /// Chapter picked by the last ad-gated click; OnWatchedAd starts it.
    /// </summary>
    private ChapterNumber _loadChapter = ChapterNumber.Continue;

    private bool _loadButtonsReady = false;
    /// <summary>
    /// Set from the ad's load callback and reset to false on every enable; WhatchAd shows the ad
    /// only when this is true.
    /// </summary>
    private bool _videoLoaded = false;

    private IEnumerator ignoreLoading;

    private void Awake()
    {
        _exitBtn.onClick.AddListener(Hide);

        _newGameBtn.onClick.AddListener(NewGame);

        _quality.OnChangeQuality += UpdateBtnsStates;

        // Chapter one is wired straight to StartFromChapter, so it never waits for or shows an ad.
        _chapterOneBtn.OnUseBtnClick += StartFromChapter;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the save first. On the first run, when the StoryWatched key is absent, the story
    /// plays and the game loads in its completion callback; otherwise it loads at once.
    /// </summary>
    public void NewGame()
    {
        AnalyticsSystem.SendEvent("Use", "Main Menu Restart Game");
        ResetData();

        if (!PlayerPrefs.HasKey("StoryWatched"))
        {
            _storyController.PlayStory(() =>
            {
                LoadGame();
            });
        }
        else
        {
            LoadGame();
        }
    }

    /// <summary>
    /// Every button is deactivated first, because ActivateBtn and LoadingBtn only change buttons
    /// whose chapter is reached under the new quality; without this step, unreachable ones would
    /// keep their old state.
    /// </summary>
    private void UpdateBtnsStates()
    {
        SetToDeactivateBtns();

        if (AdsSystem.Reward.IsLoaded)
        {
            SetToActivateBtns();
        }
        else
        {
            SetToLoadingBtns();
        }
    }

    private void ContinueGame()
    {
        AnalyticsSystem.SendEvent("Use", "Main Menu Continue Btn");
        LoadGame();
    }

    /// <summary>
    /// Continue keeps the existing save and just loads it; every other chapter resets the save and
    /// writes the chapters before it as done.
    /// </summary>
    private void StartFromChapter(ChapterNumber chapter)
    {
        if (chapter == ChapterNumber.Continue)
        {
            ContinueGame();
            return;
        }

        AnalyticsSystem.SendEvent("Use", "Start From Chapter " + chapter.ToString());

        SetProgresTo(chapter);
        LoadGame();
    }

    private void ResetData()
    {
        SaveManagementHelper.ClearSave();
    }

    private void LoadGame()
    {
        // LoadScene runs in single mode by default, then UnloadSceneAsync is called for the main
        // menu by name.
        SceneManager.LoadScene(Scene.ScenesName.Loading.ToString());
        SceneManager.UnloadSceneAsync(Scene.ScenesName.MainMenu.ToString());
    }

    private void SetProgresTo(ChapterNumber chaper)
    {
        ResetData();
        SaveManagementHelper.SetProgress(chaper);
    }

    /// <summary>
    /// Buttons go to loading state before the ad request, so they stay in that state until either
    /// the load callback or the five-second fallback activates them.
    /// </summary>
    private void OnEnable()
    {
        Subscribe();

        SetToDeactivateBtns();
        SetToLoadingBtns();

        _videoLoaded = false;
        ignoreLoading = DelayedIgnoreLoading();
        StartCoroutine(ignoreLoading);
        AdsSystem.Reward.Request(string.Empty, (result) =>
        {
            Debug.LogWarning("OnLoaded callback worked out");
            OnLoadedAd(result);
        }, null, () =>
        {
            Debug.LogWarning("ad closed callback worked out");
            OnClosedAd();
        }, () =>
        {
            Debug.LogWarning("watched ad callback worked out");
            OnWatchedAd();
        });
    }

    private void Subscribe()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.OnUseBtnClick += WhatchAd;
        }

        _loadButtonsReady = true;
    }

    private void UnSubscribe()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.OnUseBtnClick -= WhatchAd;
        }
    }

    private void OnDisable()
    {
        // The pending ad request is cancelled and the chapter buttons are unsubscribed, so a
        // re-enable does not attach WhatchAd twice.
        AdsSystem.Reward.CancelRequest();
        UnSubscribe();
    }

    /// <summary>
    /// Fallback that enables the buttons after 5 seconds without an ad; OnEnable starts it.
    /// </summary>
    private IEnumerator DelayedIgnoreLoading()
    {
        yield return new WaitForSeconds(5);

        if (_videoLoaded == false)
        {
            ActivateBtns();
        }
    }

    private void CancelIgnoreLoading()
    {
        if (ignoreLoading != null)
        {
            StopCoroutine(ignoreLoading);
        }
    }

    /// <summary>
    /// Without a loaded ad the chapter starts directly through OnWatchedAd, so the buttons the
    /// fallback enabled still work.
    /// </summary>
    private void WhatchAd(ChapterNumber chapterNumber)
    {
        _loadChapter = chapterNumber;
        Debug.LogWarning("Continue from chapter " + chapterNumber);
        if (_videoLoaded == true && _loadButtonsReady == true)
        {
            AdsSystem.Reward.Show();
        }
        else
        {
            OnWatchedAd();
        }
    }

    private void OnLoadedAd(bool result)
    {
        // A false result is stored but leaves the fallback coroutine running, so the buttons still
        // activate after five seconds.
        _videoLoaded = result;

        if (result == true)
        {
            Debug.Log("OnLoadedAd worked out");
            CancelIgnoreLoading();
            ActivateBtns();
        }
    }

    private void ActivateBtns()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.ActivateBtn();
        }
    }

    private void OnWatchedAd()
    {
        Debug.Log("Start from " + _loadChapter);
        SetToLoadingBtns();
        // _loadChapter holds the last chapter clicked; if the watched callback arrives without a
        // click, Continue is started.
        StartFromChapter(_loadChapter);
    }

    private void OnClosedAd()
    {
        SetToLoadingBtns();
    }

    private void SetToLoadingBtns()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.LoadingBtn();
        }
    }

    private void SetToActivateBtns()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.ActivateBtn();
        }
    }

    private void SetToDeactivateBtns()
    {
        foreach (RestartChapterBtn btn in _chapterBtns)
        {
            btn.DeactivateBtn();
        }
    }
}
