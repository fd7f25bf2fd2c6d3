/*
 * Runs the second chapter as a Quest. The green key opens its door, which sends the enemy
 * elsewhere and asks for two code pieces; once both are picked they merge into a full code that
 * opens the code door, whose event points the player at the chapter lock, and opening that lock
 * completes the quest. A hide zone shows a tutorial once, and entering the bad hiding spot starts
 * the monster search; on a launch where the tutorial marker is already saved, a timer starts that
 * search instead. _hideInBad makes sure the search runs once, and EndQuest sets up the finished
 * scene, with the far-corridor flag in SaveStorage deciding how the green doors end up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Achievements;

namespace QuestSystems
{
    public class ChapterTwo : Quest
    {
        [SerializeField]
        private Transform _enemyPointsWhenGreenDoorUnLocked;
        [SerializeField]
        private Transform _enemyPointsWhenGoldKeyPickUp;
        [SerializeField]
        private Transform _enemyPointsWhenPlayerHide;

        [SerializeField]
        private InvolveDoor _jamDoor;

        [SerializeField]
        private List<InvolveDoor> firestSceneDoor;

        [SerializeField]
        private DoorKey _keyMapGreenDoor;
        [SerializeField]
        private DoorKey _keyMapGreenDoor2;
        [SerializeField]
        private PickUp _keyCode1;
        [SerializeField]
        private PickUp _keyCode2;
        [SerializeField]
        private DoorKey _fullKeyCodeDoor;
        [SerializeField]
        private InvolveDoor _doorWithCode;
        [SerializeField]
        private PickUpComponent _fullKeyCode;
        [SerializeField]
        private MainDoor _removeMainDoorLock;
        [SerializeField]
        private InvolveLock chapterMainLock;
        [SerializeField]
        private EventTrigger _hideZone;
        [SerializeField]
        private HideComponent _hideZoneBad;
        [SerializeField]
        private InvolveDoor _jamSecondDoor;

        [SerializeField]
        private LocalizatedText _hideTutorialText;

        [SerializeField]
        private LocalizatedText _monsterSearchText;

        /// <summary>
        /// Counts picked code pieces; each piece's callback fires once, so the count goes from 0 to
        /// at most 2.
        /// </summary>
        int _foundKeyCode = 0;

        bool _useKeyMapGreen = false;

        /// <summary>
        /// Set at the end of Starting; the trigger handlers ignore events until then.
        /// </summary>
        bool chapterIsStarted = false;
        /// <summary>
        /// Set once the monster search has started, from the bad hiding spot or from the repeat
        /// launch's delay, so that it starts only once.
        /// </summary>
        bool _hideInBad = false;

        /// <summary>
        /// Seconds InitializeEnemy waits before starting the search on a repeat launch.
        /// </summary>
        [SerializeField]
        private float initializeInEnemyTime;

        [SerializeField]
        private GameObject chapterSymbolFiller;

        /// <summary>
        /// Name of a permanent save variable: once set, the hide tutorial is not shown again and
        /// Starting takes the repeat-launch path.
        /// </summary>
        private static readonly string HiddingMessageKey = "Hidding message marker";

        public override void Init()
        {
            Debug.LogWarning("ChapterTwo Inited");
            // The code door and chapter lock report through their own events, not through
            // OnInvolve.
            _doorWithCode.OnInvolved += OnCodeDoorOpened;
            chapterMainLock.OnInvolved += OnOpenChapterLock;
            
            _jamDoor.Jam();
            _keyMapGreenDoor.Init();
            _keyMapGreenDoor2.Init();
            _keyCode1.Init();
            _keyCode2.Init();
            _fullKeyCodeDoor.Init();
            _removeMainDoorLock.Init();
        }

        void OnCodeDoorOpened()
        {
            // Opening the code door uses up the full code item, moves the task from index 3 to 4
            // and points at the item the chapter lock needs.
            SceneSingelton<PlayerController>.Instance.DellItem(_fullKeyCode.Item);
            DeleteTaskText(_taskTexts[3]);
            AddTaskText(_taskTexts[4]);
            SetFindObject(chapterMainLock.RequiredItem.GO);
        }

        void OnOpenChapterLock()
        {
            // Shade is granted only when PlayerPrefs holds no "DetectPlayer" key; the quest is
            // done either way.
            if (!PlayerPrefs.HasKey("DetectPlayer"))
                CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(Achievements.AchievementID.Shade);
            QuestDone();
        }

        public override void EndQuest()
        {
            chapterSymbolFiller.SetActive(true);

            Destroy(_keyCode1.SceneObject.gameObject);
            Destroy(_keyCode2.SceneObject.gameObject);
            Destroy(_fullKeyCode.gameObject);
            _jamDoor.Wedge();
            // If the second green door was never opened, the player keeps _keyMapGreenDoor's key
            // as found; otherwise _keyMapGreenDoor2's lock is removed outright.
            if (!SceneSingelton<QuestSystem>.Instance.SaveStorage.HasOpenedFarCorridor)
            {
                SceneSingelton<PlayerController>.Instance.AddFound(_keyMapGreenDoor.Key);
            }
            else
            {
                _keyMapGreenDoor2.SceneInvolve.RemoveLock();
            }
            _keyMapGreenDoor.KeyGameObject.SetActive(false);
            Destroy(_removeMainDoorLock.PickUp.SceneObject);

            // Index 0 is the first descendant of the default point parent; with no children this
            // throws.
            SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
        }

        /// <summary>
        /// On a repeat launch, starts the search after the delay unless the bad hiding spot already
        /// did, then sets the flag in both cases so neither path runs it again.
        /// </summary>
        IEnumerator InitializeEnemy()
        {
            yield return new WaitForSeconds(initializeInEnemyTime);
            if (!_hideInBad) StartEnemySearch();
            _hideInBad = true;
        }

        public override void Starting()
        {
            if (!SceneSingelton<PlayerController>.Instance.PlayerFear.IsFearActivated)
            {
                SceneSingelton<PlayerController>.Instance.PlayerFear.StartCheckFear();
            }
            // The enemy starts active at its first default point but with noise detection off;
            // StartEnemySearch turns it on.
            SceneSingelton<EnemyController>.Instance.Activate();
            SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyDefauldPointParent), true);
            SceneSingelton<EnemyController>.Instance.ChangeNoizeDetecting(false);
            // A saved marker means the tutorial was already seen, so the search is started on a
            // timer and the monster search hint is shown.
            if (SaveManagementHelper.IsPermanentVariableSet(HiddingMessageKey))
            {
                Debug.LogWarning("Secondary launch of second chapter!");
                StartCoroutine(InitializeEnemy());
                SceneSingelton<UIController>.Instance.EnableHelp(true, 5f, 4f, _monsterSearchText.ToString());
            }

            foreach (var door in firestSceneDoor)
            {
                door.OpenDoor();
            }

            // The jam door is wedged and then opened, while the second jam door is jammed until
            // the search starts.
            _jamDoor.Wedge();
            _jamDoor.OpenDoor();
            _jamSecondDoor.Jam();

            _keyMapGreenDoor.Activate();
            _keyMapGreenDoor2.Activate();
            _keyCode1.Activate();
            _keyCode2.Activate();
            _fullKeyCodeDoor.Activate();
            _removeMainDoorLock.Activate();
            _keyMapGreenDoor.Activate();

            AddTaskText(_taskTexts[0]);
            AddTaskText(_taskTexts[1]);
            // Tasks 0 and 1 are shown and the first target is the green door key.
            SetFindObject(_keyMapGreenDoor.KeyGameObject);

            chapterIsStarted = true;
        }

        void CheckIfBothCodesFound()
        {
            // Both pieces are needed. Example: _keyCode1 raises the count to 1 and nothing merges;
            // _keyCode2 raises it to 2, both pieces are swapped for the full code, the task moves
            // from index 2 to 3 and the code door's lock becomes the target.
            if (_foundKeyCode >= 2)
            {
                SceneSingelton<PlayerController>.Instance.DellItem(_keyCode1.Item);
                SceneSingelton<PlayerController>.Instance.DellItem(_keyCode2.Item);
                SceneSingelton<PlayerController>.Instance.AddFound(_fullKeyCode.Item);

                DeleteTaskText(_taskTexts[2]);
                AddTaskText(_taskTexts[3]);
                SetFindObject(_fullKeyCodeDoor.SceneInvolve.Lock.gameObject);
            }
        }

        public override void OnPickUp(PickUpComponent pickUp)
        {
            _keyMapGreenDoor.OnPickUp(pickUp, () =>
            {
                // After the green key is picked, its door's lock becomes the target.
                SetFindObject(_keyMapGreenDoor.SceneInvolve.Lock.gameObject);
                DeleteTaskText(_taskTexts[1]);
            });
            _keyCode1.OnPickUp(pickUp, () =>
            {
                _foundKeyCode++;
                // The other piece is targeted first; when both are found, CheckIfBothCodesFound
                // replaces the target with the code door lock.
                SetFindObject(_keyCode2.SceneObject);
                CheckIfBothCodesFound();
            });
            _keyCode2.OnPickUp(pickUp, () =>
            {
                _foundKeyCode++;
                SetFindObject(_keyCode1.SceneObject);
                CheckIfBothCodesFound();
            });
            _removeMainDoorLock.OnPickUp(pickUp, () =>
            {
                // Picking the main door lock item points at that door's current lock and moves the
                // enemy to the points under _enemyPointsWhenGoldKeyPickUp.
                SetFindObject(_removeMainDoorLock._mainDoor.CurrentLock.gameObject);
                SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsWhenGoldKeyPickUp), true);
            });
        }

        public override void OnInvolve(InvolveComponent involve)
        {
            // The empty callback only marks the code door as involved.
            _fullKeyCodeDoor.OnInvolve(involve, () => { });
            // Opening the green door moves the task from index 1 to 2, redirects the enemy,
            // targets both code pieces and shows the key in the UI inventory.
            _keyMapGreenDoor.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[1]);
                AddTaskText(_taskTexts[2]);
                SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsWhenGreenDoorUnLocked), true);
                SetFindObject(new List<GameObject>() { _keyCode1.SceneObject, _keyCode2.SceneObject });

                SceneSingelton<UIController>.Instance.AddInventoryItem(_keyMapGreenDoor.Key);
            });
            _keyMapGreenDoor2.OnInvolve(involve, () =>
            {
                // Recorded in the shared save storage so EndQuest can tell whether the far
                // corridor was opened.
                SceneSingelton<QuestSystem>.Instance.SaveStorage.HasOpenedFarCorridor = true;
            });
        }

        public override void OnHide(HideComponent hide)
        {
            // Only the bad hiding spot counts, and only before the search has started; it also
            // hides any help text.
            if (_hideZoneBad == hide && !_hideInBad)
            {
                StartEnemySearch();
                _hideInBad = true;
                SceneSingelton<UIController>.Instance.EnableHelp(false, 0, -1, "");
            }
        }

        void StartEnemySearch()
        {

            // Also runs from InitializeEnemy, but only once in all. The hide zone is destroyed here,
            // so its trigger events never fire again.
            _jamSecondDoor.Wedge();
            // Patrol switches to the points under _enemyPointsWhenPlayerHide and noise detection
            // is turned on, after Starting turned it off.
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsWhenPlayerHide), true);
            SceneSingelton<EnemyController>.Instance.ChangeNoizeDetecting(true);
            Destroy(_hideZone.gameObject);
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
            if (!chapterIsStarted) return;
            // The tutorial shows on entry only while the permanent marker is unset; setting it
            // here makes later launches take the repeat path in Starting.
            if (_hideZone == eventTrigger && !SaveManagementHelper.IsPermanentVariableSet(HiddingMessageKey))
            {
                SceneSingelton<UIController>.Instance.EnableHelp(true, 0, -1, _hideTutorialText.ToString());
                SaveManagementHelper.SetPermanentVariable(HiddingMessageKey);
            }
        }

        public override void OnEventTriggerExit(EventTrigger eventTrigger)
        {
            if (!chapterIsStarted) return;
            // Leaving the zone hides the help text whether or not the tutorial was shown.
            if (_hideZone == eventTrigger)
            {
                SceneSingelton<UIController>.Instance.EnableHelp(false, 0, -1, "");
            }
        }
    }
}
