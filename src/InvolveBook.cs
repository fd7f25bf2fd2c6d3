/*
 * Handles an interactable book. When involve permission is set, it advances the reading
 * achievements, plays the open animation and sound, disables its collider, and after
 * _involveCallbackDelay shows the book in the UI. Closing the UI plays the close animation and
 * sound and enables the collider again, so the book cannot be opened twice while it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Achievements;

public class InvolveBook : InvolveComponent
{
    [SerializeField] private string _animationTrigger = "Open";
    [SerializeField] private Book _book;
    [SerializeField] private float _involveCallbackDelay;
    [SerializeField] string _id = "Book-";
    [SerializeField] AchievementID _findAchievement = AchievementID.Literatemonster;
    [SerializeField] AchievementID _butchedBookAchievement = AchievementID.Pinkerton;
    private Quaternion _startRotation;
    private IEnumerator _rotateCorutine;

    private void Awake() 
    {
        Init(null, null, null, null);
        _startRotation = transform.rotation;    
    }

    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        if (_haveInvolvePermission)
        {
            SetAchievementProgress();
            MonoHelper.PlayAnimation(_animationTrigger);
            MonoHelper.PlayAudio();
            // The caller's callback runs at once, before the delayed UI.
            if (callback != null)
                callback();

            MonoHelper.ColliderEnable(false);
            StartCoroutine(MonoHelper.Delay(() => 
            {
                SceneSingelton<UIController>.Instance.ShownBook(_book, () =>
                {
                    MonoHelper.PlayAnimation(_animationTrigger, false);
                    MonoHelper.PlayAudio();
                    MonoHelper.ColliderEnable(true);
                });    
            }, _involveCallbackDelay));

            OnInvoledEvent();
        }
    }

    void SetAchievementProgress()
    {
        // Progress stops once the stored count reaches 7; for example, a key at 6 is raised to 7
        // and reported, and later reads change nothing.
        if (!PlayerPrefs.HasKey(_id) || PlayerPrefs.GetInt(_id) < 7)
        {
            // Default marks an achievement field as unused.
            if (_findAchievement != AchievementID.Default)
                CrossSceneSingelton<AchievementsSystem>.Instance.SetCompleted(_findAchievement);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the first read stores 1.
            PlayerPrefs.SetInt(_id, PlayerPrefs.GetInt(_id) + 1);
            if (_butchedBookAchievement != AchievementID.Default)
                CrossSceneSingelton<AchievementsSystem>.Instance.ChangeCompletness(_butchedBookAchievement, PlayerPrefs.GetInt(_id));
        }
    }

}
