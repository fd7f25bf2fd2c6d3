/*
 * Runs the fifth chapter as a chain of pickups, interactions and one trap trigger. Each finished
 * step swaps task texts by index in _taskTexts and points SetFindObject at the next target. Init
 * prepares the scene objects and subscribes to the silver and gold main-lock events. Starting then
 * activates the objects, sets the enemy route and adds tasks 0 to 2. OnPickUp, OnInvolve and
 * OnEventTriggerEnter hand each incoming component to every wrapper along with that step's
 * callback. The chapter ends two seconds after both main-lock events have fired, in either order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuestSystems
{
    public class ChapterFive : Quest
    {
        [SerializeField] private Transform _enemyPointsWhenGelleryOpened;
        [SerializeField] private Transform _enemyPointsWhenGetTrap;
        [SerializeField] private InvolveDoor _jamDoor;
        [SerializeField] private InvolveDoor _redKeyDoor;
        [SerializeField] private GameObject finalLock;
        [SerializeField] private InvolveLock _silverMainLock;
        [SerializeField] private InvolveLock _goldMainLock;
        [SerializeField] private PickUp _fireExtinguisher;
        [SerializeField] private Involve _fire;
        [SerializeField] private PickUp _statue;
        [SerializeField] private Involve _statueLock;
        [SerializeField] private PickUp _trap;
        [SerializeField] private PickUp _hammer;
        [SerializeField] private PickUp _goldenSymbol;
        [SerializeField] private Involve _glassObstacle;
        [SerializeField] private DoorKey _keyCard3Door;
        [SerializeField] private InvolveComponent _windowFall;
        [SerializeField] private InvolveComponent _trapPoint;
        [SerializeField] private Transform _enemyPointWhenTrapPlaced;
        [SerializeField] private MainDoor _removeMainDoorLock;
        [SerializeField] private EventTriggerPart _trapEvent;
        [SerializeField] private SpriteAnimationController _kerosineNecessary;
        [SerializeField] private PickUp _bottleKerosene;
        [SerializeField] private Animation mainDoorAnimation;


        /// <summary>
        /// Seconds the enemy stays trapped before OnHitTrap's delayed callback releases it. It is
        /// set in the Inspector and defaults to 8.
        /// </summary>
        [SerializeField] private float _enemyInTrapTime = 8;
        /// <summary>
        /// True while the enemy is held by the trap. It stops OnHitTrap from running again until
        /// the delayed release clears it.
        /// </summary>
        private bool _inTrap;

        /// <summary>
        /// Each flag is set once by its lock's event and never cleared. EndChapterActions runs once
        /// both are true.
        /// </summary>
        private bool isGoldenMainLockOpen = false;
        private bool isSilverMainLockOpen = false;

        /// <summary>
        /// The main-lock events are subscribed here, so Init must run before either lock can be
        /// involved. The fire object, the window-fall component and the trap point start hidden;
        /// Starting, the golden symbol pickup and the trap pickup show them later.
        /// </summary>
        public override void Init()
        {
            Debug.LogWarning("ChapterFive Inited");

            _jamDoor.Jam();
            _silverMainLock.OnInvolved += _silverMainLock_OnInvolved;
            _goldMainLock.OnInvolved += _goldMainLock_OnInvolved;
            _fireExtinguisher.Init();
            _fire.Init();
            _fire.SceneInvolve.gameObject.SetActive(false);
            _statue.Init();
            _statueLock.Init();
            _trap.Init();
            _hammer.Init();
            _goldenSymbol.Init();
            _glassObstacle.Init();

            _trapEvent.Init();

            _bottleKerosene.Init();

            _keyCard3Door.Init();

            _windowFall.gameObject.SetActive(false);
            _trapPoint.gameObject.SetActive(false);
        }

        private void _goldMainLock_OnInvolved()
        {
            isGoldenMainLockOpen = true;
            // Either lock may open first. If silver opens first, the check returns false; when
            // gold opens later, both flags are true and EndChapterActions starts.
            if (CheckForBothMainLocksOpened())
                EndChapterActions();
        }

        private void _silverMainLock_OnInvolved()
        {
            isSilverMainLockOpen = true;
            if (CheckForBothMainLocksOpened())
                EndChapterActions();
        }

        private bool CheckForBothMainLocksOpened()
        {
            return isGoldenMainLockOpen && isSilverMainLockOpen;
        }

        private void EndChapterActions()
        {
            // After a two-second wait, this hides the final lock, opens and animates the main
            // door, runs the end-game action and marks the quest done.
            StartCoroutine(Delay(() =>
            {
                finalLock.SetActive(false);
                _removeMainDoorLock._mainDoor.OpenDoor();
                mainDoorAnimation.Play();
                SceneSingelton<GameActions>.Instance.EndGameAction();
                QuestDone();
            }, 2f));
        }

        public override void ResetUnitPositions()
        {
            // Places the enemy at the first point under the default parent, so that parent needs
            // at least one point.
            SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
        }

        public override void Starting()
        {
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyDefauldPointParent), true);
            // Fear checking starts only if it is not already active, so a second Starting call
            // does not start it twice.
            if (!SceneSingelton<PlayerController>.Instance.PlayerFear.IsFearActivated)
                SceneSingelton<PlayerController>.Instance.PlayerFear.StartCheckFear();

            _removeMainDoorLock.Init();

            _jamDoor.Wedge();

            _statue.Activate();
            _statueLock.Activate();
            // The fire object hidden in Init is shown before the fire interaction is activated.
            _fire.SceneInvolve.gameObject.SetActive(true);
            _fire.Activate();
            _fireExtinguisher.Activate();

            _trap.Activate();
            _hammer.Activate();
            _goldenSymbol.Init();
            _glassObstacle.Activate();
            _bottleKerosene.Activate();
            _keyCard3Door.Activate();

            CloseDoors();

            AddTaskText(_taskTexts[0]);
            AddTaskText(_taskTexts[1]);
            AddTaskText(_taskTexts[2]);

            // Turns the lamp off if it is on, then puts it into the needs-kerosene state with the
            // given animation. The kerosene pickup later clears this with LampGassState(false,
            // null).
            if (SceneSingelton<PlayerController>.Instance.LampActivated) SceneSingelton<PlayerController>.Instance.SwitchLampState();
            SceneSingelton<PlayerController>.Instance.LampGassState(true, _kerosineNecessary);

            // The first find target is the kerosene bottle, which matches the lamp's fuel state
            // set above.
            SetFindObject(_bottleKerosene.SceneObject);
        }

        /// <summary>
        /// Adds task 7 only when the golden symbol is picked up and the glass obstacle has been
        /// involved. Both events call this, so whichever of the two happens second adds the task.
        /// </summary>
        private void CheckOnGlassBreakeAndGetGoldKey()
        {
            if (_goldenSymbol.PickUped && _glassObstacle.Involved) AddTaskText(_taskTexts[7]);
        }

        /// <summary>
        /// Deletes task 6 under the same two conditions. It is also called when the trap is placed.
        /// </summary>
        private void CheckOnGlassBreakeAndTrapPlaced()
        {
            if (_goldenSymbol.PickUped && _glassObstacle.Involved) DeleteTaskText(_taskTexts[6]);
        }


        public override void OnPickUp(PickUpComponent pickUp)
        {
            // Picking up the trap reveals the trap point, switches the enemy to the trap route,
            // replaces task 4 with task 6 and targets the trap point.
            _trap.OnPickUp(pickUp, () =>
            {
                _trapPoint.gameObject.SetActive(true);
                SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsWhenGetTrap), true);
                DeleteTaskText(_taskTexts[4]);
                AddTaskText(_taskTexts[6]);
                SetFindObject(new List<GameObject> { _trapPoint.gameObject });
            });

            _hammer.OnPickUp(pickUp, () =>
            {
                SetFindObject(_goldenSymbol.SceneObject);
            });

            _goldenSymbol.OnPickUp(pickUp, () =>
            {
                // Enables the window-fall component, which OnInvolve then handles as the balcony
                // fall.
                _windowFall.gameObject.SetActive(true);
                DeleteTaskText(_taskTexts[0]);
                CheckOnGlassBreakeAndTrapPlaced();
                CheckOnGlassBreakeAndGetGoldKey();
            });

            _fireExtinguisher.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[3]);

                AddTaskText(_taskTexts[4]);
                SetFindObject(_trap.SceneObject);
            });

            _statue.OnPickUp(pickUp, () =>
            {
                AddTaskText(_taskTexts[3]);
                SetFindObject(_statueLock.SceneInvolve.gameObject);
            });

            _bottleKerosene.OnPickUp(pickUp, () =>
            {
                // The kerosene bottle leaves the inventory at once, and the lamp's fuel
                // requirement is cleared.
                SceneSingelton<PlayerController>.Instance.DellItem(_bottleKerosene.Item);
                SceneSingelton<PlayerController>.Instance.LampGassState(false, null);

                DeleteTaskText(_taskTexts[1]);
                SetFindObject(_statue.SceneObject);

            });

            _keyCard3Door.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[5]);
                SetFindObject(_fireExtinguisher.SceneObject);
            });
        }

        public override void OnInvolve(InvolveComponent involve)
        {
            _fire.OnInvolve(involve, () =>
            {
                AddTaskText(_taskTexts[5]);
                SetFindObject(_hammer.SceneObject);
            });

            _glassObstacle.OnInvolve(involve, () =>
            {
                CheckOnGlassBreakeAndTrapPlaced();
                CheckOnGlassBreakeAndGetGoldKey();
            });

            // Subscribed at the first OnInvolve call; dropping it first keeps it to one handler.
            _redKeyDoor.OnInvolved -= RedKeyDoorOpened;
            _redKeyDoor.OnInvolved += RedKeyDoorOpened;

            _statueLock.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[2]);
                SetFindObject(_keyCard3Door.KeyGameObject);
            });

            // Placing the trap arms the trap event so OnEventTriggerEnter can fire OnHitTrap. It
            // also removes the trap item from the player and moves the enemy to the trap position.
            if (_trapPoint == involve)
            {
                _trapEvent.Activate();
                SceneSingelton<PlayerController>.Instance.DellItem(_trap.Item);
                SceneSingelton<EnemyController>.Instance.ChangePosition(_enemyPointWhenTrapPlaced);
                CheckOnGlassBreakeAndTrapPlaced();

                SetFindObject(new List<GameObject> { _glassObstacle.SceneInvolve.gameObject });
            }

            // Involving the window fall runs the balcony-fall action and then targets the final
            // lock.
            if (_windowFall == involve)
            {
                SceneSingelton<GameActions>.Instance.FallFromBalkonyGameAction();
                SetFindObject(finalLock);
            }

            // The key-card door is still offered the interaction, but it has no follow-up step.
            _keyCard3Door.OnInvolve(involve, () => { });
        }

        /// <summary>
        /// Runs from the _redKeyDoor event subscribed in OnInvolve. It switches the enemy to the
        /// _enemyPointsWhenGelleryOpened route and deletes task 3.
        /// </summary>
        private void RedKeyDoorOpened()
        {
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsWhenGelleryOpened), true);
            DeleteTaskText(_taskTexts[3]);
        }

        public override void OnHide(HideComponent hide)
        {

        }


        private void OnHitTrap()

        {
            // A hit that arrives while the enemy is already trapped returns here, so only one
            // release delay is pending at a time.
            if (_inTrap)
                return;
            Debug.Log("HitTrap");
            _inTrap = true;
            SceneSingelton<EnemyController>.Instance.HitTrap();
            // The golden symbol is activated on every trap hit that passes the guard.
            _goldenSymbol.Activate();
            StartCoroutine(Delay(() =>
            {
                // After _enemyInTrapTime seconds (8 by default), this re-inits the trap event,
                // releases the enemy and clears _inTrap so OnHitTrap can run again.
                _trapEvent.Init();
                SceneSingelton<EnemyController>.Instance.LeaveTrap();
                _inTrap = false;
            }, _enemyInTrapTime));
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
            _trapEvent.OnEventTriggerEnter(eventTrigger, OnHitTrap);
        }

        public override void OnEventTriggerExit(EventTrigger eventTrigger)
        {
            
        }

        /// <summary>
        /// Waits the given seconds using Unity's scaled time, so changing Time.timeScale stretches
        /// or shortens the wait, and then invokes the callback.
        /// </summary>
        private IEnumerator Delay(System.Action callback, float delay)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }
    }
}
