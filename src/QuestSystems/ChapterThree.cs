/*
 * Runs the third chapter as a Quest. Init hides and prepares the parts, Starting shows them, and
 * the pickup and involve handlers move the task texts and second-sight targets along one step at a
 * time: _cowbar, then the canister and blowtorch merged into the full blowtorch, then the
 * hand-lock key, the chapter symbol and finally the main lock part. That lock's OnInvolved event
 * completes the quest after a three-second delay. EndQuest puts the scene straight into its
 * finished state, removing used items, unlocking doors and placing the enemy at the first default
 * point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuestSystems
{
    public class ChapterThree : Quest
    {
        [SerializeField]
        private InvolveDoor _jamDoor;

        [SerializeField]
        private PickUp _cowbar;

        [SerializeField]
        private Involve _cowbarObstacle;

        [SerializeField]
        private InvolveLock mainLockPart;

        [SerializeField]
        private PickUp _blowtorch;

        [SerializeField]
        private PickUpComponent _blowtorchFull;

        [SerializeField]
        private PickUp _chapterSymbol;

        [SerializeField]
        private PickUp _canister;

        [SerializeField]
        private DoorKey _bigMetalLockDoor;

        [SerializeField]
        private DoorKey _keyMapGreenDoor;

        [SerializeField]
        private DoorKey _handLockDoor;

        [SerializeField]
        private Transform _enemyPointsHandTake;

        [SerializeField]
        private GameObject chapterSymbolFiller;

        public override void Init()
        {
            // Completion comes from the main lock part's own event, not from OnInvolve below.
            mainLockPart.OnInvolved += OnChapterSymbolUsed; 

            _jamDoor.Jam();
            _cowbar.Init();
            _blowtorch.Init();
            // The full blowtorch stays hidden until Starting; the player receives its item through
            // ChangeBlowtorchToFull, not by picking it up.
            _blowtorchFull.gameObject.SetActive(false);
            _handLockDoor.Init();
            _canister.Init();
            _cowbarObstacle.Init();
            _bigMetalLockDoor.Init();
        }

        void OnChapterSymbolUsed()
        {
            // The delay runs as a coroutine on this component, so if its GameObject is deactivated
            // or destroyed within the 3 seconds, the enemy is not activated and QuestDone is not
            // called.
            StartCoroutine(Delay(3f, () =>
            {
                // Clears one stored PlayerPrefs string and sets another to "True".
                PlayerPrefs.SetString("ShownChaperBtn", string.Empty);
                PlayerPrefs.SetString("ShowRateUs", "True");

                // The enemy is switched on with noise detection only at the end of this chapter.
                SceneSingelton<EnemyController>.Instance.Activate();
                SceneSingelton<EnemyController>.Instance.ChangeNoizeDetecting(true);

                QuestDone();
            }));
        }

        public override void EndQuest()
        {
            // Builds the finished state without replaying the chapter: used items are destroyed,
            // their locks removed and the tools given to the player.
            chapterSymbolFiller.SetActive(true);

            Destroy(_blowtorch.SceneObject);
            Destroy(_canister.SceneObject);
            Destroy(_blowtorchFull.gameObject);
            Destroy(_handLockDoor.KeyGameObject);

            // The green door key is removed from the player's inventory before its scene object is
            // destroyed.
            SceneSingelton<PlayerController>.Instance.DellItem(_keyMapGreenDoor.Key);
            Destroy(_keyMapGreenDoor.KeyGameObject);

            Destroy(_cowbarObstacle.SceneInvolve.gameObject);
            _bigMetalLockDoor.SceneInvolve.RemoveLock();
            _handLockDoor.SceneInvolve.RemoveLock();

            _jamDoor.Wedge();
            // The player gets _cowbar as found, while its scene object is hidden rather than
            // destroyed.
            SceneSingelton<PlayerController>.Instance.AddFound(_cowbar.Item);
            _cowbar.SceneObject.SetActive(false);

            // GetEnemyPoints leaves out the parent, so index 0 is its first descendant; a parent
            // with no children makes this throw ArgumentOutOfRangeException.
            SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
        }

        public override void Starting()
        {
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyDefauldPointParent), true);
            // Fear checking is started only when it is not already running, so starting the
            // chapter again does not start it twice.
            if (!SceneSingelton<PlayerController>.Instance.PlayerFear.IsFearActivated)
            {
                SceneSingelton<PlayerController>.Instance.PlayerFear.StartCheckFear();
            }

            _jamDoor.Wedge();
            _cowbar.Activate();
            _blowtorch.Activate();
            _canister.Activate();
            _handLockDoor.Activate();
            _blowtorchFull.gameObject.SetActive(true);
            _cowbarObstacle.Activate();
            _bigMetalLockDoor.Activate();

            // Indices up to 4 are used in this class, so _taskTexts needs at least five entries.
            AddTaskText(_taskTexts[0]);
            AddTaskText(_taskTexts[1]);
            SetFindObject(new List<GameObject>() { _cowbar.SceneObject});
        }

        void ChangeBlowtorchToFull()
        {
            // Called from both the canister and blowtorch callbacks, so the merge happens on
            // whichever of the two is picked second. Example: canister first fails this test; the
            // blowtorch later passes it. Each PickUp fires its callback once, so the merge runs
            // once.
            if (_canister.PickUped && _blowtorch.PickUped)
            {
                SceneSingelton<PlayerController>.Instance.DellItem(_blowtorch.Item);
                SceneSingelton<PlayerController>.Instance.DellItem(_canister.Item);
                SceneSingelton<PlayerController>.Instance.AddFound(_blowtorchFull.Item);

                DeleteTaskText(_taskTexts[1]);
                AddTaskText(_taskTexts[2]);
                SetFindObject(_handLockDoor.KeyGameObject);
            }
        }

        public override void OnPickUp(PickUpComponent pickUp)
        {
            // Every pickup is offered to every part; each part reacts only to its own item, and
            // only the first time.
            _cowbar.OnPickUp(pickUp, () =>
            {
                SetFindObject(new List<GameObject>() { _canister.SceneObject, _blowtorch.SceneObject });
            });

            _canister.OnPickUp(pickUp, () =>
            {
                // The blowtorch is targeted first; if the merge then succeeds, its own
                // SetFindObject replaces this target with the hand-lock key.
                SetFindObject(_blowtorch.SceneObject);
                ChangeBlowtorchToFull();
            });
            _blowtorch.OnPickUp(pickUp, () => 
            {
                ChangeBlowtorchToFull();
            });
            // Taking the hand-lock key moves the task from index 2 to 3, points at its lock,
            // grants an achievement and sends the enemy along the points under
            // _enemyPointsHandTake.
            _handLockDoor.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[2]);
                AddTaskText(_taskTexts[3]);
                SetFindObject(_handLockDoor.SceneInvolve.Lock.gameObject);
                CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(Achievements.AchievementID.MissingPart);
                SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyPointsHandTake), true);
            });
            // Picking up the chapter symbol moves the task from index 3 to 4 and points at the
            // main lock part, whose event ends the chapter.
            _chapterSymbol.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[3]);
                AddTaskText(_taskTexts[4]);
                SetFindObject(mainLockPart.gameObject);
            });
            // The empty callback still marks the key as picked up inside the DoorKey.
            _keyMapGreenDoor.OnPickUp(pickUp, () => { });
        }

        public override void OnInvolve(InvolveComponent involve)
        {
            _cowbarObstacle.OnInvolve(involve, () =>
            {
                // Clearing the obstacle hands the player the _cowbar item and grants an
                // achievement.
                SceneSingelton<PlayerController>.Instance.AddFound(_cowbar.Item);
                CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(Achievements.AchievementID.MrFreeman);

                // Ghost is granted only when PlayerPrefs holds no "DetectPlayer" key.
                if (!PlayerPrefs.HasKey("DetectPlayer"))
                    CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(Achievements.AchievementID.Ghost);
            });
            _bigMetalLockDoor.OnInvolve(involve, () => { });
            _handLockDoor.OnInvolve(involve, () => { });
            // Opening the green door removes its key from both the player's items and the UI
            // inventory.
            _keyMapGreenDoor.OnInvolve(involve, () =>
            {
                SceneSingelton<PlayerController>.Instance.DellItem(_keyMapGreenDoor.Key);
                SceneSingelton<UIController>.Instance.DellInventoryItem(_keyMapGreenDoor.Key);
            });
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
        }

        public override void OnEventTriggerExit(EventTrigger eventTrigger)
        {
        }

        /// <summary>
        /// Waits the given seconds of scaled game time, then runs the callback once.
        /// </summary>
        IEnumerator Delay(float time, System.Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }
    }
}
