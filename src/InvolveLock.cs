using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Замок
/// </summary>
public class InvolveLock : InvolveComponent
{
    /// <summary>
    /// Событие при открытии замка
    /// </summary>
    [SerializeField] private UnityEvent OnInvolve;

    /// <summary>
    /// Требуемый предмет
    /// </summary>
    [SerializeField] private PickUpComponent requiredItem;

    /// <summary>
    /// Триггер анимации
    /// </summary>
    [SerializeField] private string _animationTrigger = "Destroy";

    /// <summary>
    /// Удалить ли этот компонент после открытия
    /// </summary>
    [SerializeField] private bool removeOnOpen = true;

    #region Геттеры и сеттеры
    /// <summary>
    /// Триггер анимации
    /// </summary>
    public string AnimationTriger
    {
        get
        {
            return _animationTrigger;
        }
        set
        {
            _animationTrigger = value;
        }
    }
    #endregion

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        // Unity's object truth test lets an unassigned pickup leave the lock with no required
        // item, in which case it opens freely.
        Init((requiredItem) ? requiredItem.Item : null);
    }

    /// <summary>
    /// Взаимодействие с замком
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        if (_haveInvolvePermission)
        {

            Debug.Log("lock activated");
            // Inspector listeners run before the animation and sound start.
            OnInvolve.Invoke();

            MonoHelper.PlayAnimation(_animationTrigger);
            MonoHelper.PlayAudio(null);

            if (callback != null)
            {
                callback();
            }

            if (makeNoize)
            {
                MonoHelper.MakeNoize();
            }

            if (removeOnOpen)
            {
                StartCoroutine(MonoHelper.Delay(() =>
                {
                    // Destroys only this component after one second. The lock's object and its
                    // Animator stay, so the destroy animation can finish and the lock remains
                    // visible.
                    Destroy(this);
                }, 1));
            }

            OnInvoledEvent();
        }
    }
}
