using UnityEngine;

/// <summary>
/// Партиклы и анимированные объекты с ними
/// </summary>
public class InvolveParticle : InvolveComponent
{
    /// <summary>
    /// Система частиц
    /// </summary>
    [SerializeField] private GameObject _particleSystem;

    /// <summary>
    /// Уничтожить ли сам объект после взаимодействия
    /// </summary>
    [SerializeField] private bool _destroySelf;

    /// <summary>
    /// Аудио
    /// </summary>
    [SerializeField] private AudioClip _audio;

    /// <summary>
    /// Анимированный объект
    /// </summary>
    [SerializeField] private AnimatedObject _animatedObject;

    /// <summary>
    /// Вермя до уничтожения объекта
    /// </summary>
    [SerializeField] private float _destroyDelay = 1;

    /// <summary>
    /// Инициализация
    /// </summary>
    void Awake()
    {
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
            // A missing particle reference throws here, before the callback or the event can run.
            _particleSystem.gameObject.SetActive(true);
            MonoHelper.PlayOneShotAudio(_audio);

            if (callback != null)
            {
                callback();
            }

            if (_animatedObject != null)
            {
                _animatedObject.Play();
            }

            MonoHelper.ColliderEnable(false);
            StartCoroutine(MonoHelper.Delay(() =>
            {
                // After the delay the particle object is always destroyed; the component's own
                // object is destroyed only when the flag is set.
                Destroy(_particleSystem.gameObject);
                if (_destroySelf)
                {
                    Destroy(this.gameObject);
                }
            }, _destroyDelay));

            OnInvoledEvent();
        }
    }
}
