using UnityEngine;

/// <summary>
/// Компонет для поднятия предмета
/// </summary>
public class PickUpComponent : MonoBehaviour
{
    /// <summary>
    /// Предмет для поднятия
    /// </summary>
    [SerializeField] protected Item _item;

    /// <summary>
    /// Событие при поднятии предмета
    /// </summary>
    public event System.Action OnPickuped;

    #region Геттеры и сеттеры
    /// <summary>
    /// Предмет
    /// </summary>
    public Item Item
    {
        get
        {
            return _item;
        }
    }
    #endregion

    protected MonoHelper MonoHelper = new MonoHelper();

    /// <summary>   
    /// Добавление текста в описание подбираемого предмета
    /// </summary>
    /// <param name="filler"></param>
    public void AddItemDescriptionFiller(LocalizatedText filler)
    {
        _item.AddDescriptionFiller(filler);
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        MonoHelper.Init(this.gameObject);
        // Every pickup gets a fresh random identifier when it wakes, so identifiers do not stay
        // the same between scene loads.
        _item.Init(IdFactory.RandomString, this.gameObject);
    }

    /// <summary>
    /// Поднятие предмета
    /// </summary>
    public void Up()
    {
        MonoHelper.PlayAudio(null);
        MonoHelper.ColliderEnable(false);

        // Stops any pending hide from an earlier pickup so that two timers cannot overlap.
        StopAllCoroutines();
        StartCoroutine(MonoHelper.Delay(() => 
        {
            this.gameObject.SetActive(false);
            // The collider is turned back on while the object is hidden, so if the object is
            // reactivated later it can be picked up again.
            MonoHelper.ColliderEnable(true);
        }, 0.4f));

        // Listeners are notified at once, before the object is hidden 0.4 seconds later.
        if(OnPickuped != null)
        {
            OnPickuped();
        }
    }
}
