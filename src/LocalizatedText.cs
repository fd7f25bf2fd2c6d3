using UnityEngine;

/// <summary>
/// Локализированный текст
/// </summary>
[System.Serializable]
public class LocalizatedText
{
    /// <summary>
    /// Английский текст
    /// </summary>
    [Header("English")]
    [SerializeField] private string _textEn;

    /// <summary>
    /// Русский текст
    /// </summary>
    [Header("Russian")]
    [SerializeField] private string _textRu;

    /// <summary>
    /// Текст
    /// </summary>
    public LocalizatedText(){
    }
    /// <summary>
    /// Константруктор
    /// </summary>
    /// <param name="rus"></param>
    /// <param name="eng"></param>
    public LocalizatedText(string rus, string eng)
    {
        // The parameter order is Russian and then English, the reverse of the field order;
        // swapping the arguments swaps the languages.
        _textEn = eng;
        _textRu = rus;
    }
    /// <summary>   
    /// Геттери текста
    /// </summary>
    public string RusText
    {
        get
        {
            return _textRu;
        }
    }

    public string EngText
    {
        get
        {
            return _textEn;
        }
    }
    /// <summary>
    /// Переопределение метода ToString
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Used as the value whenever this object is formatted into a string, so format
        // placeholders receive the current language.
        return CrossSceneSingelton<Localization>.Instance.English ? _textEn : _textRu;
    }
}
