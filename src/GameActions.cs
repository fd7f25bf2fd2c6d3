/*
 * Scene singleton that scripts the cutscenes: waking in the first or second room, falling from the
 * balcony, and the game-over ending. Each cutscene disables player control, turns the player
 * Animator on and fires a trigger. The player's animation events later call back here to hand
 * control back and turn the Animator off. Player, enemy and UI references are looked up in Start,
 * after every Awake in the scene, and the event subscriptions are made in that same step.
 */
using Analytics;
using UnityEngine;
using System.Collections;
using System;

public class GameActions : SceneSingelton<GameActions>
{
    [Header("Player")]
    private Animator _playerAnimator;

    private PlayerAnimationEvent _playerAnimationEvent;
    private PlayerController _playerController;

    [Header("Enemy")]
    private Animator _enemyAnimator;

    private EnemyController _enemyController;
    private EnemyAnimationEvent _enemyAnimationEvent;

    [SerializeField] private Transform _enemyEndCrossPoint;
    [SerializeField] private Transform _enemyStartCrossPoint;
    [SerializeField] private Transform _enemyStartCrossPointOnSecondUnsleep;
    [SerializeField] private Transform _enemyEndPoint;

    [SerializeField] private Transform _playerMainHolePoint;

    private UIController _uiController;

    /// <summary>
    /// Set by UnsleepPlayerFirstRoom and read at the halfway point of the walk to the table; the
    /// second-room wake-up leaves it as last set.
    /// </summary>
    private bool _deactivateEnemy = true;

    private void Awake()
    {
        InitSingelton();
    }

    private void Init()
    {
        #region Players
        _uiController = SceneSingelton<UIController>.Instance;

        _enemyController = SceneSingelton<EnemyController>.Instance;
        _playerController = SceneSingelton<PlayerController>.Instance;

        _playerAnimator = _playerController.GetComponent<Animator>();
        _playerAnimationEvent = _playerController.GetComponent<PlayerAnimationEvent>();

        _enemyAnimator = _enemyController.GetComponent<Animator>();
        _enemyAnimationEvent = _enemyController.GetComponent<EnemyAnimationEvent>();
        #endregion


        // Subscribing needs the animation-event components fetched just above.
        Subscribe();
    }

    private void Subscribe()
    {
        _playerAnimationEvent.OnPlayerEndWayToTable += OnEndStartAction;
        _playerAnimationEvent.OnHalfWayToTableInOffice += StartEnemyGoing;

        _playerAnimationEvent.OnFallFromBalkonyEnd += OnFallFromBalkonyActionEnd;
    }

 

    private void Start()
    {
        Init();
    }

    public void FallFromBalkonyGameAction()
    {
        _uiController.OnCatSceneStart();
        DisablePlayerControls();
        _playerAnimator.SetTrigger("Fall");
    }

    private void OnFallFromBalkonyActionEnd()
    {
        EnablePlayerControls();
        _uiController.OnCatSceneEnd();
    }

    public void EndGameAction()
    {
        _uiController.OnCatSceneStart();
        DisablePlayerControls();
        _enemyController.SetAngry(_enemyEndPoint);
        _playerAnimator.SetTrigger("GameOver");

        // Controls stay disabled, and the win screen appears three seconds later in scaled time.
        StartCoroutine(Delay(() =>
        {
            SceneSingelton<UIController>.Instance.ShownGameWin();
        }, 3));
    }

    public void UnsleepPlayerFirstRoom(bool deactivateEnemy = true)
    {
        _deactivateEnemy = deactivateEnemy;

        _uiController.EyeAnimation(false);
        _uiController.OnCatSceneStart();

        // When true, the enemy is parked at the start cross point and deactivated, and
        // StartEnemyGoing later walks it to the end cross point.
        if (deactivateEnemy)
        {
            SceneSingelton<EnemyController>.Instance.ChangePosition(_enemyStartCrossPoint);
            _enemyController.Deactivate();
        }

        DisablePlayerControls();
        _playerAnimator.SetTrigger("Unsleep");
    }

    public void UnsleepMainHole()
    {
        _uiController.EyeAnimation(false, 2);
        // No cutscene here: only the eye animation, with 2 as its second argument, and a teleport,
        // so controls stay as they were.
        SceneSingelton<PlayerController>.Instance.TeleportToPoint(_playerMainHolePoint);
    }

    public void UnsleepPlayerSecondRoom()
    {
        _uiController.EyeAnimation(false);
        _uiController.OnCatSceneStart();
        SceneSingelton<EnemyController>.Instance.ChangePosition(_enemyStartCrossPointOnSecondUnsleep);

        DisablePlayerControls();
        _playerAnimator.SetTrigger("UnsleepSecond");
    }

    private void StartEnemyGoing()
    {
        if (_deactivateEnemy)
        {
            _enemyController.MoveToPoint(_enemyEndCrossPoint);
        }
    }

    private void OnEndStartAction()
    {
        EnablePlayerControls();
        _uiController.OnCatSceneEnd();

        // Runs when the first-room walk to the table ends: control returns, game music starts, and
        // three first-session analytics timers begin, named by the EventName members.
        _playerController.AudioController.PlayGameMusic();

        AnalyticsSystem.StartFirstSessionTimeEvent(EventName.FirstDead.ToString());
        AnalyticsSystem.StartFirstSessionTimeEvent(EventName.ExitOffice.ToString());
        AnalyticsSystem.StartFirstSessionTimeEvent(EventName.CompleteChapterOne.ToString());
    }

    private void EnablePlayerControls()
    {
        // The Animator and player control are kept mutually exclusive, so the Animator runs only
        // while controls are off during a cutscene.
        _playerAnimator.enabled = false;
        _playerController.EnableControls();
    }

    private void DisablePlayerControls()
    {
        _playerAnimator.enabled = true;
        _playerController.DisableControls();
    }

    private IEnumerator Delay(Action callback, float delay)
    {
        yield return new WaitForSeconds(delay);

        callback.Invoke();
    }
}
