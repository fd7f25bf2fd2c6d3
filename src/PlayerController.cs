/*
 * Central player hub. In Awake it gathers the player's components, then turns PlayerInteraction's
 * events into UI buttons, voices and inventory changes and re-raises the pick-up, involve, hide
 * and trigger events for other listeners. It also applies difficulty settings, moves the player
 * into and out of hiding places, toggles the lamp and runs the death sequence when the enemy
 * reports a hit. Each frame it links sprinting to noise and breathing. Hide has to come before
 * UnHide, which reads the hiding place that Hide stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PlayerInteraction))]
[RequireComponent(typeof(FirstPersonController))]
[RequireComponent(typeof(PlayerAnimations))]
[RequireComponent(typeof(PlayerRotate))]
public class PlayerController : SceneSingelton<PlayerController>
{


    public event Action<InvolveComponent> OnInvolve;
    public event Action<PickUpComponent> OnPickUp;
    public event Action<HideComponent> OnHide;
    public event Action<bool> OnLampStateChanged;
    public event Action<EventTrigger> OnEventTriggerEnter;
    public event Action<EventTrigger> OnEventTriggerExit;

    private Transform _camera;
    /// <summary>
    /// Local camera offset captured in Awake. UnHide restores it after Hide has moved the camera to
    /// the hiding point.
    /// </summary>
    private Vector3 _cameraStartPoint;
    private PlayerInteraction _playerInteraction;
    private PlayerRotate _playerRotate;
    private HideComponent _hidenObject;
    private FirstPersonController _firstPersonController;
    private CharacterController _characterController;
    private PlayerAnimations _playerAnimations;
    private PlayerAudioController _playerAudioController;
    private PlayerFear _playerFear;
    /// <summary>
    /// Set through LampGassState; while true, SwitchLampState shows the needed item instead of
    /// switching the lamp.
    /// </summary>
    private bool _lampGassEmpty;
    private SpriteAnimationController _lampNecessary;
    private Achievements.AchievementsSystem _achievementsSystem;

    public bool LampActivated { get { return _playerAnimations.LampActive; } }
    public HideComponent HidenObject { get { return _hidenObject; } }
    public PlayerAudioController AudioController { get { return _playerAudioController; } }
    public PlayerFear PlayerFear { get { return _playerFear; } }
    /// <summary>
    /// Floor index from height: y from 1 to 4.5 inclusive gives 1, above 4.5 gives 2, and below 1
    /// gives 0. For example, y 3 is floor 1 and y 0.5 is floor 0. PlayerFear compares this value
    /// with the enemy's floor.
    /// </summary>
    public int InFloorCount
    {
        get
        {
            if (transform.position.y <= 4.5f && transform.position.y >= 1f)
                return 1;
            if (transform.position.y > 4.5f)
                return 2;

            return 0;
        }
        
    }

    void Awake()
    {
        InitSingelton();

        _achievementsSystem = CrossSceneSingelton<Achievements.AchievementsSystem>.Instance;
        _camera = GetComponentInChildren<Camera>().transform;
        _cameraStartPoint = _camera.localPosition;
        _playerInteraction = GetComponent<PlayerInteraction>();
        _firstPersonController = GetComponent<FirstPersonController>();
        _characterController = GetComponentInChildren<CharacterController>(true);
        _playerAnimations = GetComponent<PlayerAnimations>();
        _playerRotate = GetComponent<PlayerRotate>();
        _playerAudioController = GetComponent<PlayerAudioController>();
        _playerAnimations.OnLampStateChanged += LampStateChanged;
        _playerInteraction.OnInvolve += Involve;
        _playerInteraction.OnPickUp += PickUp;
        _playerInteraction.OnHide += Hiden;
        _playerInteraction.OnEventTriggerEnter += EventTriggerEnter;
        _playerInteraction.OnEventTriggerExit += EventTriggerExit;
        _playerInteraction.OnHaveIntaraction += HaveInteraction;
        _playerInteraction.OnInteractionLost += LostInteraction;
        _playerInteraction.OnNeedRequired += NeedRequired;
        _playerFear = GetComponent<PlayerFear>();

        // The lamp button starts hidden until FindLamp is called.
        LoseLamp();

        // Static subscription, removed again in OnDisable.
        SensitivityController.OnSensitivityChanged += OnSensitivityChanged;

        InitFromConfig();
    }

    public void TeleportToPoint(Transform point)
    {
        // The CharacterController is switched off during the move because an enabled one keeps its
        // own position and can undo a direct transform change. Its previous state is restored
        // rather than forced on.
        var characterControllerIsEnabled = _characterController.enabled;
        _characterController.enabled = false;
        transform.position = point.position;
        transform.rotation = point.rotation;
        _characterController.enabled = characterControllerIsEnabled;
    }

    private void OnSensitivityChanged(float value)
    {
        // Sensitivity is scaled by ten before reaching PlayerRotate, so 0.5 becomes a rotate speed
        // of 5.
        value *= 10;
        _playerRotate.ChangeRotateSpeed(value);
    }

    void Start()
    {
        // Subscribed in Start, after every object has run Awake; the fear check also begins here.
        EnemyController.Instance.OnHitPlayer += Death;

        _playerFear.StartCheckFear();
    }

    void Update()
    {
        if (_firstPersonController != null && _firstPersonController.enabled)
        {
            // Every frame at top speed reports noise to the enemy without vibration and asks for
            // breathing. PlayBreath ignores repeats, so only the first frame starts its 2 s delay.
            if (_firstPersonController.IsMaxSpeed == true)
            {
                MakeNoize(false);
                _playerAudioController.PlayBreath(2);
            }
            else
            {
                _playerAudioController.StopBreath();
            }
        }
        else
        {
            // Breathing also stops while movement is disabled, as during hiding or after death.
            _playerAudioController.StopBreath();
        }
    }

    void InitFromConfig()
    {
        // A complexity not listed here leaves interaction distance and speed at their component
        // defaults.
        switch(ComplexityController.Complexity)
        {
            case GameQuality.Normal:
                ChangeInteractionDistance(NormalGameComplexity.PlayerInteractionDistance);
                ChangeSpeed(NormalGameComplexity.PlayerSpeed);
                break;

            case GameQuality.Hard:
                ChangeInteractionDistance(HardGameComplexity.PlayerInteractionDistance);
                ChangeSpeed(HardGameComplexity.PlayerSpeed);
                break;

            case GameQuality.Insane:
                ChangeInteractionDistance(InsameGameComplexity.PlayerInteractionDistance);
                ChangeSpeed(InsameGameComplexity.PlayerSpeed);
                break;
        }
    }

    public void Death(DeathType deathType)
    {
        // Movement is disabled first, so Update stops breathing on the next frame and no more
        // sprint noise is sent.
        _firstPersonController.enabled = false;

        // KillOnFloor skips the death animation; FearStatue starts it after 1 s instead of at once,
        // and closes the eyes after 1.25 s instead of 0.25 s.
        if (deathType != DeathType.KillOnFloor)
        {
            _playerAnimations.Death(deathType == DeathType.FearStatue ? 1 : 0);
        }

        if(_playerAnimations.LampActive)
        {
            _playerAnimations.DeactivateLamp();
        }

        VibrateController.Instance.Vibrate();

        UIController.Instance.EyeAnimation(true, 1f, deathType == DeathType.FearStatue ? 1.25f : 0.25f);
        UIController.Instance.GameOver(deathType);

        Analytics.AnalyticsSystem.SendEvent(QuestSystems.QuestSystem.Instance.CurrentQuest.ID, "PlayerDead");
        Analytics.AnalyticsSystem.EndFirstSessionTimeEvent(Analytics.EventName.FirstDead.ToString());

        // GoGoGo is granted at death only when the TrapHit key exists in PlayerPrefs and the
        // achievement is not already complete.
        if (PlayerPrefs.HasKey("TrapHit") && !_achievementsSystem.GetAchiementCompletness(Achievements.AchievementID.GoGoGo))
            _achievementsSystem.SetCompleted(Achievements.AchievementID.GoGoGo);
    }

    private void LampStateChanged(bool state)
    {
        if(OnLampStateChanged != null)
        {
            OnLampStateChanged.Invoke(state);
        }
    }

    public void LampGassState(bool isEmpty, SpriteAnimationController necessary = null)
    {
        // A null sprite keeps the previously stored one, so the empty flag can be changed without
        // passing the sprite again.
        if (necessary != null)
            _lampNecessary = necessary;
        _lampGassEmpty = isEmpty;
    }

    public void FindLamp()
    {
        UIController.Instance.ShownLampButton();
    }

    public void LoseLamp()
    {
        UIController.Instance.HideLampButton();
    }

    private void NeedRequired(SpriteAnimationController animationController)
    {
        // The involve component's own audio is preferred, and without it the locked voice plays.
        // Both paths then show the required item.
        if(_playerInteraction.InvolveComponent.InvolveAudio != null && _playerInteraction.InvolveComponent.InvolveAudio.Audio != null)
        {
            _playerAudioController.Play(_playerInteraction.InvolveComponent.InvolveAudio.Audio);
        }else
        {
            _playerAudioController.LockedVoice();
        }
            

        UIController.Instance.ShownNecessary(animationController);
    }

    void Involve(InvolveComponent involve)
    {
        // This runs after PlayerInteraction has already called Involve on the component. For a
        // jammed door it only plays the stuck voice and returns, so the required item stays in the
        // inventory and OnInvolve is not raised.
        if(involve.GetComponent<InvolveDoor>() != null && involve.GetComponent<InvolveDoor>().Jamed)
        {
            _playerAudioController.StuckVoice();
            return;
        }

        UIController.Instance.DellInventoryItem(involve.RequiredItem);

        if (OnInvolve != null)
        {
            OnInvolve.Invoke(involve);
        }
    }

    public void DellItem(Item item)
    {
        UIController.Instance.DellInventoryItem(item);
    }

    void PickUp(PickUpComponent pickUp)
    {
        UIController.Instance.AddInventoryItem(pickUp.Item);

        _playerAudioController.PickUpVoice();

        if (OnPickUp != null)
        {
            OnPickUp.Invoke(pickUp);
        }
    }

    void Hiden(HideComponent hide)
    {
        if (OnHide != null)
        {
            OnHide.Invoke(hide);
        }
    }

    void EventTriggerEnter(EventTrigger eventTrigger)
    {
        if (OnEventTriggerEnter != null)
        {
            OnEventTriggerEnter.Invoke(eventTrigger);
        }
    }

    void EventTriggerExit(EventTrigger eventTrigger)
    {
        if (OnEventTriggerExit != null)
        {
            OnEventTriggerExit.Invoke(eventTrigger);
        }
    }

    void HaveInteraction()
    {
        Debug.Log("Have interaction!");

        // Button priority is pick-up, then involve, then hide, the same order
        // PlayerInteraction.Interact uses. An involve component shows its own sprite when it has
        // one.
        if (_playerInteraction.PickUpComponent)
            UIController.Instance.ShownPickUpButton();
        else if (_playerInteraction.InvolveComponent)
        {
            if (_playerInteraction.InvolveComponent.InvolveButtonSprite != null)
                UIController.Instance.ShownInteractButton(_playerInteraction.InvolveComponent.InvolveButtonSprite);
            else
                UIController.Instance.ShownActionButton();
        }
        else if (_playerInteraction.HideComponent)
            UIController.Instance.ShownHideButton();
    }

    void LostInteraction()
    {
        UIController.Instance.HideInteractButton();
    }

    public void Interact()
    {
        // The pick-up animation starts before Interact because Interact clears PickUpComponent
        // through EndIteract.
        if (_playerInteraction.PickUpComponent != null)
        {
            _playerAnimations.PickUp();
        }
        _playerInteraction.Interact();

        // Entering a hiding place leaves HideComponent set, so this branch shows the unhide button
        // after 0.5 s. Leaving clears it through EndIteract, which skips this branch.
        if(_playerInteraction.HideComponent != null)
        {
            UIController.Instance.HideInteractButton();
            StartCoroutine(Delay(0.5f, () =>
            {
                UIController.Instance.ShownUnHideButton();
            }));
        }
    }

    public void SwitchLampState()
    {
        if(_lampGassEmpty)
        {
            UIController.Instance.ShownNecessary(_lampNecessary);
        }else
        {
            _playerAnimations.SwitchLampState();
            UIController.Instance.ChangeLightButton(_playerAnimations.LampActive);
        }
        
    }

    public void EnableControls()
    {
        UIController.Instance.ShownGamePlay();
        _firstPersonController.enabled = true;
        _playerInteraction.enabled = true;
    }

    public void DisableControls()
    {
        UIController.Instance.HideGamePlay();
        _firstPersonController.enabled = false;
        _playerInteraction.enabled = false;
        // Once disabled, PlayerInteraction stops updating and cannot clear its own prompt, so the
        // interact button is hidden here.
        LostInteraction();
    }

    public void RotateTo(Vector3 target, Action callback)
    {
        _playerRotate.RotateTo(target, callback);
    }

    public void RotateVerticalTo(Vector3 target, Action callback)
    {
        _playerRotate.RotateVerticalTo(target, callback);
    }

    public void Hide(HideComponent hideObject)
    {
        _hidenObject = hideObject;

        // The sprint flag is cleared before movement is disabled, so it is not still set when
        // UnHide turns movement back on.
        _firstPersonController.IsMaxSpeed = false;

        _firstPersonController.enabled = false;
        transform.position = _hidenObject.HideInPoint.position;
        transform.rotation = _hidenObject.HideInPoint.rotation;
        // The camera is placed at the hide point in world space. UnHide puts it back with the
        // local offset saved in Awake.
        _camera.position = _hidenObject.HideInPoint.position;
        UIController.Instance.OnPlayerHide();

        _playerAnimations.DeactivateLamp();

        _playerRotate.CancelRotateTo();
        // Any scripted rotation is cancelled, and looking around is limited to 30 by 30 while
        // hidden.
        _playerRotate.LimitRotate(new Vector2(30, 30));

    _playerAudioController.PlayHeart();
    }

    public void UnHide()
    {
        // Must follow Hide, which stores the hiding place read here. The reference is cleared
        // afterwards.
        transform.position = _hidenObject.HideOutPoint.position;
        transform.rotation = _hidenObject.HideOutPoint.rotation;
        _camera.localPosition = _cameraStartPoint;
        _firstPersonController.enabled = true;
        _hidenObject = null;
        UIController.Instance.OnPlayerUnHide();

        _playerRotate.UnlimitRotate();
        _playerAudioController.StopHeart();
    }

    public void ChangeSpeed(float speed)
    {
        _firstPersonController.ChangeSpeed(speed);
    }

    public void AddFound(Item item)
    {
        UIController.Instance.AddInventoryItem(item);
        _playerInteraction.AddFoundItem(item);
    }

    public void ChangeInteractionDistance(float dist)
    {
        _playerInteraction.ChangeInteractionDistance(dist);
    }

    public void MakeNoize(bool vibrate = true)
    {
        // Noise notifies the enemy and the UI indicator. Vibration defaults to on, but Update
        // passes false for sprinting.
        EnemyController.Instance.OnMakeNoize();
        UIController.Instance.AnimateNoizeIndecator();

        if(vibrate)
        VibrateController.Instance.Vibrate();
    }

    public void MakeVoice(AudioVoices audioVoices)
    {
        _playerAudioController.Play(audioVoices);
    }

    void OnDisable()
    {
        // Removes the static subscription so the sensitivity event stops calling this controller
        // once it is disabled.
        SensitivityController.OnSensitivityChanged -= OnSensitivityChanged;
    }

    IEnumerator Delay(float time, System.Action callback)
    {
        // WaitForSeconds uses scaled time, so the delayed callback stretches or pauses with
        // Time.timeScale.
        yield return new WaitForSeconds(time);
        callback();
    }
}
