/*
 * Runs the first chapter, which starts with the enemy muted, deactivated and ignoring noise. The
 * player leaves the office, collects the hall notes and password note parts, opens the code door
 * and the bronze padlock, and uses the bronze symbol on the main lock. Init subscribes to the
 * bronze main lock and code door events, and Starting builds the note target list and adds the
 * first task. The inventory UI decides when each note set is complete. Using the chapter symbol
 * re-enables the enemy, writes PlayerPrefs values and completes the quest after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Achievements;
using Analytics;
namespace QuestSystems
{
    public class ChapterOne : Quest
    {
        [SerializeField] private InventoryUIController uiController;
        [SerializeField] private EventTrigger _leaveOffice;
        [SerializeField] private GameObject trigerOpenAndCloseDoor;
        [SerializeField] private DoorKey _officeDoor;
        [SerializeField] private DoorKey _doorPadLockBronze;
        [SerializeField] private PickUp bronzeSimbol;
        [SerializeField] private PickUp _keyBronze;
        [SerializeField] private PickUp _ToolBox;
        [SerializeField] private PickUp _FullNote;
        [SerializeField] private MainDoor _removeMainDoorLock;
        [SerializeField] private CodeLock closeCorridorDoorLock;
        [SerializeField] private InvolveDoor codeDoor;
        [SerializeField] private InvolveLock bronzeMainLock;
        [SerializeField] private List<PickUp> passwordNoteParts;
        [SerializeField] private List<PickUp> pickUpPaswordNote;
        [SerializeField] private List<PickUp> pickupsInHoll;
        [SerializeField] private GameObject chapterSymbolFiller;

        /// <summary>
        /// Filled from the hall pickups in Starting and passed as find targets once the office door
        /// is opened.
        /// </summary>
        private List<GameObject> notesList = new List<GameObject>();
        /// <summary>
        /// Set by the bronze key pickup and read by OnOpeningCodeDoor to decide whether to point at
        /// the key.
        /// </summary>
        private bool bronzeKeyPickedUp = false;
        private bool bronzeSymbolPickedUp = false;
        private bool notePartPickedUp = false;

        public override void Init()
        {

            bronzeMainLock.OnInvolved += OnChapterSymbolUsed;
            codeDoor.OnInvolved += OnOpeningCodeDoor;
            _doorPadLockBronze.Init();
            _officeDoor.Init();
            _keyBronze.Init();
            _ToolBox.Init();
            _removeMainDoorLock.Init();
        }

        public override void EndQuest()
        {
            // The teardown destroys the chapter's props and note parts, strips the office and
            // padlock locks and puts the enemy at its first default point.
            chapterSymbolFiller.SetActive(true);
            Debug.LogWarning("First Chapter EndQuest worked out!");
            Destroy(_keyBronze.SceneObject.gameObject);
            Destroy(_ToolBox.SceneObject.gameObject);
            Destroy(_officeDoor.KeyGameObject);
            Destroy(bronzeSimbol.SceneObject);
            Destroy(trigerOpenAndCloseDoor);

            foreach (PickUp notePart in passwordNoteParts)
            {
                Destroy(notePart.SceneObject);
            }

            _doorPadLockBronze.SceneInvolve.RemoveLock();
            _officeDoor.SceneInvolve.RemoveLock();
            SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
        }
        private IEnumerator Delay(float time, System.Action callback)
        {
            yield return new WaitForSeconds(time);
            callback();
        }

        public override void Starting()
        {

            foreach (PickUp note in pickupsInHoll)
            {
                notesList.Add(note.SceneObject);
            }

            SceneSingelton<EnemyController>.Instance.MuteVoice();
            SceneSingelton<EnemyController>.Instance.ChangeWayPoints(GetEnemyPoints(_enemyDefauldPointParent), true);
            bronzeSimbol.Activate();
            // Fourteen seconds after Starting, the enemy is moved to the first default point,
            // which must exist.
            StartCoroutine(Delay(14, () =>
            {
                SceneSingelton<EnemyController>.Instance.ChangePosition(GetEnemyPoints(_enemyDefauldPointParent)[0]);
            }
            ));
            // Noise detection stays off and the enemy stays deactivated until OnChapterSymbolUsed
            // turns both back on.
            SceneSingelton<EnemyController>.Instance.ChangeNoizeDetecting(false);
            SceneSingelton<EnemyController>.Instance.Deactivate();

            _officeDoor.Activate();
            _doorPadLockBronze.Activate();
            _keyBronze.Activate();
            AddTaskText(_taskTexts[1]);
            SetFindObject(_officeDoor.KeyGameObject);
            SceneSingelton<PlayerController>.Instance.PlayerFear.StopCheckFear();
        }

        public override void OnPickUp(PickUpComponent pickUp)
        {
            bronzeSimbol.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[6]);
                AddTaskText(_taskTexts[7]);
                SetFindObject(bronzeMainLock.gameObject);

                bronzeSymbolPickedUp = true;
            });

            _officeDoor.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[1]);
                SetFindObject(_officeDoor.SceneInvolve.Lock.gameObject);
            });

            _keyBronze.OnPickUp(pickUp, () =>
            {
                DeleteTaskText(_taskTexts[5]);
                AddTaskText(_taskTexts[6]);
                bronzeKeyPickedUp = true;
                SetFindObject(_doorPadLockBronze.SceneInvolve.Lock.gameObject);
            });

            // Each hall note's callback targets the code door lock once HasNotesToPickUp reports
            // that every hall note is in the inventory.
            foreach (PickUp note in pickupsInHoll)
            {
                note.OnPickUp(pickUp, () =>
                {
                    if (!HasNotesToPickUp())
                    {
                        SetFindObject(codeDoor.Lock.gameObject);
                    }
                });
            }

            foreach (PickUp part in passwordNoteParts)
            {
                part.OnPickUp(pickUp, () =>
                {
                    // notePartPickedUp is never set true, so task 3 is never added here.
                    if (notePartPickedUp)
                        AddTaskText(_taskTexts[3]);

                    // Returns early while any part is missing. With three parts and two held
                    // nothing happens; the third pickup swaps all three for the full note and
                    // deletes task 2.
                    foreach (PickUp note in passwordNoteParts)
                    {
                        if (!uiController.HasItemInInventory(note.Item))
                            return;
                    }

                    foreach (PickUp note in passwordNoteParts)
                    {
                        uiController.DeleteFromInventory(note.Item);
                    }

                    DeleteTaskText(_taskTexts[2]);
                    uiController.AddToInventory(_FullNote.Item);
                });
            }

            foreach (PickUp pickup in pickUpPaswordNote)
            {
                pickup.OnPickUp(pickUp, () =>
                {
                    AddTaskText(_taskTexts[4]);
                });
            }
        }

        /// <summary>
        /// Returns true as soon as any hall note is missing from the inventory, and false when
        /// every note is held or the list is empty.
        /// </summary>
        public bool HasNotesToPickUp()
        {
            foreach (PickUp note in pickupsInHoll)
            {
                if (!uiController.HasItemInInventory(note.Item))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnChapterSymbolUsed()
        {
            // Three seconds after the symbol is used, this sets the achievement and analytics
            // event, writes two PlayerPrefs strings, restores the enemy and its noise detection,
            // and finishes the quest.
            StartCoroutine(Delay(3f, () =>
            {
                AchievementsSystem.Instance.SetCompleted(AchievementID.FirstStep);
                AnalyticsSystem.EndFirstSessionTimeEvent(EventName.CompleteChapterOne.ToString());
                PlayerPrefs.SetString("ShownChaperBtn", "");
                PlayerPrefs.SetString("ShowRateUs", "True");
                SceneSingelton<EnemyController>.Instance.Activate();
                SceneSingelton<EnemyController>.Instance.ChangeNoizeDetecting(true);
                QuestDone();
            }));
        }

        public override void OnInvolve(InvolveComponent involve)
        {
            _officeDoor.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[1]);
                AddTaskText(_taskTexts[0]);
                AddTaskText(_taskTexts[2]);
                SetFindObject(notesList);
                SceneSingelton<EnemyController>.Instance.UnMuteVoice();
                AchievementsSystem.Instance.SetCompleted(AchievementID.WhoHere);
                AnalyticsSystem.EndFirstSessionTimeEvent(EventName.ExitOffice.ToString());
            }
            );
            _doorPadLockBronze.OnInvolve(involve, () =>
            {
                DeleteTaskText(_taskTexts[6]);
                SetFindObject(bronzeSimbol.SceneObject);
            });
        }
        private void OnOpeningCodeDoor()
        {
            Debug.Log("Code dore triggered chapter successfuly");
            DeleteTaskText(_taskTexts[4]);

            // Points to the bronze key and adds task 5 only if the key has not already been picked
            // up.
            if (!bronzeKeyPickedUp)
            {
                SetFindObject(_keyBronze.SceneObject);
                AddTaskText(_taskTexts[5]);
            }
            // Sets IsOpen back to false on the corridor code lock once the code door event fires.
            closeCorridorDoorLock.IsOpen = false;
        }

        public override void OnHide(HideComponent hide)
        {
            // Grants DuckAndCover only for a non-null hide component whose HidedSome is true.
            if (hide != null)
                if (hide.HidedSome)
                    AchievementsSystem.Instance.SetCompleted(AchievementID.DuckAndCover);
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
            // Leaving the office activates the main door lock and destroys the trigger, so this
            // runs once.
            if (eventTrigger == _leaveOffice)
            {
                _removeMainDoorLock.Activate();
                Destroy(_leaveOffice.gameObject);
            }
        }
    }
}
