/*
 * Decides each frame whether the player is afraid of the enemy and switches the fear audio to
 * match. It uses a four-state machine in which entering fear takes one frame, while leaving it
 * needs the relax conditions to hold after a delay. The same loop tracks progress for two
 * achievements: time spent detected by the enemy and ten seconds spent close to it without hiding.
 * StartCheckFear starts the loop and StopCheckFear ends it.
 */
using Achievements;
using System.Collections;
using UnityEngine;

/// <summary>
/// Starts before PlayerController, whose Start begins the fear check that reads the player and the enemy set
/// here.
/// </summary>
[DefaultExecutionOrder(-1)]
public class PlayerFear : MonoBehaviour
{
    private PlayerController _player;
    private PlayerAudioController _playerAudio;
    private EnemyController _enemy;

    /// <summary>
    /// FearChangeState passes through the transition states: TransitionToFear becomes InFear on the
    /// same frame, while TransitionToRelax waits for the delay.
    /// </summary>
    private enum FearState
    {
        InFear,
        inRelax,
        TransitionToFear,
        TransitionToRelax
    }

    private float _timer;
    [SerializeField] private float _fearDistance = 6f;
    [SerializeField] private float _delayBefforRelax = 2f;

    [SerializeField] private FearState _fearState;
    private bool _isFearActivated;
    private float _detectTimer;

    private float _hideTimer;
    private bool _nearEnemy;
    private bool _hided;

    public bool IsFearActivated { get { return _isFearActivated; } }

    // Use this for initialization
    void Start ()
    {
        _playerAudio = GetComponent<PlayerAudioController>();
        _player = GetComponent<PlayerController>();
        _enemy = EnemyController.Instance;
	}

    public void StartCheckFear()
    {
        _isFearActivated = true;
        _fearState = FearState.inRelax;
        StartCoroutine(CheckFearEffect());
    }

    public void StopCheckFear()
    {
        _isFearActivated = false;
        // Ends the check loop, which is the only coroutine this component starts.
        StopAllCoroutines();
        _fearState = FearState.inRelax;
    }

    IEnumerator CheckFearEffect()
    {
        while(true)
        {
            // Fear is entered only from full relax and relax only from full fear, so the opposite
            // condition does not interrupt a transition state.
            if (CheckFear() && _fearState == FearState.inRelax)
            {
                _fearState = FearState.TransitionToFear;
                Debug.Log("Change state to: " + _fearState);
            }
            else if (CheckRelax() && _fearState == FearState.InFear)
            {
                _timer = 0f;
                _fearState = FearState.TransitionToRelax;
                Debug.Log("Change state to: " + _fearState);
            }

            FearChangeState();
            CheckDetectTime();
            CheckDistanceToEnemy();
            yield return null;
        }
    }

    void CheckDetectTime()
    {
        if(_enemy.IsDetectPlayer)
        {
            _detectTimer += Time.deltaTime;
            // The detection time is rounded to whole seconds and passed as progress each frame.
            // 0.4 s rounds to 0 and is not reported, while 2.6 s sends 3. The timer resets
            // whenever detection ends.
            if (!CrossSceneSingelton<AchievementsSystem>.Instance.GetAchiementCompletness(AchievementID.Survivalism) && Mathf.RoundToInt(_detectTimer) > 0)
            {
                CrossSceneSingelton<AchievementsSystem>.Instance.ChangeCompletness(AchievementID.Survivalism, Mathf.RoundToInt(_detectTimer));
            }
        }
        else
        {
            _detectTimer = 0;
        }
    }

    void CheckDistanceToEnemy()
    {
        // The whole check is skipped once LightSteps is complete.
        if(!CrossSceneSingelton<AchievementsSystem>.Instance.GetAchiementCompletness(AchievementID.LightSteps))
        {
            if (_player.HidenObject != null)
            {
                _hided = true;
            }
            else
            {
                _hided = false;
            }
            // Coming within 3 units while not hidden starts a 10 s count. Moving away does not
            // stop the count, but hiding resets it and ends it.
            if (Vector3.Distance(_player.transform.position, _enemy.transform.position) < 3f && !_nearEnemy && !_hided)
            {
                _hideTimer = 0;
                _nearEnemy = true;
            }
            else if(_hided)
            {
                _hideTimer = 0;
                _nearEnemy = false;
            }

            if (_nearEnemy)
            {
                _hideTimer += Time.deltaTime;
                if (_hideTimer >= 10)
                {
                    _nearEnemy = false;
                    CrossSceneSingelton<AchievementsSystem>.Instance.SetCompleted(AchievementID.LightSteps);
                }
            }
        }
    }

    bool CheckFear()
    {
        var dist = Vector3.Distance(_player.transform.position, _enemy.transform.position);
        // Fear needs the same floor and either a distance below _fearDistance or detection. With
        // the default of 6, a distance of exactly 6 satisfies neither this nor CheckRelax.
        return (dist < _fearDistance || _enemy.IsDetectPlayer) && _player.InFloorCount == _enemy.InFloorCount;
    }

    bool CheckRelax()
    {
        var dist = Vector3.Distance(_player.transform.position, _enemy.transform.position);
        return (dist > _fearDistance || _player.InFloorCount != _enemy.InFloorCount) && !_enemy.IsDetectPlayer;
    }

    void FearChangeState()
    {
        switch (_fearState)
        {
            case FearState.TransitionToFear:
                    _fearState = FearState.InFear;
                    Debug.Log("Change state to: " + _fearState);
                    _playerAudio.PlayFear();
                break;
            case FearState.TransitionToRelax:
                _timer += Time.deltaTime;
                // Example: with _delayBefforRelax at 2, relax begins 2 s after the transition if
                // CheckRelax still holds then. If it fails, the timer keeps running, and relax
                // follows on the first later frame where it holds again.
                if (_timer >= _delayBefforRelax && CheckRelax())
                {
                    _fearState = FearState.inRelax;
                    Debug.Log("Change state to: " + _fearState);
                    _playerAudio.StopFear();
                }
                break;
        }
    }
}
