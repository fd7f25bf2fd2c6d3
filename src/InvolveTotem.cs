using UnityEngine;

/// <summary>
/// Класс взаимодействия с тотемом
/// </summary>
public class InvolveTotem : InvolveComponent
{
    /// <summary>
    /// Игровой объект тотема
    /// </summary>
    [SerializeField] private GameObject _totem;

    /// <summary>
    /// Триггер анимации
    /// </summary>
    [SerializeField] private string _animationTrigger = "Destroy";

    /// <summary>
    /// Задержка после взаимодействия
    /// </summary>
    [SerializeField] private float _destroyDelay = 1;

    /// <summary>
    /// Инициализация
    /// </summary>
    void Awake()
    {
        // The totem stays hidden until the first successful interaction.
        _totem.SetActive(false);
        Init();
        MonoHelper.Init(this.gameObject);
    }

    /// <summary>
    /// Взаимодействие
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        if (_haveInvolvePermission)
        {
            MonoHelper.PlayAnimation(_animationTrigger);
            MonoHelper.PlayAudio(null);

            _totem.SetActive(true);

            if (callback != null)
            {
                callback();
            }

            // Disabling the collider is what keeps this from being triggered again. The object is
            // never destroyed and the delayed action is empty.
            MonoHelper.ColliderEnable(false);

            StartCoroutine(MonoHelper.Delay(() =>
            {

            }, _destroyDelay));

            OnInvoledEvent();
        }
    }
}
