/*
 * Runs the checkpoint restart offered on game over. Unless test settings turn ads off, it hides
 * the restart button, requests the rewarded ad for the current chapter, and shows the button once
 * the ad loads; if nothing has loaded after five seconds, the button is shown anyway. ResumeGame
 * then shows the ad if one loaded and otherwise restarts for free. A watched ad, a free restart
 * and the test setting all end in OnRewardWatched, which closes the death panel and loads the
 * Loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Achievements;
using Analytics;
using Ads;

public class SaveGameProgress : SceneSingelton<SaveGameProgress>
{
    bool _videoLoaded;
    /// <summary>
    /// Holds the pending five-second fallback, so a new game over can cancel it before starting
    /// another.
    /// </summary>
    IEnumerator ignoreLoading;

    private void Awake() 
    {
        InitSingelton();
    }

    IEnumerator DelayedIgnoreLoading()
    {
        yield return new WaitForSeconds(5f);
        // If the ad loaded within five seconds, OnRewardLoaded has already shown the button.
        if (!_videoLoaded)
            ActivateRestartButton();
    }
    
    void CancelIgnoreLoading()
    {
        if (ignoreLoading != null)
            StopCoroutine(ignoreLoading);
    }

    public void OnGameOver()
    {
        AnalyticsSystem.StartSessionTimeEvent("Loading Restart Chapter Btn", true, false);
        // A scene without SettingsTest always takes the ad path.
        if (SceneSingelton<SettingsTest>.Instance != null && !SceneSingelton<SettingsTest>.Instance.UseAdd)
        {
            ActivateRestartButton();
        }
        else
        {
            DeactivateRestartButton();
            _videoLoaded = false;
            CancelIgnoreLoading();
            ignoreLoading = DelayedIgnoreLoading();
            StartCoroutine(ignoreLoading);
            // Chapters 2 to 5 each have their own checkpoint reward id; any other chapter,
            // including 1, uses the chapter II id.
            if (SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentChapterNumber == 2)
                AdsSystem.Reward.Request(RewardIds.CheckPointII, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else if (SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentChapterNumber == 3)
                AdsSystem.Reward.Request(RewardIds.CheckPointIII, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else if(SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentChapterNumber == 4)
                AdsSystem.Reward.Request(RewardIds.CheckPointIV, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else if (SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentChapterNumber == 5)
                AdsSystem.Reward.Request(RewardIds.CheckPointV, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else
                AdsSystem.Reward.Request(RewardIds.CheckPointII, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
        }
    }

    private void OnDestroy() 
    {
        AdsSystem.Reward.CancelRequest();
    }

    public void ResumeGame()
    {
        if (SceneSingelton<SettingsTest>.Instance != null && !SceneSingelton<SettingsTest>.Instance.UseAdd)
        {
            DeactivateRestartButton();
            OnRewardWatched();
        } else if (_videoLoaded)
        {
            // OnRewardWatched was passed as the reward callback in OnGameOver, so the restart
            // follows the ad.
            AdsSystem.Reward.Show();
        }
        else
        {
            // With no loaded ad the restart is granted without one and logged as a free checkpoint
            // use.
            OnRewardWatched();
            AnalyticsSystem.SendEvent("Use", "Free CheckPoint Restart " + SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentQuest);
        }
    }

    void OnOpenReward()
    {
        DeactivateRestartButton();
    }

    /// <summary>
    /// A failed load hides the button again, but the five-second fallback can still show it, and
    /// ResumeGame then restarts for free because _videoLoaded is false.
    /// </summary>
    private void OnRewardLoaded(bool result)
    {
        Debug.Log("Can save game progress: " + result);
        if (result)
        {
            _videoLoaded = true;
            ActivateRestartButton();
            AnalyticsSystem.EndSessionTimeEvent("Loading Restart Chapter Btn");
        }
        else
        {
            _videoLoaded = false;
            DeactivateRestartButton();
        }
    }

    void OnRewardWatched()
    {
        SceneSingelton<UIController>.Instance.DisableDeathPanel();
        SceneManager.LoadScene(Scene.ScenesName.Loading.ToString());
    }

    public void ActivateRestartButton()
    {
        SceneSingelton<UIController>.Instance.ActivateSaveGameButton();
    }

    public void DeactivateRestartButton()
    {
        SceneSingelton<UIController>.Instance.DeactivateSaveGameButton();
    }
}
