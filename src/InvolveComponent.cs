using System;
using UnityEngine;

/// <summary>
/// Класс-прародитель для некоторых взаимодействующих объектов
/// </summary>
public class InvolveComponent : MonoBehaviour
{
    /// <summary>
    /// Звук при взаимодействии
    /// </summary>
    [SerializeField] protected LocalizatedAudio _involveAudio;

    /// <summary>
    /// Аниматор для добавления необходимых интерактив вместо взаимодействия
    /// </summary>
    [SerializeField] protected SpriteAnimationController _necessarySpriteAnimation;

    /// <summary>
    /// Иконка кнопки взаимодействия
    /// </summary>
    [SerializeField] protected Sprite _involveButtonSprite;

    /// <summary>
    /// Событие при взаимодействии с объектом component
    /// </summary>
    public event Action OnInvolved;

    /// <summary>
    /// Идентификатор объекта
    /// </summary>
    protected string _identificator;

    /// <summary>
    /// Разрешено ли взаимодействие
    /// </summary>
    protected bool _haveInvolvePermission;

    /// <summary>
    /// Требуемый для открытия объект
    /// </summary>
    protected Item _requiredItem;
    protected MonoHelper MonoHelper = new MonoHelper();
    #region Свойства
    /// <summary>
    /// Взвук при взаимодействии
    /// </summary>
    public LocalizatedAudio InvolveAudio
    {
        get
        {
            return _involveAudio;
        }
    }

    /// <summary>
    /// Аниматор дополнительных интерактивов
    /// </summary>
    public SpriteAnimationController NecessarySpriteAnimation
    {
        get
        {
            return _necessarySpriteAnimation;
        }

    }

    /// <summary>
    /// Иконака кнопки взаимодействию
    /// </summary>
    public Sprite InvolveButtonSprite
    {
        get
        {
            return _involveButtonSprite;
        }
    }

    /// <summary>
    /// Идентификатор предмета
    /// </summary>
    public string Identificator
    {
        get
        {
            return _identificator;
        }
    }

    /// <summary>
    /// Разрешено взаимодействие с предметом
    /// </summary>
    public bool HaveInvolvePermission
    {
        get
        {
            return _haveInvolvePermission;
        }
    }

    /// <summary>
    /// Требуемый для взаимодействия предмет
    /// </summary>
    public Item RequiredItem
    {
        get
        {
            return _requiredItem;
        }
    }
    #endregion
    /// <summary>
    /// Старт - инициализация
    /// </summary>
    /// <param name="requiredItem"></param>
    /// <param name="necessarySpriteAnimation"></param>
    /// <param name="involveButtonSprite"></param>
    /// <param name="involveAudio"></param>
    public virtual void Init(Item requiredItem = null, SpriteAnimationController necessarySpriteAnimation = null,
       Sprite involveButtonSprite = null, LocalizatedAudio involveAudio = null)
    {
        // Binds the helper to this object so the animation, audio and collider calls used by
        // subclasses can reach its components.
        MonoHelper.Init(this.gameObject);

        // A fresh identifier is drawn on every call, so calling Init again gives the object a new
        // identity and breaks lookups by the old one.
        _identificator = IdFactory.RandomString;
        // An object that needs an item starts locked; without one, it can be used at once.
        if (requiredItem != null)
        {
            _requiredItem = requiredItem;
            _haveInvolvePermission = false;

        }
        else
        {
            _haveInvolvePermission = true;
        }

        // Null arguments leave the values set in the Inspector in place rather than clearing them.
        if (necessarySpriteAnimation != null)
        { 
            _necessarySpriteAnimation = necessarySpriteAnimation;
        }

        if (involveButtonSprite != null)
        {
            _involveButtonSprite = involveButtonSprite;
        }

        if (involveAudio != null)
        { 
            _involveAudio = involveAudio;
        }
    }
    /// <summary>
    /// Взаимодействие с объектом
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public virtual void Involve(bool makeNoize = true, System.Action callback = null)
    { 
        
    }

    /// <summary>
    /// При взаимодействии с объектом
    /// </summary>
    protected void OnInvoledEvent()
    {
        if (OnInvolved != null)
        {
            OnInvolved();
        }
    }
    /// <summary>
    /// Есть ли разрешение на взаимодействие
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public virtual bool GetInvolvePermission(Item item)
    {
        // Compares by reference, so only the exact Item instance passed to Init unlocks the
        // object, not an equal copy. With no required item, a null argument also matches.
        if (item == _requiredItem)
        {

            _haveInvolvePermission = true;
            // Once the object is unlocked, its item icon is cleared.
            ResetIcon();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Сбросить иконку взаимодействия
    /// </summary>
    protected void ResetIcon()
    {
        // Clears only the stored sprite; any UI that has already read it keeps showing it until it
        // asks again.
        _involveButtonSprite = null;
    }
}
