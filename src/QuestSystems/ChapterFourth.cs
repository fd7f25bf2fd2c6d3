/*
 * Drives the fourth chapter through the lamp, the sledgehammer, bucket and nippers, the keys, the
 * switchboard and the silver symbol. Each callback swaps task texts by index and sets the next
 * find target. Init prepares every wrapper and leaves the safe box jammed; Starting activates them
 * and adds tasks 0 and 1. Entering the locked-door trigger, which the silver symbol pickup
 * activates, awards achievements by difficulty and completes the quest. EndQuest removes the
 * chapter's props and triggers, lifts its door locks and records the silver symbol as found.
 */
using System.Collections.Generic;
using UnityEngine;
using Achievements;
using Analytics;

namespace QuestSystems
{
    public class ChapterFourth : Quest
    {
        [SerializeField] private EventTriggerPart _basementTrigger;
        [SerializeField] private FearZone _basementFearZone;
        [SerializeField] private EventTriggerPart _lockedDoorTrigger;
        [SerializeField] private EventTriggerPart _safeboxTrigger;
        [SerializeField] private InvolveDoor _jamDoor;
        [SerializeField] private PickUp _lamp;
        [SerializeField] private Involve _cowbarObstacle;
        [SerializeField] private DoorKey _sledgehammerDoor;
        [SerializeField] private PickUp _bucket;
        [SerializeField] private Involve _waterAcid;
        [SerializeField] private DoorKey _codeKey2Door;
        [SerializeField] private DoorKey _keySilverDoor;
        [SerializeField] private Involve _electricSwitchboard;
        [SerializeField] private InvolveDoor _safeBox;
        [SerializeField] private PickUp _nippers;
        [SerializeField] private PickUpComponent _cutWiresStump;
        [SerializeField] private InvolveDoor _doorLockWhenCutWires;
        [SerializeField] private GameObject _doorInscription;
        [SerializeField] private PickUpComponent _cowbar;
        [SerializeField] private MainDoor _removeMainDoorLock;
        [SerializeField] private PickUp _silverSymbol;
        [SerializeField] private GameObject chapterSymbolFiller;


        private bool _pickUpLamp;

        public override void Init()
        {
            _jamDoor.Jam();

            _codeKey2Door.Init();
            _bucket.Init();
            _sledgehammerDoor.Init();
            _lamp.Init();
            _nippers.Init();
            _waterAcid.Init();
            _cowbarObstacle.Init();
            _keySilverDoor.Init();
            _electricSwitchboard.Init();
            _safeBox.Init();
            _silverSymbol.Init();
            _removeMainDoorLock.Init();

            _doorInscription.SetActive(false);
            _lockedDoorTrigger.Init();
            _safeboxTrigger.Init();

            // The safe box stays jammed until the electric switchboard callback wedges it and
            // opens it.
            _safeBox.Jam();
        }

        public override void EndQuest()
        {
            // The teardown destroys props, keys and triggers, then strips the three key-door
            // locks. It leaves the player with the silver symbol recorded as found.
            Destroy(_lamp.SceneObject);
            Destroy(_bucket.SceneObject);

            Destroy(_sledgehammerDoor.KeyGameObject);
            Destroy(_codeKey2Door.KeyGameObject);
            Destroy(_keySilverDoor.KeyGameObject);

            Destroy(_nippers.SceneObject);
            SceneSingelton<PlayerController>.Instance.DellItem(_cowbar.Item);

            // The silver symbol is re-initialised before its item is added as found for the
            // player.
            _silverSymbol.Init();
            SceneSingelton<PlayerController>.Instance.AddFound(_silverSymbol.Item);

            Destroy(_cowbar.gameObject);
            Destroy(_waterAcid.SceneInvolve.gameObject);
            Destroy(_electricSwitchboard.SceneInvolve.gameObject);
            Destroy(_cowbarObstacle.SceneInvolve.gameObject);
            Destroy(_safeboxTrigger.Trigger.gameObject);
            Destroy(_lockedDoorTrigger.Trigger.gameObject);
            _keySilverDoor.SceneInvolve.RemoveLock();
            _sledgehammerDoor.SceneInvolve.RemoveLock();
            _codeKey2Door.SceneInvolve.RemoveLock();
            _jamDoor.Wedge();
            _doorInscription.SetActive(true);

            // OpenCloseDoor toggles the door, so an open door is shut first and then jammed,
            // leaving it closed and jammed.
            if (_doorLockWhenCutWires.IsOpened) _doorLockWhenCutWires.OpenCloseDoor();
            _doorLockWhenCutWires.Jam();
            SceneSingelton<PlayerController>.Instance.FindLamp();
        }

        public override void Starting()
        {
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyDefauldPointParent), true);
            if (!SceneSingelton<PlayerController>.Instance.PlayerFear.IsFearActivated)
                SceneSingelton<PlayerController>.Instance.PlayerFear.StartCheckFear();

            // The _cowbar pickup object and the _cowbarObstacle required object both start hidden.
            _cowbar.gameObject.SetActive(false);
            _sledgehammerDoor.Activate();

            _jamDoor.Wedge();

            _codeKey2Door.Activate();
            _bucket.Activate();
            _waterAcid.Activate();
            _nippers.Activate();
            _lamp.Activate();
            _keySilverDoor.Activate();

            _cowbarObstacle.Activate();
            _electricSwitchboard.Activate();
            _cowbarObstacle.RequiredGameObject.SetActive(false);


            _removeMainDoorLock.Activate();

            _silverSymbol.Activate();
            _safeboxTrigger.Activate();

            AddTaskText(_taskTexts[0]);
            AddTaskText(_taskTexts[1]);

            // The first find target is the lamp, matching task 1.
            SetFindObject(_lamp.SceneObject);
        }

        /// <summary>
        /// Deletes task 4 once both the bucket and the nippers are picked up. Both pickups call
        /// this: picking the nippers first changes nothing, and picking the bucket afterwards
        /// removes the task.
        /// </summary>
        private void CheckBucketAndNippers()
        {
            if (_bucket.PickUped && _nippers.PickUped)
            {
                DeleteTaskText(_taskTexts[4]);
            }
        }


        public override void OnPickUp(PickUpComponent pickUp)
        {
            // Picking up the silver symbol jams the cut-wires door and activates the locked-door
            // trigger that ends the chapter. It also replaces task 10 with task 11.
            _silverSymbol.OnPickUp(pickUp, () =>
            {
                _doorLockWhenCutWires.Jam();
                _lockedDoorTrigger.Activate();
                DeleteTaskText(_taskTexts[10]);
                AddTaskText(_taskTexts[11]);
            });

            _lamp.OnPickUp(pickUp, () =>
            {
                SceneSingelton<PlayerController>.Instance.FindLamp();
                // The lamp item is removed from the inventory right after FindLamp, so the lamp
                // lives on the player rather than as an item.
                SceneSingelton<PlayerController>.Instance.DellItem(pickUp.Item);
                _pickUpLamp = true;
                AddTaskText(_taskTexts[2]);
                DeleteTaskText(_taskTexts[1]);
                SetFindObject(_sledgehammerDoor.KeyGameObject);
            });

            _codeKey2Door.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[6]);
                AddTaskText(_taskTexts[7]);
                // The nippers become the target only while their scene object is still active.
                if (_nippers.SceneObject.activeSelf)
                    SetFindObject(_nippers.SceneObject);
            });

            _bucket.OnPickUp(pickUp, () =>
            {
                SetFindObject(_keySilverDoor.KeyGameObject);
                CheckBucketAndNippers();
                AddTaskText(_taskTexts[5]);
            });

            _nippers.OnPickUp(pickUp, () =>
            {
                SetFindObject(_keySilverDoor.KeyGameObject);
                CheckBucketAndNippers();
            });

            _keySilverDoor.OnPickUp(pickUp, () =>
            {
                AddTaskText(_taskTexts[6]);
                SetFindObject(_codeKey2Door.KeyGameObject);
            });

            _sledgehammerDoor.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[2]);
                AddTaskText(_taskTexts[4]);
                // Targets the bucket and the nippers at once, since either can be collected first.
                SetFindObject(new List<GameObject> { _bucket.SceneObject, _nippers.SceneObject });
            });
        }

        public override void OnInvolve(InvolveComponent involve)
        {
            _codeKey2Door.OnInvolve(involve, () =>
            {
                AddTaskText(_taskTexts[3]);
                DeleteTaskText(_taskTexts[7]);
                SetFindObject(_electricSwitchboard.SceneInvolve.gameObject);
            });

            // The switchboard callback removes the nippers item and shows the door inscription. It
            // wedges the safe box and opens it if closed, closes the cut-wires door if open, and
            // replaces task 3 with task 10.
            _electricSwitchboard.OnInvolve(involve, () =>
            {
                SceneSingelton<PlayerController>.Instance.DellItem(_nippers.Item);
                _doorInscription.SetActive(true);
                _safeBox.Wedge();
                if (!_safeBox.IsOpened) _safeBox.OpenCloseDoor();
                if (_doorLockWhenCutWires.IsOpened) _doorLockWhenCutWires.OpenCloseDoor();
                DeleteTaskText(_taskTexts[3]);
                AddTaskText(_taskTexts[10]);
                SetFindObject(_silverSymbol.SceneObject);
            });

            _waterAcid.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[5]);
            });

            // These two interactions are still offered the component, but they have no follow-up
            // step.
            _cowbarObstacle.OnInvolve(involve, () =>
            {

            });

            _sledgehammerDoor.OnInvolve(involve, () =>
            {

            });
            _keySilverDoor.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[6]);
            });
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
            _safeboxTrigger.OnEventTriggerEnter(eventTrigger, () =>
            {
                Debug.LogWarning("Entered safebox trigger!");
                AddTaskText(_taskTexts[9]);

            });
            _lockedDoorTrigger.OnEventTriggerEnter(eventTrigger, () =>
            {
                Debug.LogWarning("Got IV last trigger!");

                // The achievement depends on difficulty: Normal gives FirstStep, Hard gives
                // Vanquisher, Insane gives Hero, and any other value gives none.
                if (ComplexityController.Complexity == GameQuality.Normal)
                    AchievementsSystem.Instance.SetCompleted(AchievementID.FirstStep);
                else
                {
                    if (ComplexityController.Complexity == GameQuality.Hard)
                        AchievementsSystem.Instance.SetCompleted(AchievementID.Vanquisher);
                    else
                    {
                        if (ComplexityController.Complexity == GameQuality.Insane)
                            AchievementsSystem.Instance.SetCompleted(AchievementID.Hero);
                    }
                }

                // Spectre is granted only when PlayerPrefs holds no "DetectPlayer" key.
                if (!PlayerPrefs.HasKey("DetectPlayer"))
                    AchievementsSystem.Instance.SetCompleted(AchievementID.Spectre);

                // Blackout is granted on every entry that reaches this point, regardless of
                // difficulty.
                AchievementsSystem.Instance.SetCompleted(AchievementID.Blackout);



                QuestDone();
                // Both triggers are destroyed after QuestDone, so neither callback can run again.
                Destroy(_lockedDoorTrigger.Trigger.gameObject);
                Destroy(_safeboxTrigger.Trigger.gameObject);
            });
        }
    }
}
