/*
 * Drives the butcher enemy through a per-frame state machine on a NavMeshAgent. While not frozen,
 * each Update adjusts voice volume by floor, opens doors in front of it, raycasts for the player,
 * and then does one of four things: waits out a short detection pause, chases and checks the kill
 * range, walks to the last known position and looks around, or patrols waypoints. Start copies the
 * difficulty tables over the inspector values. Boolean flags such as _isDetectPlayer,
 * _isHaveLastPosition, _isLookingBack, _isOpeningDoor and _isFreezed carry state between frames,
 * and delayed coroutines clear them. The player dies either through CheckPlayerDeath, which raises
 * OnHitPlayer after the attack animation, or through the hiding-spot catch sequences, which call
 * the player's Death directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Controller for the butcher.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(EnemyAudioController))]
public class EnemyController : SceneSingelton<EnemyController>
{
    /// <summary>
    /// Raised from the attack animation's callback in HitPlayer, not at the moment the kill range
    /// is reached.
    /// </summary>
    public event Action<DeathType> OnHitPlayer;

    public bool IsDetectPlayer
    {
        get
        {
            return _isDetectPlayer;
        }
    }

    /// <summary>
    /// Floor index from pivot height: below 0.5 gives 0, 0.5 to 3.6 inclusive gives 1, and above
    /// 3.6 gives 2. For example, y = 4 gives 2. CorectAudioVolume compares it with the player's
    /// floor.
    /// </summary>
    public int InFloorCount
    {
        get
        {
            if (transform.position.y <= 3.6f && transform.position.y >= 0.5f)
            {
                return 1;
            }

            if (transform.position.y > 3.6f)
            {
                return 2;
            }

            return 0;
        }
    }
        
    [Tooltip("The distance at which the butcher will try to open the door")]
    [SerializeField] private float _distanceForInteraction = 3.5f;

    [Tooltip("Time for scanning [sec]")]
    [SerializeField] private float _lookAroundTime = 1.5f;
    
    [Tooltip("Butcher speed during patrol")]
    [SerializeField] private float _patrollingSpeed = 2.5f;

    [Tooltip("Butcher speed relative to his last known location")]
    [SerializeField] private float _speedToLastPosition = 3f;

    [Tooltip("Speed when chasing the player")]
    [SerializeField] private float _moveToPlayerSpeed = 3.5f;

    [Tooltip("Butcher rotate speed")]
    [SerializeField] private float _rotateSpeed = 2.5f;

    [Tooltip("Player detect angle")]
    [SerializeField] private float _detectAngle = 100f;

    [Tooltip("Player death distance")]
    [SerializeField] private float _deadDistance = 2f;

    /// <summary>
    /// Near-zero agent speed used while the turn toward the steering target exceeds
    /// _angleToWaitRotate, so the butcher turns almost in place.
    /// </summary>
    [Tooltip("Rotate speed when player rotate")]
    [SerializeField] private float _speedWhenRotate = 0.001f;

    [Tooltip("View angle when player to behind a butcher")]
    [SerializeField] private float _angleToWaitRotate = 60f;

    [Tooltip("Distance to detect player when player behind butcher")]
    [SerializeField] private float _distanceDetectWhenPlayerBack = 10f;

    [Tooltip("Detect distance")]
    [SerializeField] private float _distanceDetect = 10f;

    /// <summary>
    /// Seconds the butcher stands idle after first spotting the player from patrol, before the
    /// chase starts.
    /// </summary>
    [Tooltip("Delay detection after going towards the player")]
    [SerializeField] private float _delayWhenDetect = 1f;

    [Tooltip("Distance for noize detection")]
    [SerializeField] private float _distanceDetectNoize = 20f;
  
    /// <summary>
    /// Base percentage for pulling a watched player out of a hiding spot. Start overwrites it from
    /// the difficulty table.
    /// </summary>
    [Tooltip("The chance to end the game when watching the player change points")]
    [SerializeField] private float _getOutChance = 35f;


    /// <summary>
    /// Not serialized, so only ChangeNoizeDetecting changes it after construction.
    /// </summary>
    [Tooltip("Butcher can detect noize?")]
    private bool _noizeDetecting = true;

    [Tooltip("Which layer to scan")]
    [SerializeField] private LayerMask _raycastMask;

    [Tooltip("Pleyer dependency")]
    [SerializeField] private PlayerController _player;

    [Tooltip("Waypoints for patrol")]
    [SerializeField] private List<Transform> _wayPoints;

    [Tooltip("Butcher have blindnes?")]
    [SerializeField] private bool _isBlind;

    /// <summary>
    /// Not serialized. Only ChangeWayPoints sets it, and Awake and MoveToLastPoint always pick a
    /// random waypoint regardless of it.
    /// </summary>
    [Tooltip("Is random waypoints?")]
    private bool _randomWay = true;


    private EnemyAudioController _audioController;
    private EnemyAnimations _enemyAnimations;


    /// <summary>
    /// Patrol and MoveToPoint steer toward this. Update does nothing while it is null.
    /// </summary>
    private Transform _currentWayPoint; // the waypoint the butcher is heading for
    private NavMeshAgent _navMeshAgent;

    private RaycastHit _hit;
    private Rigidbody _rigidbody;

    /// <summary>
    /// Detect player right now
    /// </summary>
    private bool _isDetectPlayer;
    
    /// <summary>
    /// Detect player first
    /// </summary>
    private bool _firstDetect;
    
    /// <summary>
    /// Look backward
    /// </summary>
    private bool _isLookingBack;
    
    /// <summary>
    /// Open door now
    /// </summary>
    private bool _isOpeningDoor;
    
    /// <summary>
    /// The last position where the butcher saw the player has been recorded
    /// </summary>
    private bool _isHaveLastPosition;
    
    /// <summary>
    /// The butcher is frozen
    /// </summary>
    private bool _isFreezed;
    
    /// <summary>
    /// Butcher rotate now?
    /// </summary>
    private bool _isInRotate;

    /// <summary>
    /// Butcher saw the player hiding
    /// </summary>
    private bool _isWatchHiding;

    /// <summary>
    /// The player is considered hidden after the butcher is returns to its place
    /// </summary>
    private bool _isChanceOut;

    /// <summary>
    /// Delay after seeing the player
    /// </summary>
    private bool _delayDetecting;

    /// <summary>
    /// Distance from which the player was seen entering a hiding object. Each metre lowers the
    /// catch chance by half a percentage point.
    /// </summary>
    private float _watchingDistance;

    /// <summary>
    /// Timer for delay detect timer
    /// </summary>
    private float _timerDetect;

    /// <summary>
    /// Waypoint index
    /// </summary>
    private int _currentWayIndex;

    private Vector3 _lastPlayerPosition;
    /// <summary>
    /// Eye point, 1.8 above the pivot, refreshed every Update. All detection, door and noise checks
    /// measure from it.
    /// </summary>
    private Vector3 _rayPosition;

    /// <summary>
    /// Used only by the door raycast. Detection and kill checks share _hit.
    /// </summary>
    private RaycastHit _raycast;

    /// <summary>
    /// Coroutine for lookback time
    /// </summary>
    private IEnumerator _lookBackCorutine;


    #region Unity lifecycle

    /// <summary>
    /// Runs before Start, so the agent gets the inspector patrol speed here; the move methods
    /// replace it every frame through ChangeSpeed.
    /// </summary>
    private void Awake()
    {
        InitSingelton();
        _audioController = GetComponent<EnemyAudioController>();

        _navMeshAgent = GetComponent<NavMeshAgent>(); 
        _rigidbody = GetComponent<Rigidbody>();
        _enemyAnimations = GetComponentInChildren<EnemyAnimations>();

        _navMeshAgent.updateRotation = true;
        _navMeshAgent.speed = _patrollingSpeed;
        // Needs _wayPoints assigned in the inspector. Otherwise this returns null and Update never
        // runs its logic.
        _currentWayPoint = GetNextWayPoint(true);

		// Clears the "DetectPlayer" and "TrapHit" flags so this scene starts without them. Update
		// and HitTrap set them again.
		if (PlayerPrefs.HasKey("DetectPlayer"))
		{
			PlayerPrefs.DeleteKey("DetectPlayer");
		}

		if (PlayerPrefs.HasKey("TrapHit"))
		{
			PlayerPrefs.DeleteKey("TrapHit");
		}
    }
    private void Start()
    {
        InitFromConfig();
    }
    /// <summary>
    /// Overwrites only the tuned fields. _distanceForInteraction, _rotateSpeed, _speedWhenRotate,
    /// _angleToWaitRotate and _delayWhenDetect keep their inspector values. If a cheat setter is
    /// called before Start, this overwrites that value too.
    /// </summary>
    private void InitFromConfig()
    {
        switch (ComplexityController.Complexity)
        {
            case GameQuality.Normal:
                _lookAroundTime = NormalGameComplexity.LookAroundTime;

                _patrollingSpeed = NormalGameComplexity.PatrollingSpeed;
                _speedToLastPosition = NormalGameComplexity.SpeedToLastPosition;
                _moveToPlayerSpeed = NormalGameComplexity.MoveToPlayerSpeed;

                _detectAngle = NormalGameComplexity.DetectAngle;

                _deadDistance = NormalGameComplexity.DeadDistance;
                _distanceDetectWhenPlayerBack = NormalGameComplexity.DistanceDetectWhenPlayerBack;
                _distanceDetect = NormalGameComplexity.DistanceDetect;
                _distanceDetectNoize = NormalGameComplexity.DistanceDetectNoize;
                _getOutChance = NormalGameComplexity.GetOutChance;
                break;
            case GameQuality.Hard:
                _lookAroundTime = HardGameComplexity.LookAroundTime;

                _patrollingSpeed = HardGameComplexity.PatrollingSpeed;
                _speedToLastPosition = HardGameComplexity.SpeedToLastPosition;
                _moveToPlayerSpeed = HardGameComplexity.MoveToPlayerSpeed;

                _detectAngle = HardGameComplexity.DetectAngle;

                _deadDistance = HardGameComplexity.DeadDistance;
                _distanceDetectWhenPlayerBack = HardGameComplexity.DistanceDetectWhenPlayerBack;
                _distanceDetect = HardGameComplexity.DistanceDetect;
                _distanceDetectNoize = HardGameComplexity.DistanceDetectNoize;
                _getOutChance = HardGameComplexity.GetOutChance;

                break;
            case GameQuality.Insane:
                _lookAroundTime = InsameGameComplexity.LookAroundTime;

                _patrollingSpeed = InsameGameComplexity.PatrollingSpeed;
                _speedToLastPosition = InsameGameComplexity.SpeedToLastPosition;
                _moveToPlayerSpeed = InsameGameComplexity.MoveToPlayerSpeed;

                _detectAngle = InsameGameComplexity.DetectAngle;

                _deadDistance = InsameGameComplexity.DeadDistance;
                _distanceDetectWhenPlayerBack = InsameGameComplexity.DistanceDetectWhenPlayerBack;
                _distanceDetect = InsameGameComplexity.DistanceDetect;
                _distanceDetectNoize = InsameGameComplexity.DistanceDetectNoize;
                _getOutChance = InsameGameComplexity.GetOutChance;

                break;
        }
    }

    private void Update()
    {
        // Если список точек маршрутов или сам агент отсутствуют - ничего не делать
        if (_navMeshAgent == null || _wayPoints == null || _currentWayPoint == null || _isFreezed) return;

        // Runs even during door opening and look-back, so volume follows floor changes in every
        // unfrozen frame.
        CorectAudioVolume();

        _rayPosition = new Vector3(transform.position.x, transform.position.y + 1.8f, transform.position.z);

        // While a door is opening nothing else happens. The coroutine started in CheckDoorObstacle
        // clears this flag after one second.
        if (_isOpeningDoor) return;

        CheckDoorObstacle();

        DetectPlayer();

        // A sighting interrupts the look-around pause. Without a sighting the frame ends here, so
        // the agent stays stopped until the LookBack coroutine finishes.
        if (_isLookingBack)
        {
            if (_isDetectPlayer)
            {
                BreakLookBack();
            }
            else
            {
                return;
            }
        }

        if (_isDetectPlayer)
        {
            if (!PlayerPrefs.HasKey("DetectPlayer"))
            {
                PlayerPrefs.SetInt("DetectPlayer", 1);
            }

            // _firstDetect is set on every patrol frame and cleared when the pause ends. So a
            // chase that starts from patrol pauses once, but re-sightings during a chase or a
            // search do not.
            if (_firstDetect && !_isHaveLastPosition)
            {
                _delayDetecting = true;
            }
        }

        // The agent stands idle until DetectTimer has summed _delayWhenDetect seconds; at the 1 s
        // default and 60 fps that is about 60 frames.
        if (_delayDetecting)
        {
            _enemyAnimations.Idle();
            _navMeshAgent.isStopped = true;
            DetectTimer(_delayWhenDetect);
            return;
        }

        if (_isDetectPlayer)
        {
            MoveToPlayer();
            CheckPlayerDeath();
        }
        else
        {

            // Leaving the hiding object resets the one-roll limit, so hiding again can be rolled
            // again.
            if (_player.HidenObject == null)
            {
                _isChanceOut = false;
            }

            // No chase and no search target means either patrol, or a finished search whose
            // _lastPlayerPosition still holds the hiding object's HideOutPoint.
            if (!_isHaveLastPosition)
            {
                var isCatched = false;
                // The roll needs all of these: the player is still hidden, the butcher saw them
                // hide, the spot is not a Table, no roll has failed yet, and the butcher is within
                // 2 of that point.
                if (!_isChanceOut && _player.HidenObject != null && _isWatchHiding && _player.HidenObject.HidenName != HidenObjectName.Table 
                    && Vector3.Distance(_lastPlayerPosition, transform.position) < 2)
                {
                    var random = UnityEngine.Random.Range(0f, 100f);
                    // Example: Normal has a base of 25, and hiding seen from 10 away gives 25 - 5
                    // = 20, so a draw from 0 to 100 catches the player about one time in five.
                    // Seen from 50 or more, the chance falls to zero or below.
                    var detectChance = _getOutChance - _watchingDistance / 2;

                    if (random <= detectChance)
                    {
                        isCatched = true;
                        ButcherKillOnShelter();
                    }
                    else
                    {
                        // A failed roll marks this hiding as survived, so no further roll happens
                        // while the player stays in it.
                        _isChanceOut = true;
                    }
                }
                
                // Patrolling re-arms the first-sighting pause and cancels any pending one.
                if(!isCatched)
                {
                    _firstDetect = true;
                    _delayDetecting = false;
                    MoveToWayPoint();
                }
            }
            else
            {
                MoveToLastPoint();
            }
        }
    }

    /// <summary>
    /// Measures from the pivot, not the eye point, and counts equality as in range.
    /// </summary>
    public bool IsInDistanceTo(Transform inputTransform, float distance)
    {
        Debug.Log("UNHIDING DISTANCE TO BUTCHER IS " + Vector3.Distance(transform.position, inputTransform.position));
        return Vector3.Distance(transform.position, inputTransform.position) <= distance;
    }


    /// <summary>
    /// Requires _player.HidenObject to be set. A Shelf plays the locker sequence and every other
    /// hideable type plays the GetOutOfBad sequence. Clearing both flags stops another roll from
    /// starting.
    /// </summary>
    public void ButcherKillOnShelter()
    {
        _isWatchHiding = false;
        _isChanceOut = false;
        if (_player.HidenObject.HidenName == HidenObjectName.Shelf)
        {
            GetOutOfLocker();
        } 
        else
        {
            GetOutOfBad();
        }
        SceneSingelton<UIController>.Instance.HideInteractButton();
    }

    /// <summary>
    /// Adds the frame time each call and restarts the agent once the total reaches the limit. The
    /// timer is reset to 0 so the next pause starts from zero.
    /// </summary>
    private void DetectTimer(float time)
    {
        _timerDetect += Time.deltaTime;
        if (_timerDetect >= time)
        {
            _firstDetect = false;
            _navMeshAgent.isStopped = false;
            _delayDetecting = false;
            _timerDetect = 0;
        }
        
    }

    /// <summary>
    /// Freeze butcher enemy
    /// </summary>
    public void Deactivate()
    {
        _isFreezed = true;
        _navMeshAgent.isStopped = true;
        _enemyAnimations.Idle();
    }

    /// <summary>
    /// Unfreeze butcher enemy
    /// </summary>
    public void Activate()
    {
        // Also switches to the patrol animation, so callers that resume a chase rely on the next
        // Update to set the run animation.
        _enemyAnimations.Patrolling();
        _navMeshAgent.isStopped = false;
        _isFreezed = false;
    }

    public void MuteVoice()
    {
        _audioController.MuteVoice();
    }

    public void UnMuteVoice()
    {
        _audioController.UnMuteVoice();
    }

    /// <summary>
    /// Sets _isFreezed and never clears it. The player's Death at 1.2 s ends the sequence, and the
    /// hit sound is scheduled for the same moment.
    /// </summary>
    public void GetOutOfLocker()
    {
        transform.LookAt(_player.transform);
        _isFreezed = true;
        _enemyAnimations.GetOutOfLocker();
        _audioController.GetOutPlayer();
        StartCoroutine(Delay(1.2f, () => _audioController.HitSound()));
        StartCoroutine(Delay(0.1f, () => _player.HidenObject.DoorAnim(false, 2.6f)));
        StartCoroutine(Delay(1.2f, () => _player.Death(DeathType.KillEnemy)));
    }

    /// <summary>
    /// Delays run from this call: the player's view turns at 0.1 s, the hiding object animates and
    /// the voice plays at 0.2 s, death comes at 0.6 s, and the hit sound only at 0.9 s.
    /// </summary>
    public void GetOutOfBad()
    {
        transform.LookAt(_player.transform);
        _isFreezed = true;
        _enemyAnimations.GetOutOfBad();

        StartCoroutine(Delay(0.2f, () => _audioController.GetOutPlayer()));
        StartCoroutine(Delay(0.1f, () => _player.RotateVerticalTo(transform.position + Vector3.up,() => { })));
        StartCoroutine(Delay(0.9f, () => _audioController.HitSound()));
        StartCoroutine(Delay(0.2f, () => _player.HidenObject.BadAnim(1f)));
        StartCoroutine(Delay(0.6f, () => _player.Death(DeathType.KillOnFloor)));
    }

    /// <summary>
    /// The voice drops to 0.2 only when the butcher is on another floor and also outside kill
    /// range. Close by, it stays at full volume even across floors.
    /// </summary>
    private void CorectAudioVolume()
    {
        if (_player.InFloorCount != InFloorCount && DistanceToPlayer > _deadDistance)
        {
            _audioController.ChangeAudioSourceVolume(0.2f);
        }
        else
        {
            _audioController.ChangeAudioSourceVolume(1f);
        }
    }

    /// <summary>
    /// The flag written here is cleared again in the next scene's Awake. The butcher stays frozen
    /// until LeaveTrap calls Activate.
    /// </summary>
    public void HitTrap()
    {
        PlayerPrefs.SetInt("TrapHit", 1);
        Deactivate();
        _enemyAnimations.HitTrap();
        _audioController.HitTrapVoice();
    }

    public void LeaveTrap()
    {
        _enemyAnimations.LeaveTrap();
        Activate();
    }

    /// <summary>
    /// Leaves the agent disabled and the butcher frozen. With a point given, it is parented there
    /// at zero local position and rotation, so it moves with that transform.
    /// </summary>
    public void SetAngry(Transform point = null)
    {
        Deactivate();
        _navMeshAgent.enabled = false;
        _enemyAnimations.Angry();
        if(point != null)
        {
            transform.SetParent(point);
            transform.localEulerAngles = Vector3.zero;
            transform.localPosition = Vector3.zero;
        }
    }

    public void MoveToPoint(Transform point)
    {
        StartCoroutine(MoveToPointCorutine(point));
    }

    /// <summary>
    /// Drives the agent itself. Update returns early while the butcher is frozen, so this works
    /// after Deactivate. The loop ends once the agent has stopped within 2 of the point, and
    /// Activate then hands control back to Update.
    /// </summary>
    private IEnumerator MoveToPointCorutine(Transform point)
    {
        _currentWayPoint = point;
        _navMeshAgent.isStopped = false;
        ChangeSpeed(_patrollingSpeed);
        _enemyAnimations.Patrolling();
        while (true)
        {
            if(_navMeshAgent.velocity.magnitude <= 0 && Vector3.Distance(_currentWayPoint.position, this.transform.position) < 2f)
            {
                break;
            }
            _navMeshAgent.SetDestination(_currentWayPoint.position);
            // Called without smoothing, so the body snaps to the steering direction every frame.
            LookAt();
            yield return null;
        }

        Activate();
    }

    /// <summary>
    /// The list must contain at least one element, because the first entry becomes the target at
    /// once and the sequential index restarts at 0.
    /// </summary>
    public void ChangeWayPoints(List<Transform> wayPoints, bool random = true)
    {
        _wayPoints = wayPoints;
        _currentWayPoint = wayPoints[0];
        _currentWayIndex = 0;
        _randomWay = random;
    }

    public void ChangePosition(Transform point)
    {
        // Turning the agent off while moving the transform keeps it from holding the old position,
        // and turning it back on snaps it to the NavMesh at the new spot.
        _navMeshAgent.enabled = false;
        transform.position = point.position;
        _navMeshAgent.enabled = true;
        _isDetectPlayer = false;
    }


    public void ChangeNoizeDetecting(bool detect)
    {
        _noizeDetecting = detect;
    }
    /// <summary>
    /// Called from outside. There is no line-of-sight check, so a noise within range through walls
    /// still sends the butcher to the player's current position as a search target, ending any
    /// chase.
    /// </summary>
    public void OnMakeNoize()
    {
        if (!_noizeDetecting)
        {
            return;
        }

        // The range is measured from the eye point to the player's pivot.
        if(Vector3.Distance(_player.transform.position, _rayPosition) < _distanceDetectNoize)
        {
            if (_isLookingBack)
            {
                BreakLookBack();
            }
            Debug.Log("Generated noize!");
            SetLastPosition(_player.transform.position);
            _isDetectPlayer = false;
        }
    }
    #endregion

    /// <summary>
    /// Builds a new path every frame toward the player's current position. The speed check uses the
    /// _isInRotate value from the previous frame, because LookAt updates it afterwards.
    /// </summary>
    private void MoveToPlayer()
    {
        _enemyAnimations.Run();
        _audioController.DetectPlayerVoice();
        if (!_isInRotate)
        {
            ChangeSpeed(_moveToPlayerSpeed);
        }
        else
        {
            ChangeSpeed(_speedWhenRotate);
        }

        _navMeshAgent.SetPath(GetPath(_player.transform.position));
        LookAt(true);
    }

    /// <summary>
    /// Falls back when the player's position is not fully reachable, for example on a ledge off the
    /// NavMesh. It then paths to the nearest NavMesh point within 2.5. If that also fails, the
    /// partial or invalid path is still returned.
    /// </summary>
    private NavMeshPath GetPath(Vector3 point)
    {
        var path = new NavMeshPath();
        NavMesh.CalculatePath(transform.position, point, NavMesh.AllAreas, path);
        if (path.status == NavMeshPathStatus.PathPartial || path.status == NavMeshPathStatus.PathInvalid)
        {
            NavMesh.CalculatePath(transform.position, AvaliblePoint(point), NavMesh.AllAreas, path);
        }

        return path;
    }

    /// <summary>
    /// Returns the input unchanged when no NavMesh point lies within 2.5.
    /// </summary>
    private Vector3 AvaliblePoint(Vector3 point)
    {
        NavMeshHit hit;
        if(NavMesh.SamplePosition(point, out hit, 2.5f, NavMesh.AllAreas))
        {
            return hit.position;
        }

        return point;
    }

    private void MoveToWayPoint()
    {
        _audioController.PatrollingVoice();
        _enemyAnimations.Patrolling();
        if (!_isInRotate)
        {
            ChangeSpeed(_patrollingSpeed);
        }
        else
        {
            ChangeSpeed(_speedWhenRotate);
        }
        _navMeshAgent.SetDestination(_currentWayPoint.position);
        LookAt(true);

        // Advances only once the agent has come to rest within 3 of the waypoint. A waypoint that
        // cannot be reached closer than that holds the butcher until it is reached.
        if (_navMeshAgent.velocity.magnitude <= 0 && Vector3.Distance(_currentWayPoint.position, this.transform.position) < 3f)
        {
            _currentWayPoint = GetNextWayPoint(_randomWay);
        }
    }

    /// <summary>
    /// Turns toward the agent's next corner and records whether that corner is more than
    /// _angleToWaitRotate off the current facing. The move methods read that flag on the next frame
    /// to slow down.
    /// </summary>
    private void LookAt(bool smooth = false)
    {
        var targetRot = _navMeshAgent.steeringTarget - transform.position;

        Quaternion rotation;
        // When the steering target is the butcher's own position, the target's coordinates are
        // used as a direction instead, so LookRotation never gets a zero vector.
        if(targetRot != Vector3.zero)
            rotation = Quaternion.LookRotation(targetRot);
        else
            rotation = Quaternion.LookRotation(_navMeshAgent.steeringTarget);

        var targetDir = _navMeshAgent.steeringTarget - transform.position;
        // Example: a corner straight behind gives a dot product of -1, so Acos gives 180 degrees,
        // which is above the default 60, and the butcher slows to _speedWhenRotate while turning.
        var product = Vector3.Dot(transform.forward, targetDir.normalized);
        var angle = Mathf.Acos(product);
        var degrees = angle * Mathf.Rad2Deg;

        if (degrees > _angleToWaitRotate)
        {
            _isInRotate = true;
        }
        else
        {
            _isInRotate = false;
        }

        // Smooth turning moves a fraction _rotateSpeed times deltaTime of the way each frame, for
        // example 2.5 × 0.016 = 0.04 at 60 fps.
        if (smooth)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, _rotateSpeed * Time.deltaTime);
        }
        else
        {
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Sets the search speed before LookAt has refreshed _isInRotate, like the other move methods.
    /// </summary>
    private void MoveToLastPoint()
    {
        _audioController.LostPlayerVoice();
        _enemyAnimations.Run();
        if (!_isInRotate)
        {
            ChangeSpeed(_speedToLastPosition);
        }
        else
        {
            ChangeSpeed(_speedWhenRotate);
        }
        _navMeshAgent.SetDestination(_lastPlayerPosition);
        LookAt(true);

        // Measures arrival from the eye point, 1.8 above the pivot. For a stored point at pivot
        // height, that leaves about 0.87 horizontally inside the 2 limit. On arrival the butcher
        // pauses to look around, drops the search and picks a random waypoint whatever _randomWay
        // is.
        if (_navMeshAgent.velocity.magnitude <= 0 && Vector3.Distance(_lastPlayerPosition, _rayPosition) < 2f)
        {
            LookBack(_lookAroundTime);
            _isHaveLastPosition = false;
            _currentWayPoint = GetNextWayPoint(true);
        }
    }

    /// <summary>
    /// Random mode retries until the pick differs from the current waypoint. With a single waypoint
    /// it falls through to the sequential branch, which keeps returning that same one.
    /// </summary>
    private Transform GetNextWayPoint(bool random)
    {
        if (_wayPoints == null) return null;

        var nextWayPoint = _wayPoints[UnityEngine.Random.Range(0, _wayPoints.Count)];
        if (random && _wayPoints.Count > 1)
        {
            if(_currentWayPoint != nextWayPoint)
                return nextWayPoint;

            // Create recursive nesting anyway to try to change waypoints
            return GetNextWayPoint(true);
        }

        // Sequential mode wraps around. With 3 waypoints, index 2 becomes 3, which is past the
        // end, so it restarts at 0.
        _currentWayIndex++;
        if (_currentWayIndex > _wayPoints.Count - 1)
        {
            _currentWayIndex = 0;
        }

        return _wayPoints[_currentWayIndex];
    }

    /// <summary>
    /// Ignores calls made during a look-around that is already running, so the first timer is not
    /// restarted. Update returns early while this flag is set.
    /// </summary>
    private void LookBack(float time)
    {
		if (_isLookingBack) return;

        _isLookingBack = true;
        _navMeshAgent.isStopped = true;
        _enemyAnimations.Idle();
        _audioController.LostPlayerVoice();
        if (_lookBackCorutine != null)
        {
            StopCoroutine(_lookBackCorutine);
        }
        // The callback checks the agent first, because SetAngry may have disabled it during the
        // wait and isStopped must not be set on a disabled agent.
        _lookBackCorutine = Delay(time, () =>
        {
            _isLookingBack = false;
            if(_navMeshAgent.enabled) _navMeshAgent.isStopped = false;
        });
        StartCoroutine(_lookBackCorutine);
    }

    /// <summary>
    /// Cancels the pending resume and restarts the agent at once. Used when the player is seen or
    /// heard during a look-around.
    /// </summary>
    private void BreakLookBack()
    {
        _isLookingBack = false;
        if (_lookBackCorutine != null)
        {
            StopCoroutine(_lookBackCorutine);
        }
        _navMeshAgent.isStopped = false;
    }

    /// <summary>
    /// Detect player and set (or not set) last position where playe was
    /// </summary>
    private void DetectPlayer()
    {
        if (_isBlind)
            return;
        
        // Aims at a point 0.5 above the player's pivot. The ray is capped at 20, so the player is
        // never seen beyond 20 even when _distanceDetect is larger, as on Hard (25) and Insane
        // (30).
        var dirToPlayer = _player.transform.position + Vector3.up * 0.5f - _rayPosition;

        if (Physics.Raycast(_rayPosition, dirToPlayer, out _hit, 20f, _raycastMask))
        {
			Debug.DrawLine (_rayPosition, _hit.point);

            // Only an unobstructed hit on the player counts as a sighting, and a hidden player is
            // never seen, even with a clear line of sight.
            if (_hit.collider.gameObject == _player.gameObject && _player.HidenObject == null)
            {
                var product = Vector3.Dot(transform.forward, dirToPlayer.normalized);
                var angle = Mathf.Acos(product);
                var degrees = angle * Mathf.Rad2Deg;

                // This is the angle off the facing direction on either side, from 0 to 180. At 60,
                // a cone 120 wide is covered. At 180 every direction passes, so the behind check
                // below is never used.
                if (degrees <= _detectAngle) // detect player in normal distance
                {
                    if (DistanceToPlayer <= _distanceDetect)
                    {
                        _isHaveLastPosition = false;
                        _isDetectPlayer = true;
                    }
                }
                else // detect player if it's behind a butcher  
                {
                    // Outside the cone, the player is seen only within
                    // _distanceDetectWhenPlayerBack, measured from the eye point.
                    if (Vector3.Distance(_player.transform.position, _rayPosition) < _distanceDetectWhenPlayerBack)
                    {
                        _isHaveLastPosition = false;
                        _isDetectPlayer = true;
                    }
                }
            }
            else
            {
                // A blocked ray or a hidden player turns an active sighting into a search of the
                // last known position. If the ray hits nothing within 20, the detection state
                // stays as it is.
                if (_isDetectPlayer)
                {
                    if (_player.HidenObject == null)
                    {
                        SetLastPosition(_player.transform.position);
                        _isWatchHiding = false;
                    }
                    else
                    {
                        // When the player was seen hiding, the search goes to the hiding object's
                        // HideOutPoint, and the viewing distance is saved for the catch roll in
                        // Update.
                        Debug.Log("Watch hiding");
                        _isWatchHiding = true;
                        _watchingDistance = DistanceToPlayer;
                        SetLastPosition(_player.HidenObject.HideOutPoint.position);
                    }
                    
                    
                    _isDetectPlayer = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches from chasing to searching. MoveToLastPoint and the catch roll in Update read the
    /// stored point.
    /// </summary>
    private void SetLastPosition(Vector3 pos)
    {
        _isDetectPlayer = false;
        _isHaveLastPosition = true;
        _lastPlayerPosition = pos;
    }

    /// <summary>
    /// Check kill distance and start stage kill for player
    /// </summary>
    private void CheckPlayerDeath()
    {
        // Both limits must hold: the ray from the eye point must reach the player within
        // _deadDistance, and the pivot distance must be within _deadDistance too.
        var distance = Vector3.Distance(transform.position, _player.transform.position);
        var direction = _player.transform.position - _rayPosition;
        if (Physics.Raycast(_rayPosition, direction, out _hit, _deadDistance, _raycastMask))
        {
            if (_hit.collider.gameObject == _player.gameObject && _player.HidenObject == null && distance <= _deadDistance)
            {
                // Freezing right away stops Update from running this check again, so the kill
                // sequence and the death counter run once.
                Deactivate();
                transform.LookAt(_player.transform);
                // If the player is not already roughly facing the butcher, the player is turned
                // toward the eye height first, and the attack starts only when that turn
                // completes.
                if (RotateForDeath())
                {
                    _player.RotateTo(new Vector3(transform.position.x, _rayPosition.y, transform.position.z), () =>
                    {
                        _audioController.PriorityPlay(_audioController.AttackPlayerVoices);
                        HitPlayer();
                    });
                }
                else
                {
                    _audioController.PriorityPlay(_audioController.AttackPlayerVoices);
                    HitPlayer();
                }


                // Counts deaths only up to 50. A missing key reads as 0 and becomes 1, and each
                // new count is passed to the MeatStew achievement.
                if (!PlayerPrefs.HasKey("DeathCount") || PlayerPrefs.GetInt("DeathCount") < 50)
                {
                    PlayerPrefs.SetInt("DeathCount", PlayerPrefs.GetInt("DeathCount") + 1);

                    CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.ChangeCompletness(Achievements.AchievementID.MeatStew, 
                        PlayerPrefs.GetInt("DeathCount"));
                }
            }
        }
    }

    private void HitPlayer()
    {
        StartCoroutine(Delay(0.6f, () => _audioController.HitSound()));
        // The hit sound is timed separately at 0.6 s, while the event waits for the attack
        // animation's completion callback.
        _enemyAnimations.Attack(() =>
        {
            if (OnHitPlayer != null)
                OnHitPlayer(DeathType.KillEnemy);
        });
    }

    /// <summary>
    /// Also disables the player's controls in both cases. The butcher already faces the player, so
    /// the forwards are about 180 degrees apart when the player faces it, and under 165 the player
    /// is turned to face it.
    /// </summary>
    private bool RotateForDeath()
    {
        _player.DisableControls();
        var targetDir = _player.transform.forward;
        var playerAngle = AngelBetweenTarget(targetDir);
        if (playerAngle < 165f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void CheckDoorObstacle()
    {
        // Probes straight ahead from the eye point up to _distanceForInteraction. The door
        // component can sit on the hit collider or on one of its parents.
        if(Physics.Raycast(_rayPosition, transform.forward, out _raycast, _distanceForInteraction, _raycastMask))
        {
			InvolveDoor door = _raycast.transform.GetComponent<InvolveDoor>();
			if (door == null) door = _raycast.transform.GetComponentInParent<InvolveDoor>();
			if (door != null)
            {
                // Only a closed, permitted, unlocked and not jammed door is opened. Both
                // _isOpeningDoor and the freeze are cleared by the same 1 s callback. A locked but
                // permitted door changes nothing.
                if (!door.IsOpened && door.HaveInvolvePermission && !door.HaveLock && !door.Jamed)
                {
                    _isOpeningDoor = true;
                    door.Involve(false);
                    StartCoroutine(Delay(1f, () => 
                    {
                        _isOpeningDoor = false;
                        Activate();
                    }));
                    Deactivate();
                }
                else if (!door.HaveInvolvePermission)
                {
                    // A door without permission ends the search but keeps a chase going.
                    _isHaveLastPosition = false;
                }
                else if(door.Jamed)
                {
                    // A jammed door ends both the search and the chase, so the next frame falls
                    // back to patrol unless the player is seen again.
                    _isHaveLastPosition = false;
                    _isDetectPlayer = false;
                }
            }
        }
    }

    /// <summary>
    /// Measured from the eye point, so even standing next to the player it cannot fall below about
    /// the 1.8 height difference when both pivots are level.
    /// </summary>
    private float DistanceToPlayer => Vector3.Distance(_rayPosition, _player.transform.position);

    /// <summary>
    /// Assumes a unit-length direction, since the dot product goes straight into Acos. The player's
    /// forward vector is unit length.
    /// </summary>
    private float AngelBetweenTarget(Vector3 targetDir)
    {
        var product = Vector3.Dot(transform.forward, targetDir);
        var angle = Mathf.Acos(product);
        var degrees = angle * Mathf.Rad2Deg;
        return degrees;
    }

    /// <summary>
    /// Shared one-shot timer. Only the LookBack instance is stored, so it is the only one that can
    /// be stopped.
    /// </summary>
    private IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback.Invoke();
    }




    #region Cheat Methods
    /// <summary>
    /// These setters change fields that the move and detect methods read every frame, so new values
    /// apply on the next Update without restarting.
    /// </summary>
    public void ChangeLookAroundTime(float value)
    {
        _lookAroundTime = value;
    }

    public void ChangePatrollingSpeed(float value)
    {
        _patrollingSpeed = value;
    }

    public void ChangeSpeedToLastPosition(float value)
    {
        _speedToLastPosition = value;
    }

    public void ChangeMoveToPlayerSpeed(float value)
    {
        _moveToPlayerSpeed = value;
    }

    public void ChangeDetectAngle(float value)
    {
        _detectAngle = value;
    }

    public void ChangeDeadDistance(float value)
    {
        _deadDistance = value;
    }

    public void ChangeDistanceDetectWhenPlayerBack(float value)
    {
        _distanceDetectWhenPlayerBack = value;
    }

    public void ChangeDistanceDetect(float value)
    {
        _distanceDetect = value;
    }

    public void ChangeDistanceDetectNoize(float value)
    {
        _distanceDetectNoize = value;
    }

    public void ChangeDetectTime(float value)
    {
        _delayWhenDetect = value;
    }

    #endregion

    /// <summary>
    /// The only place besides Awake that sets agent speed, called from each movement method every
    /// frame.
    /// </summary>
    private void ChangeSpeed(float speed)
    {
        _navMeshAgent.speed = speed;
    }
}
