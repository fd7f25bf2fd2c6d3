using UnityEngine;
using System;

/// <summary>
/// Класс отвечающий за локализацию
/// </summary>
public class Localization : CrossSceneSingelton<Localization>
{
    /// <summary>
    /// Геттер свойства EngLish
    /// </summary>
    public bool English { get; private set; }

    /// <summary>
    /// Событие для изменения языка
    /// </summary>
    public event Action OnChangeLocalization;

    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        IdentifySystemLenguage();
    }
    /// <summary>
    /// Идентефикация системного языка
    /// </summary>
    public void IdentifySystemLenguage()
    {
        // A saved choice takes priority. Without one, only a Russian, Belarusian or Ukrainian
        // system language starts in Russian, and every other language starts in English.
        if(!PlayerPrefs.HasKey("EnglishLocalization"))
        {
            English = (Application.systemLanguage != SystemLanguage.Russian) &&
                (Application.systemLanguage != SystemLanguage.Belarusian) &&
                (Application.systemLanguage != SystemLanguage.Ukrainian) ? true : false;
        }
        else
        {
            // Any saved value other than "Yes" counts as Russian.
            if(PlayerPrefs.GetString("EnglishLocalization") == "Yes")
            {
                English = true;
            }
            else
            {
                English = false;
            }
        }
    }
    /// <summary>
    /// Событие на смену языка
    /// </summary>
    /// <param name="english"></param>
    public void ChangeLanguage(bool english)
    {
        if (english)
        {
            // The choice is saved before the event fires, so listeners that reload settings see
            // the new language.
            PlayerPrefs.SetString("EnglishLocalization", "Yes");
        }
        else
        {
            PlayerPrefs.SetString("EnglishLocalization", "No");
        }

        English = english;
        if (OnChangeLocalization != null)
        {
            OnChangeLocalization();
        }
    }

}
