/*
 * Acts as a main door guarded by spawned locks, passing interaction to one selected lock at a time
 * and then to a child InvolveDoor. AddLock clones a lock onto the next lock point and returns its
 * generated id. ActivateLock selects a lock by that id and mirrors its sprite, audio, required
 * item and permission onto this door. While a lock is selected, permission checks and Involve go
 * to that lock; with none selected, Involve opens the child door.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Основная дверь
/// </summary>
public class InvolveMainDoor : InvolveComponent
{
    /// <summary>
    /// Текущий замок
    /// </summary>
    private InvolveLock _currentLock;

    /// <summary>
    /// Дверь
    /// </summary>
    private InvolveDoor _door;

    /// <summary>
    /// Замки
    /// </summary>
    private List<InvolveLock> _locks = new List<InvolveLock>();

    /// <summary>
    /// Точки установления замков
    /// </summary>
    [SerializeField] private List<Transform> _lockPoints = new List<Transform>();

    /// <summary>
    /// Получение текущего замка
    /// </summary>
    public InvolveLock CurrentLock
    {
        get
        {
            return _currentLock;
        }
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    void Awake()
    {
        Init();
        // The door is found on this object or its children; Involve and OpenDoor use it.
        _door = GetComponentInChildren<InvolveDoor>();
        
    }

    /// <summary>
    /// Добавление замка
    /// </summary>
    /// <param name="lockObj"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    public string AddLock(InvolveLock lockObj, Item item)
    {
         InvolveLock newLock = Instantiate(lockObj);
        // Lock points are filled in order of addition: with two locks added, the third goes to
        // _lockPoints[2], so the list needs at least as many points as locks.
        newLock.transform.SetParent(_lockPoints[_locks.Count]);
        newLock.transform.localPosition = Vector3.zero;
        newLock.transform.localScale = Vector3.one;
        newLock.transform.localRotation = Quaternion.identity;

         InvolveLock tempLock = newLock.GetComponent<InvolveLock>();
        // Init gives the clone a fresh id and, with a non-null item, withholds its permission
        // until that item is offered.
        tempLock.Init(item);
        _locks.Add(tempLock);

        return tempLock.Identificator;

    }

    /// <summary>
    /// Активировать замок
    /// </summary>
    /// <param name="identificator"></param>
    public void ActivateLock(string identificator)
    {
        if (_locks.Count > 0)
        {
            foreach ( InvolveLock lockObj in _locks)
            {
                if (lockObj.Identificator == identificator)
                {
                    _currentLock = lockObj;
                    _necessarySpriteAnimation = lockObj.NecessarySpriteAnimation;
                    _involveButtonSprite = lockObj.InvolveButtonSprite;
                    _involveAudio = lockObj.InvolveAudio;
                    _requiredItem = lockObj.RequiredItem;
                    _haveInvolvePermission = lockObj.HaveInvolvePermission;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Взаимодействие
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        // While a lock is selected the door does not open here; a permitted lock is opened with
        // noise and then deselected, so the next call reaches the door.
        if (_currentLock != null)
        {
            if (_currentLock.HaveInvolvePermission)
            {
                _currentLock.Involve(true, callback);
                _currentLock = null;
                _haveInvolvePermission = true;
                Debug.Log("All locks removed from main door!");
                OnInvoledEvent();
            }
        }
        else if (_currentLock == null || _locks.Count <= 0)
        {
            _door.Involve();
            OnInvoledEvent();
        }

    }

    /// <summary>
    /// Разрешение взаимодействия
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public override bool GetInvolvePermission(Item item)
    {
        if (_currentLock != null)
        {
          
            // The lock's answer is stored as this door's permission, keeping the copied flag in
            // step with the selected lock.
            return _haveInvolvePermission = _currentLock.GetInvolvePermission(item);

        }

        return _haveInvolvePermission;
    }
    /// <summary>
    /// Открытие двери
    /// </summary>
    public void OpenDoor()
    {
        _door.Involve();
    }
}
