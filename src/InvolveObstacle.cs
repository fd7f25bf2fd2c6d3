using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Преграда
/// </summary>
public class InvolveObstacle : InvolveComponent
{
    /// <summary>
    /// Траггер для аниматора
    /// </summary>
    [SerializeField] private string _animationTrigger = "Destroy";

    /// <summary>
    /// Вермя задержки на уничтожение объекта
    /// </summary>
    [SerializeField] private float _destroyDelay = 1;

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        Init();
        MonoHelper.Init(this.gameObject);

    }

    /// <summary>
    /// Взаимодействие с преградой
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        if (_haveInvolvePermission)
        {
            // The object starts its destroy animation and loses its collider at once, but is only
            // destroyed after the configured delay.
            MonoHelper.PlayAnimation(_animationTrigger);
            MonoHelper.PlayAudio(null);

            if (makeNoize)
            {
                MonoHelper.MakeNoize();
            }

            if (callback != null)
            {
                callback();
            }

            MonoHelper.ColliderEnable(false);

            StartCoroutine(MonoHelper.Delay(() =>
            {
                Destroy(this.gameObject);
            }, _destroyDelay));

            OnInvoledEvent();
        }
    }
}
