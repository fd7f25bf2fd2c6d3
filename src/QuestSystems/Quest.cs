/*
 * Base for chapter quests. Subclasses override Init, Starting, EndQuest and the event handlers,
 * while this class raises events that others subscribe to for task text changes and completion,
 * and keeps the list of objects second sight should show. GetEnemyPoints turns a parent Transform
 * into a list of patrol points, and Spawn places a prefab at a parent's origin.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace QuestSystems
{
    public class Quest : MonoBehaviour
    {
        public event Action<LocalizatedText> OnAddTaskText;
        public event Action<LocalizatedText> OnDeleteTaskText;
        public event Action OnQuestDone;

        [SerializeField]
        protected LocalizatedText _questName;

        [SerializeField]
        protected string _id;

        /// <summary>
        /// Null until the first SetFindObject call.
        /// </summary>
        protected List<GameObject> _currentFindingObjs;

        [SerializeField]
        protected InvolveDoor[] _closingDoors;

        [SerializeField]
        protected Transform _enemyDefauldPointParent;
        [SerializeField]
        protected List<LocalizatedText> _taskTexts = new List<LocalizatedText>();
        public LocalizatedText QuestName => _questName;

        public string ID => _id;

        public List<GameObject> CurrentFindingObjs => _currentFindingObjs;

        protected void SetFindObject(GameObject obj)
        {
            // A new one-element list replaces the old one, then second sight is told to refresh.
            _currentFindingObjs = new List<GameObject>();
            _currentFindingObjs.Add(obj);
            SceneSingelton<SecondSight>.Instance.AvalibleFindObjects();
        }

        protected void SetFindObject(List<GameObject> obj)
        {
            // Keeps the caller's list reference, so later changes to that list change the targets
            // too.
            _currentFindingObjs = obj;
            SceneSingelton<SecondSight>.Instance.AvalibleFindObjects();
        }

        protected List<Transform> GetEnemyPoints(Transform parent)
        {
            // GetComponentsInChildren returns the parent's own Transform and all active
            // descendants at any depth, so the parent is removed below. Example: a parent with
            // points A and B gives [parent, A, B], then [A, B].
            var arrayPoints = parent.GetComponentsInChildren<Transform>();
            var normalList = new List<Transform>(arrayPoints);
            if (normalList.Contains(parent))
            {
                normalList.Remove(parent);
            }
            return normalList;
        }

        public virtual void Init()
        {
        }

        public virtual void Starting()
        {
        }

        public virtual void EndQuest()
        {
        }

        public virtual void ResetUnitPositions()
        {
        }

        protected virtual void CloseDoors()
        {
            // Every open door in the list is toggled shut; closed doors are left alone.
            if (_closingDoors.Length > 0)
            {
                foreach (var door in _closingDoors)
                {
                    if (door.IsOpened)
                        door.OpenCloseDoor();
                }
            }
        }

        public virtual void AddTasks()
        {
            // Raises OnAddTaskText once per entry, in list order.
            if (_taskTexts.Count > 0)
                foreach (var text in _taskTexts)
                {
                    AddTaskText(text);
                }

        }

        public virtual void OnPickUp(PickUpComponent pickUp)
        {
        }

        public virtual void OnInvolve(InvolveComponent involve)
        {
        }

        public virtual void OnHide(HideComponent hide)
        {
        }

        public virtual void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
        }

        public virtual void OnEventTriggerExit(EventTrigger eventTrigger)
        {
        }

        protected virtual void AddTaskText(LocalizatedText text)
        {
            OnAddTaskText?.Invoke(text);
        }

        protected virtual void DeleteTaskText(LocalizatedText text)
        {
            OnDeleteTaskText?.Invoke(text);
        }

        protected virtual GameObject Spawn(GameObject prefab, Transform parent)
        {
            // The new object is parented, then reset to the parent's local origin with no
            // rotation.
            var go = Instantiate(prefab);
            go.transform.SetParent(parent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            return go;
        }

        protected virtual void QuestDone()
        {
            // Does nothing when no listener is subscribed.
            OnQuestDone?.Invoke();
        }
    }
}
