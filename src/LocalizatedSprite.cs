using UnityEngine;
/// <summary>
/// Локализованные иконки
/// </summary>
[System.Serializable]
public class LocalizatedSprite
{
    /// <summary>
    /// Английская иконка
    /// </summary>
    [Header("English")]
    [SerializeField] private Sprite _imageEn;

    /// <summary>
    /// Русская иконка
    /// </summary>
    [Header("Russian")]
    [SerializeField] private Sprite _imageRu;

    /// <summary>
    /// Иконка на текущем языке
    /// </summary>
    public Sprite Sprite
    {
        get
        {
            return CrossSceneSingelton<Localization>.Instance.English ? _imageEn : _imageRu;
        }
    }
}
