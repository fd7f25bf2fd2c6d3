/*
 * Runs the paid hint that points out the current quest's objects. The hint button shows only when
 * two flags are set: objects to find were announced through AvalibleFindObjects, and a rewarded
 * video is available, either loaded or granted at once when test settings turn ads off.
 * OnOpenTaskManager requests the chapter's hint ad, Outline shows it, and a watched ad asks the
 * quest system to use second sight. AddOutlineObj puts pointers on the objects it receives, each
 * held by that object's SecondSightHelper. Awake also sets up the ads system with an AdMob
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ads;
using QuestSystems;
using UnityStandardAssets.ImageEffects;

public class SecondSight : SceneSingelton<SecondSight>
{
    private bool _avalibleRewardVideo;
    /// <summary>
    /// Set when the quest announces objects and cleared when a hint is used or an object loses its
    /// outline, so a new quest stage must call AvalibleFindObjects again.
    /// </summary>
    private bool _avalibleFindObjects;
    /// <summary>
    /// Objects pointed at now; SetOutlineObjects keeps each one in the list only once.
    /// </summary>
    private List<GameObject> _objs = new List<GameObject>();
    
    private void Awake()
    {
        AdsSystem.Init(new AdMobController());
        Debug.Log(System.Threading.Thread.CurrentThread.ManagedThreadId);
        InitSingelton();
        DisableOutlining();
    }

    public void OnOpenTaskManager()
    {
        // With ads turned off by test settings, the video counts as available at once; the button
        // still waits for objects to find.
        if (SceneSingelton<SettingsTest>.Instance != null && !SceneSingelton<SettingsTest>.Instance.UseAdd)
        {
            Debug.LogWarning("Reward available");
            _avalibleRewardVideo = true;
            ActivateSecondSightButton();
        }
        else
        {
            Debug.LogWarning("Rewards gone disabled");
            _avalibleRewardVideo = false;
            DeactivateSecondSightButton(); 
            // The loading indicator stays on until OnRewardWatched hides it.
            SceneSingelton<UIController>.Instance.ActivateSecondSightLoading();
            if (SceneSingelton<QuestSystem>.Instance.CurrentChapterNumber == 1)
                AdsSystem.Reward.Request(RewardIds.HintI, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);   
            else if (SceneSingelton<QuestSystem>.Instance.CurrentChapterNumber == 2)
                AdsSystem.Reward.Request(RewardIds.HintII, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else if (SceneSingelton<QuestSystem>.Instance.CurrentChapterNumber == 3)
                AdsSystem.Reward.Request(RewardIds.HintIII, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);  
            else if (SceneSingelton<QuestSystem>.Instance.CurrentChapterNumber == 4)
                AdsSystem.Reward.Request(RewardIds.HintIV, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);  
            else if (SceneSingelton<QuestSystem>.Instance.CurrentChapterNumber == 5)
                AdsSystem.Reward.Request(RewardIds.HintV, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);
            else
                AdsSystem.Reward.Request(RewardIds.HintI, OnRewardLoaded, OnOpenReward, null, OnRewardWatched);   
        }
    }

    private void OnDestroy() 
    {
        AdsSystem.Reward.CancelRequest();
    }

    public void OnCloseTaskManager()
    {
    }

    public void Outline()
    {
        if (SceneSingelton<SettingsTest>.Instance != null && !SceneSingelton<SettingsTest>.Instance.UseAdd)
        {
            Debug.LogWarning("Test envirement second sight worked out");
            // In test mode the reward is granted directly, with no ad.
            OnRewardWatched();
            DeactivateSecondSightButton();
        }
        else
        {
            Debug.LogWarning("Non-test envirement second sight worked out");
            AdsSystem.Reward.Show();   
        }
    }

    void OnOpenReward()
    {
        Debug.Log("SS: opened ad");
        // Once the ad opens, that video is used up, so the button stays hidden until another load
        // succeeds.
        _avalibleRewardVideo = false;
        DeactivateSecondSightButton();   
    }

    private void OnRewardLoaded(bool result)
    {
        Debug.Log("Can use second sight: " + result);
        if (result)
        {
            _avalibleRewardVideo = true;
            ActivateSecondSightButton();
        }
        else
        {
            _avalibleRewardVideo = false;
            DeactivateSecondSightButton();
        }
    }

    void OnRewardWatched()
    {
        Debug.Log("SS: watched ad");
        // Clearing the flag keeps the button hidden until the quest announces objects again.
        _avalibleFindObjects = false;
        SceneSingelton<QuestSystem>.Instance.UseSecondSight();
        SceneSingelton<UIController>.Instance.DeactivateSecondSightLoading();
    }

    public void ActivateSecondSightButton()
    {
        if (_avalibleFindObjects && _avalibleRewardVideo)
        {
            SceneSingelton<UIController>.Instance.ActivateSecondSightButton();
        }
    }
    
    public void DeactivateSecondSightButton()
    {
        SceneSingelton<UIController>.Instance.DeactivateSecondSightButton();
    }

    /// <summary>
    /// Each object the current quest wants found gets a SecondSightHelper, and objects that already
    /// have one are skipped; SetOutlineObjects relies on that helper being present.
    /// </summary>
    public void AvalibleFindObjects()
    {
        _avalibleFindObjects = true;
        foreach (var obj in SceneSingelton<QuestSystem>.Instance.CurrentQuest.CurrentFindingObjs)
        {
            if (obj.GetComponent<SecondSightHelper>() == null)
            {
                obj.AddComponent<SecondSightHelper>();
            }
        }
        ActivateSecondSightButton();
    }

    /// <summary>
    /// Every object passed in must already carry a SecondSightHelper, since SetOutlineObjects hands
    /// the pointer to it directly.
    /// </summary>
    public void AddOutlineObj(List<GameObject> objs)
    {
        foreach (var obj in objs)
        {
            SetOutlineObjects(obj);
        }
    }

    /// <summary>
    /// Only the touched object loses its helper, but DisableOutlining then deletes the pointers on
    /// every listed object and the list is reset, so finding one object ends the whole hint.
    /// </summary>
    public void UnOutline(GameObject obj)
    {
        if (obj.GetComponent<SecondSightHelper>() != null)
        {
            obj.GetComponent<SecondSightHelper>().DestroyPointer();
            Destroy(obj.GetComponent<SecondSightHelper>());
            _avalibleFindObjects = false;
        }
        DisableOutlining();
        _objs = new List<GameObject>();
    }

    /// <summary>
    /// Only pointers are removed; the helpers stay on the objects, so those objects still react to
    /// later interaction.
    /// </summary>
    public void DisableOutlining()
    {
        foreach (var obj in _objs)
        {
            if (obj.GetComponent<SecondSightHelper>() != null)
            {
                obj.GetComponent<SecondSightHelper>().DestroyPointer();
            }
        }
    }

    private void SetOutlineObjects(GameObject obj)
    {
        if (_objs.Contains(obj))
            return;

        _objs.Add(obj);
        var pointer = SceneSingelton<PointersController>.Instance.CreatePointer(obj);
        obj.GetComponent<SecondSightHelper>().AddPointer(pointer);
    }
}
