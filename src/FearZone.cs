/*
 * Runs a fear sequence while the player stands in this zone with the lamp off: it starts a UI fear
 * effect, plays audio and a voice line, marks an achievement and starts a death countdown.
 * Entering the trigger or switching the lamp off starts the sequence, and leaving or switching the
 * lamp on stops it. Lamp changes arrive through the PlayerController event subscribed in Start and
 * are ignored while the player is outside. If the countdown runs out, the enemy is deactivated,
 * the player dies and the demon on this object is created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FearZone : MonoBehaviour
{
    /// <summary>
    /// Holds the running countdown, so a restart or a stop can cancel that exact coroutine.
    /// </summary>
    IEnumerator _deathTimer;
    bool _playerInZone;
    bool _playerBeenInZone;
    [SerializeField] AudioVoices _playerVoices;
    [SerializeField] float _timeToDeath = 3f;
    DemonController _demon;

    public bool PlayerBeenInZone
    {
        get {return _playerBeenInZone;}
    }
    MonoHelper _monoHelper = new MonoHelper();

    private void Start()
    {
        SceneSingelton<PlayerController>.Instance.OnLampStateChanged += FearStateChange;
        // DeathTimer calls this component, so the zone needs a DemonController on the same
        // GameObject.
        _demon = GetComponent<DemonController>();
        _monoHelper.Init(gameObject);
    }

    void FearStateChange(bool state)
    {
        if (!_playerInZone)
            return;

        if (_playerInZone && !state)
        {
            StartFear();
        } else if (_playerInZone && state)
        {
            StopFear();
        }
    }

    void StartFear()
    {
        // The lamp flag is checked again here, so entering the zone with the lamp on starts
        // nothing.
        if (!SceneSingelton<PlayerController>.Instance.LampActivated)
        {
            SceneSingelton<UIController>.Instance.StartFearEffect();
            // Cancelling the earlier timer first keeps only one countdown alive, so re-entering
            // restarts the full _timeToDeath (3 seconds by default).
            if (_deathTimer != null)
                StopCoroutine(_deathTimer);
            _deathTimer = DeathTimer();
            StartCoroutine(_deathTimer);
            _monoHelper.PlayAudios();
            SceneSingelton<PlayerController>.Instance.MakeVoice(_playerVoices);
            CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(Achievements.AchievementID.DarkestDungeon);
        }
    }

    void StopFear()
    {
        if (_deathTimer != null)
            StopCoroutine(_deathTimer);
        // The UI effect and audio are stopped even when no countdown was running, for example on
        // leaving with the lamp on.
        SceneSingelton<UIController>.Instance.StopFearEffect();
        _monoHelper.StopAudios();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            if (!_playerBeenInZone)
                _playerBeenInZone = true;

            _playerInZone = true;
            StartFear();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            _playerInZone = false;
            StopFear();
        }
    }

    IEnumerator DeathTimer()
    {
        yield return new WaitForSeconds(_timeToDeath);
        SceneSingelton<EnemyController>.Instance.Deactivate();
        SceneSingelton<PlayerController>.Instance.Death(DeathType.FearStatue);
        _demon.CreateDemon();
    }
}
