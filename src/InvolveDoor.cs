using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Двери при взаимодействии
/// </summary>
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Animation))]
public class InvolveDoor : InvolveComponent
{
    /// <summary>
    /// Открыта ли дверь
    /// </summary>
    [SerializeField] private bool _isOpened;

    /// <summary>
    /// Transform точки спауна замка
    /// </summary>
    [SerializeField] private Transform _lockSpawnPoint;

    /// <summary>
    /// Замок
    /// </summary>
    [SerializeField] private InvolveLock _lock;

    /// <summary>
    /// Звук открытия двери
    /// </summary>
    [SerializeField] private List<AudioClip> _openDoorAudios;

    /// <summary>
    /// Звук открытия двери
    /// </summary>
    [SerializeField] private AudioClip _openDoorAudio;

    /// <summary>
    /// Звук закрытия двери
    /// </summary>
    [SerializeField] private AudioClip _closeDoorAudio;

    /// <summary>
    /// Анимированный объект вместо полноценной анимированной двери
    /// </summary>
    [SerializeField] private AnimatedObject _animatedObject;

    /// <summary>
    /// Застряла ли дверь
    /// </summary>
    [SerializeField]
    private bool jam;

    /// <summary>
    /// Геттер для _isOpened
    /// </summary>
    public bool IsOpened
    {
        get
        {
            return _isOpened;
        }
    }

    /// <summary>
    /// Геттер для _lock
    /// </summary>
    public InvolveLock Lock
    {
        get
        {
            return _lock;
        }
    }

    /// <summary>
    /// Геттер есть ли у двери замок
    /// </summary>
    public bool HaveLock
    {
        get
        {
            // Uses Unity's object truth test, so a lock that has been destroyed reads as absent
            // even when the reference is not null.
            return (_lock) ? true : false;
        }
    }

    /// <summary>
    /// Геттер для jam
    /// </summary>
    public bool Jamed
    {
        get
        {
            return jam;
        }
    }

    /// <summary>
    /// Скорость анимации
    /// </summary>
    private float _speed = 1;

    // Use this for initialization
    /// <summary>
    /// Инициализация
    /// </summary>
    void Awake()
    {
        // No arguments are passed, so a door always starts with permission and no required item
        // until GetInvolvePermission or a lock changes that.
        Init();

    }
    /// <summary>
    /// Заклинивание двери
    /// </summary>
    public void Jam()
    {
        jam = true;
    }
    /// <summary>
    /// Расклинивание двери
    /// </summary>
    public void Wedge()
    {
        jam = false;
    }

    /// <summary>
    /// Удаление замка
    /// </summary>
    public void RemoveLock()
    {
        // Removing the lock also grants permission, so a jammed or item-gated door stays openable
        // afterwards.
        if (!_haveInvolvePermission)
        {
            _haveInvolvePermission = true;
        }

        if (_lock != null)
        {
            _lock.Involve();
        }
    }

    /// <summary>
    /// Изменить ускорение анимации
    /// </summary>
    /// <param name="speed"></param>
    public void ChangeSpeed(float speed)
    {
        _speed = speed;
    }

    /// <summary>
    /// Открытие - закрытие двери
    /// Анимация - обратная анимация
    /// </summary>
    public void OpenCloseDoor()
    {
        // The same clip plays forward from the start to open and backward from the end to close. A
        // speed of 2 gives a clip half as long; the closing speed is the same value made negative.
        if (!_isOpened)
        {
            MonoHelper._animation[MonoHelper._animation.clip.name].normalizedTime = 0;
            MonoHelper._animation[MonoHelper._animation.clip.name].speed = _speed;
            
        }
        else
        {
            MonoHelper._animation[MonoHelper._animation.clip.name].normalizedTime = 1;
            MonoHelper._animation[MonoHelper._animation.clip.name].speed = -_speed;
        }

        // The state flips before the clip has finished, so IsOpened reports the target state while
        // the door is still moving.
        _isOpened = !_isOpened;
        MonoHelper._animation.Play();
    }

    /// <summary>
    /// Открыть дверь
    /// </summary>
    public void OpenDoor()
    {
        if (_isOpened)
        {
            return;
        }

        // The event fires before the state flips, so listeners still see IsOpened as false.
        OnInvoledEvent();
        OpenCloseDoor();
    }

    /// <summary>
    /// Закрыть дверь
    /// </summary>
    public void CloseDoor()
    {
        // Closing raises no event; only opening and Involve notify listeners.
        if(!_isOpened)
        {
            return;
        }

        OpenCloseDoor();
    }

    /// <summary>
    /// Действия анимированного объекта
    /// </summary>
    public void RunInvolveAnimation()
    {
        if (_animatedObject != null)
        {
            _animatedObject.Play();
        }
    }

    /// <summary>
    /// Взаимодействие с внешней стороны
    /// </summary>
    public void OuterInvolve()
    {
        Involve();
    }

    /// <summary>
    /// Взаимодействие
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        // Input is ignored while the clip is still playing, so a door cannot be reversed
        // mid-swing.
        if (_haveInvolvePermission && !jam && !MonoHelper._animation.isPlaying)
        {
            if (!_isOpened)
            {
                // The lock is removed only on an opening swing; closing leaves any lock alone.
                RemoveLock();
                RunInvolveAnimation();
            }

            OpenCloseDoor();

            // When a random list is set, it serves both opening and closing. The separate open and
            // close clips are used only when the list is empty.
            if (_openDoorAudios != null && _openDoorAudios.Count > 0)
            {
                MonoHelper.PlayAudio(_openDoorAudios[UnityEngine.Random.Range(0, _openDoorAudios.Count)]);
            }
            else
            {
                // _isOpened has already been flipped here, so true means the door has just started
                // opening.
                if (_isOpened)
                    MonoHelper.PlayAudio(_openDoorAudio);
                else
                    MonoHelper.PlayAudio(_closeDoorAudio);
            }

            if (callback != null)
            {
                // The callback waits one second instead of running at once, which roughly matches
                // the length of the swing.
                StartCoroutine(MonoHelper.Delay(callback, 1));
            }

            if (makeNoize)
            {
                MonoHelper.MakeNoize();
            }
            Debug.LogWarning("DOOR IS INVOLVED AND NOW EVENT WILL FIRE");
            OnInvoledEvent();
        }

    }

    /// <summary>
    /// Разрешение взаимодействия для некоторых предметов
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public override bool GetInvolvePermission(Item item)
    {
        // A jammed door refuses even the right item, so the jam has to be cleared before it can be
        // unlocked.
        if (jam)
        {
            return false;
        }

        if (item == _requiredItem)
        {

            _haveInvolvePermission = true;
            ResetIcon();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Установка замка
    /// </summary>
    /// <param name="lockPrefab"></param>
    public void HandLock(InvolveLock lockPrefab)
    {
        SpawnLock(lockPrefab, _lockSpawnPoint);
    }

    /// <summary>
    /// Создание замка
    /// </summary>
    /// <param name="lockPrefab"></param>
    /// <param name="parent"></param>
    private void SpawnLock(InvolveLock lockPrefab, Transform parent)
    {
        if (parent != null)
        {
            // The new lock replaces the reference without destroying any earlier lock, so calling
            // this twice leaves the first lock in the scene.
            GameObject lockObj = Object.Instantiate(lockPrefab.gameObject);
            lockObj.transform.SetParent(parent);
            lockObj.transform.localPosition = Vector3.zero;
            lockObj.transform.localScale = Vector3.one;
            lockObj.transform.localRotation = Quaternion.identity;

            _lock = lockObj.GetComponent<InvolveLock>();
        }
        else
        {
            Debug.Log("No lock spawn point: " + this.gameObject.name);
        }
    }
}
