/*
 * Runs the task diary screen: opening it pauses the game by setting Time.timeScale to 0, and
 * closing it restores 1. A dictionary keeps one UI Text line per LocalizatedText quest, so lines
 * can be added, removed, cleared and re-rendered after a language change. The second-sight button
 * toggles between an enabled state with its normal sprite and a disabled state with a deactivated
 * sprite plus a loading indicator. Back and second-sight clicks are exposed as events. Opening the
 * screen also sets a PlayerPrefs flag for the OpenDiary achievement while KnowItAll is not yet
 * complete.
 */
using System;
using System.Collections.Generic;
using Achievements;
using UnityEngine;
using UnityEngine.UI;

public class TaskUIController : MonoBehaviour
{
    [SerializeField] private GameObject _screen;
    [SerializeField] private GameObject _loading;
    [SerializeField] private GameObject _taskManager;
    [SerializeField] private Transform _questTextParent;
    [SerializeField] private GameObject _questTextPrefab;
    [SerializeField] private GameObject _notification;
    [SerializeField] private Button _backButton;
    [SerializeField] private Button _secondSightButton;
    /// <summary>
    /// Remembers which second-sight sprite is current, so LocalisationUpdate can pick the matching
    /// localized sprite again.
    /// </summary>
    private bool _secondSightBtnActive;
    [SerializeField] private LocalizatedSprite _secondSightLocalizated;
    [SerializeField] private LocalizatedSprite _secondSightLocalizatedDeactivated;
    [SerializeField] private AudioClip _buttonClick;
    [SerializeField] private AdsHelp _help;

    /// <summary>
    /// Keys are the spawned line Text components and values are the quest texts they show, so
    /// lookups by quest have to scan the values.
    /// </summary>
    private Dictionary<Text, LocalizatedText> _questTexts = new Dictionary<Text, LocalizatedText>();

    public event Action OnSecondSightClick;
    public event Action OnBackButtonClick;

    private void Awake()
    {
        _backButton.onClick.AddListener(Back);
        // The added UIClickAudio hooks the back button itself, and AddClip gives it the clip it
        // plays on each click.
        _backButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);

        _secondSightButton.onClick.AddListener(SecondSightClick);

        _screen.gameObject.SetActive(false);
        _notification.SetActive(false);

        DeactivateSecondSightButton();

        // Clears any OpenDiary flag left in PlayerPrefs, so the flag is present only after Show
        // has run.
        if (PlayerPrefs.HasKey(nameof(AchievementID.OpenDiary)))
        {
            PlayerPrefs.DeleteKey(nameof(AchievementID.OpenDiary));
        }
    }

    private void Start()
    {
        LocalisationUpdate();
    }

    private void Back()
    {
        OnBackButtonClick?.Invoke();
    }

    public void SecondSightClick()
    {
        OnSecondSightClick?.Invoke();

        _help.Use();
        _help.Hide();
    }

    public void Show()
    {
        Time.timeScale = 0;
        _screen.gameObject.SetActive(true);
        _notification.SetActive(false);

        if(CrossSceneSingelton<AchievementsSystem>.Instance.GetAchiementCompletness(AchievementID.KnowItAll) == false)
        {
            PlayerPrefs.SetInt(nameof(AchievementID.OpenDiary), 1);
        }

        _help.Show();
    }

    public void ActivateSecondSightButton()
    {
        _secondSightBtnActive = true;
        _secondSightButton.enabled = true;
        _secondSightButton.image.sprite = _secondSightLocalizated.Sprite;
        _loading.SetActive(false);
    }

    public void DeactivateSecondSightButton()
    {
        _secondSightBtnActive = false;
        // Disabling the Button component stops it from reacting to clicks while it stays visible
        // with the deactivated sprite.
        _secondSightButton.enabled = false;
        _secondSightButton.image.sprite = _secondSightLocalizatedDeactivated.Sprite;
        _loading.SetActive(true);
    }

    public void DisableLoading()
    {
        _loading.SetActive(false);
    }

    public void EnableLoading()
    {
        _loading.SetActive(true);
    }

    public void Hide()
    {
        Time.timeScale = 1;
        _screen.gameObject.SetActive(false);
    }

    public void LocalisationUpdate()
    {
        if (_questTexts.Count > 0)
        {
            foreach (var item in _questTexts)
            {
                item.Key.text = "- " + item.Value.ToString();
            }
        }

        _secondSightButton.image.sprite = _secondSightBtnActive ? _secondSightLocalizated.Sprite : _secondSightLocalizatedDeactivated.Sprite;
    }

    public void AddQuestText(LocalizatedText text)
    {
        // Rejects a quest that is already listed or is null, so each quest has at most one line.
        if (_questTexts.ContainsValue(text) || text == null)
        {
            Debug.Log("Cant add task text in task manager!");
            return;
        }

        _notification.SetActive(true);

        GameObject makeText = Instantiate(_questTextPrefab);

        // SetParent keeps the world transform by default, so local rotation, scale and position
        // are reset afterwards to place the line under the parent.
        makeText.transform.SetParent(_questTextParent);

        makeText.transform.localRotation = Quaternion.identity;
        makeText.transform.localScale = Vector3.one;
        makeText.transform.localPosition = Vector3.zero;

        Text newObjText = makeText.GetComponent<Text>();

        newObjText.text = "- "+ text.ToString();

        _questTexts.Add(newObjText, text);
    }

    private Text GetText(LocalizatedText text)
    {
        Text res = null;

        foreach (KeyValuePair<Text, LocalizatedText> item in _questTexts)
        {
            if(item.Value == text)
            {
                res = item.Key;
                break;
            }
        }

        return res;
    }

    public void DeleteQuestText(LocalizatedText text)
    {
        // GetText returns the first Text whose value equals the quest, or null when the quest is
        // not listed.
        Text deleteText = GetText(text);
        
        if (deleteText == null)
        {
            Debug.Log("Cant found same text to destroy!");
            return;
        }

        _questTexts.Remove(deleteText);
        Destroy(deleteText.gameObject);
    }

    public void DeleteTaskTexts()
    {
        foreach (Text item in _questTexts.Keys)
        {
            Destroy(item.gameObject);
        }

        // Replacing the dictionary drops all entries at once, after their GameObjects have been
        // queued for destruction.
        _questTexts = new Dictionary<Text, LocalizatedText>();
    }
}
