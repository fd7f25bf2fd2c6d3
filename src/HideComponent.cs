/*
 * Lets one player hide in a piece of furniture. Hide records the player transform, closes the door
 * animation, makes the collider a trigger and tells that player's PlayerController to hide here;
 * UnHide reverses each step. _hidedSome guards both methods, so a second Hide while occupied and
 * an UnHide while empty do nothing. Each hide also stores this furniture type in PlayerPrefs
 * toward the InvisibleMan achievement.
 */
using UnityEngine;

[RequireComponent(typeof(ActivateViaFuse))]
public class HideComponent : MonoBehaviour
{
    [SerializeField] Transform _hideInPoint;
    [SerializeField] Transform _HideOutPoint;

    Transform _hidedTransform;

    bool _hidedSome;
    Collider _collider;
    [SerializeField] Animator _bad;
    [SerializeField] HidenObjectName _hidenName;

    MonoHelper _monoHelper = new MonoHelper();

    public Transform HideInPoint {get{return _hideInPoint;}}
    public Transform HideOutPoint {get{return _HideOutPoint;}}
    public bool HidedSome {get{return _hidedSome;}}
    [SerializeField]
    public HidenObjectName HidenName {
        get
        {
            return _hidenName;
        }
    }

    private void Start()
    {
        _collider = GetComponent<Collider>();
        _monoHelper.Init(gameObject);
    }

    public void DoorAnim(bool close, float speed = 1f)
    {
        // When the helper holds no Animator, the door animation is skipped; otherwise speed scales
        // its playback.
        if (_monoHelper._animator == null)
            return;
        _monoHelper._animator.speed = speed;
        _monoHelper.PlayAnimation("Hide", close);
    }

    public void BadAnim(float speed = 1f)
    {
        // _bad is optional; without it no "Up" trigger is sent.
        if (_bad == null)
            return;

        _bad.speed = speed;
        _bad.SetTrigger("Up");
    }

    public void Hide(Transform hide)
    {
        if (_hidedSome)
            return;

        _hidedTransform = hide;
        DoorAnim(true);
        // A trigger collider no longer blocks movement, so the object stops colliding while
        // someone hides in it; UnHide turns this back.
        _collider.isTrigger = true;
        // The hiding transform must carry a PlayerController, and UnHide needs it again later.
        _hidedTransform.GetComponent<PlayerController>().Hide(this);
        _hidedSome = true;
        CheckAchievemnt();
    }

    void CheckAchievemnt()
    {
        // Progress is counted only until the achievement is complete.
        if (!CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.GetAchiementCompletness(Achievements.AchievementID.InvisibleMan))
        {
            // The key persists across sessions, so hiding in the same type again does not raise
            // the count.
            PlayerPrefs.SetInt(_hidenName.ToString(), 1);
            // The count is how many of Bad, Table and Shelf have ever been used; for example,
            // hiding in a table after a shelf gives 2.
            int count = 0;
            if (PlayerPrefs.HasKey(HidenObjectName.Bad.ToString()))
                count++;
            if (PlayerPrefs.HasKey(HidenObjectName.Table.ToString()))
                count++;
            if (PlayerPrefs.HasKey(HidenObjectName.Shelf.ToString()))
                count++;
            CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.ChangeCompletness(Achievements.AchievementID.InvisibleMan, count);
        }
    }

    public void UnHide()
    {
        if (!_hidedSome)
            return;
        
        DoorAnim(false);
        _hidedTransform.GetComponent<PlayerController>().UnHide();
        // Clearing the reference and the flag readies the object for the next Hide.
        _hidedTransform = null;
        _hidedSome = false;
        _collider.isTrigger = false;
    }
}
