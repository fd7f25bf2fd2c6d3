using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Предмет
/// </summary>
[System.Serializable]
public class Item
{
    /// <summary>
    /// Уникальный идентификатор предмета
    /// </summary>
    private string _identificator;

    /// <summary>
    /// Текст для описания
    /// </summary>
    [SerializeField] private List<LocalizatedText> descriptionFillers;

    /// <summary>
    /// Иконка предмета
    /// </summary>
    [SerializeField] private Sprite _icon;

    /// <summary>
    /// Игровой объект
    /// </summary>
    private GameObject _go;

    /// <summary>
    /// Описание предмета на английском
    /// </summary>
    [Header("English")]
    [SerializeField] private string _descriptionEn;

    /// <summary>
    /// Описание предмета на русском
    /// </summary>
    [Header("Russian")]
    [SerializeField] private string _descriptionRu;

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
    /// Иконка предмета
    /// </summary>
    public Sprite Icon
    {
        get
        {
            return _icon;
        }
    }


 
    /// <summary>
    /// Игровой объект
    /// </summary>
    public GameObject GO
    {
        get
        {
            return _go;
        }
    }
    /// <summary>
    /// Добавление текста для описания
    /// </summary>
    /// <param name="textToAdd"></param>
    public void AddDescriptionFiller(LocalizatedText textToAdd)
    {
        descriptionFillers.Add(textToAdd);
    }

    /// <summary>
    /// Описание предмета
    /// </summary>
    public string Description
    {
        get
        {
            // The language is read each time the property is used, so the text follows a language
            // switch with no refresh.
            string data = CrossSceneSingelton<Localization>.Instance.English ? _descriptionEn : _descriptionRu;
            if (descriptionFillers.Count > 0)
            {
                // Each filler fills the placeholder at its list index, using its current-language
                // ToString. For example, "Key {0}" with one filler that reads "A" gives "Key A".
                // Fewer fillers than placeholders makes string.Format throw.
                data = string.Format(data, descriptionFillers.ToArray());

            }
            return data;
        }

    }

    /// <summary>
    /// Инициализация
    /// </summary>
    /// <param name="identificator"></param>
    /// <param name="go"></param>
    public void Init(string identificator, GameObject go = null)
    {
        // Passing null keeps any object already linked and replaces only the identifier.
        if (go != null)
            _go = go;
        _identificator = identificator;
    }
}
