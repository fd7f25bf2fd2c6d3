/*
 * Runs the options screen: sound, vibration, brightness, sensitivity and language controls write
 * straight into cross-scene singletons and SensitivityController, while the back and main menu
 * buttons only raise events for listeners. Awake wires listeners and hides the screen, then Start
 * copies the stored settings into the controls and refreshes the localized label sprites. Shown
 * and Hide toggle the screen and pause or resume game time. Once HideMainMenuBtn has been called,
 * the screen counts as opened from the main menu and game time is never touched.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OptionsUIController : MonoBehaviour 
{
    /// <summary>
    /// Raised by either back button and by the main menu button; this class neither hides itself
    /// nor changes scene, so listeners must do that.
    /// </summary>
    public event Action OnBackButton;
    public event Action OnMainMenuButton;

    [SerializeField] private GameObject _screen = null;

    [SerializeField] private Button _backBtn = null;

    [SerializeField] private Button _backBtnFull = null;

    [SerializeField] private Image _optionsImage = null;
    [SerializeField] private LocalizatedSprite _optionsLocalizated = null;

    [SerializeField] private Button _mainMenuBtn = null;

    [SerializeField] private Image _mainMenuImage = null;
    [SerializeField] private LocalizatedSprite _mainMenuLocalizated = null;

    [SerializeField] private Toggle _vibrateEnable = null;

    [SerializeField] private Image _vibrateImage = null;
    [SerializeField] private LocalizatedSprite _vibrateLocalizated = null;

    [SerializeField] private Toggle _musicVolume = null;

    [SerializeField] private Image _musicImage = null;
    [SerializeField] private LocalizatedSprite _musicLocalizated = null;

    [SerializeField] private Toggle _effectsVolume = null;

    [SerializeField] private Image _effectsImage = null;
    [SerializeField] private LocalizatedSprite _effectsLocalizated = null;

    [SerializeField] private Slider _brightnnesVolume = null;

    [SerializeField] private Image _brightnnesImage = null;
    [SerializeField] private LocalizatedSprite _brightnnesLocalizated = null;

    [SerializeField] private Slider _sensitivityVolume = null;

    [SerializeField] private Image _sensitivityImage = null;
    [SerializeField] private LocalizatedSprite _sensitivityLocalizated = null;

    [SerializeField] private Slider _languageVolume = null;

    [SerializeField] private Image _languageImage = null;
    [SerializeField] private LocalizatedSprite _languageLocalizated = null;

    [SerializeField] private AudioClip _buttonClick = null;

    /// <summary>
    /// Set only by HideMainMenuBtn; while true, Shown and Hide leave Time.timeScale alone.
    /// </summary>
    private bool _mainMenuOptions = false;

    private void Awake()
    {
        // Click sounds go on both back buttons, the music, effects and language controls and the
        // vibration toggle; the brightness and sensitivity sliders and the main menu button get
        // none.
        _backBtn.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _backBtnFull.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);

        _musicVolume.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _effectsVolume.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _languageVolume.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _vibrateEnable.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);

        _backBtn.onClick.AddListener(BackButton);
        _backBtnFull.onClick.AddListener(BackButton);

        _musicVolume.onValueChanged.AddListener(ChangeMusicEnable);
        _effectsVolume.onValueChanged.AddListener(ChangeEffectEnable);

        _brightnnesVolume.onValueChanged.AddListener(ChangeBrightnnes);
        _languageVolume.onValueChanged.AddListener(ChangeLanguage);

        _sensitivityVolume.onValueChanged.AddListener(ChangeSensitivity);

        _mainMenuBtn.onClick.AddListener(OpenMainMenu);

        _vibrateEnable.onValueChanged.AddListener(ChangeVibrateEnable);

        // Listeners are attached before the screen is hidden, so they already exist when Start
        // assigns the stored values to the controls.
        _screen.SetActive(false);
    }

    private void Start()
    {
        // Assigning isOn or value here can raise the listeners added in Awake, which then write
        // the same value back to the singletons; this relies on Awake having run first.
        _musicVolume.isOn = CrossSceneSingelton<AudioController>.Instance.MusicEnable;
        _effectsVolume.isOn = CrossSceneSingelton<AudioController>.Instance.SoundsEnable;

        _vibrateEnable.isOn = CrossSceneSingelton<VibrateController>.Instance.VibrateEnable;

        // Brightness and sensitivity are reapplied right after reading them back, so the stored
        // values take effect even if the slider's value-changed event did not fire.
        _brightnnesVolume.value = CrossSceneSingelton<BrightnessSingelton>.Instance.BrightnessVolume;
        _sensitivityVolume.value = SensitivityController.SensitivityVolume;
        // Language is stored as a slider position: English maps to 0 and any other language to 1,
        // and ChangeLanguage reads it back the opposite way.
        _languageVolume.value = CrossSceneSingelton<Localization>.Instance.English ? 0 : 1;
        CrossSceneSingelton<BrightnessSingelton>.Instance.SetBrightness(_brightnnesVolume.value);
        SensitivityController.SetSensitivity(_sensitivityVolume.value);

        LocalisationUpdate();
    }

    /// <summary>
    /// Copies each LocalizatedSprite's current Sprite into its Image once; after a language change
    /// it has to be called again to show the new sprites.
    /// </summary>
    public void LocalisationUpdate()
    {
        _optionsImage.sprite = _optionsLocalizated.Sprite;
        _mainMenuImage.sprite = _mainMenuLocalizated.Sprite;
        _vibrateImage.sprite = _vibrateLocalizated.Sprite;
        _effectsImage.sprite = _effectsLocalizated.Sprite;
        _musicImage.sprite = _musicLocalizated.Sprite;
        _brightnnesImage.sprite = _brightnnesLocalizated.Sprite;
        _languageImage.sprite = _languageLocalizated.Sprite;
        _sensitivityImage.sprite = _sensitivityLocalizated.Sprite;
    }

    /// <summary>
    /// Marks the options as opened from the main menu: the main menu button is hidden and game time
    /// is no longer paused or resumed.
    /// </summary>
    public void HideMainMenuBtn()
    {
        _mainMenuOptions = true;
        _mainMenuBtn.gameObject.SetActive(false);
    }

    public void OpenMainMenu()
    {
        if (OnMainMenuButton != null)
        {
            OnMainMenuButton.Invoke();
        }
    }

    public void Shown()
    {
        // Pauses the game by setting timeScale to 0 unless the options belong to the main menu.
        _screen.SetActive(true);

        if (!_mainMenuOptions)
        {
            Time.timeScale = 0;
        }
    }

    public void Hide()
    {
        _screen.SetActive(false);

        if (!_mainMenuOptions)
        {
            // Resumes at a fixed timeScale of 1 and does not restore any earlier value.
            Time.timeScale = 1;
        }
    }

    private void BackButton()
    {
        if (OnBackButton != null)
        {
            OnBackButton.Invoke();
        }
    }

    private void ChangeLanguage(float value)
    {
        // The cast truncates, so 0 and 0.9 both select English, while 1 or more selects the other
        // language.
        CrossSceneSingelton<Localization>.Instance.ChangeLanguage((int)value == 0 ? true : false);
    }

    private void ChangeMusicEnable(bool value)
    {
        CrossSceneSingelton<AudioController>.Instance.SetMusicEnable(value);
    }

    private void ChangeVibrateEnable(bool value)
    {
        _vibrateEnable.isOn = value;
        CrossSceneSingelton<VibrateController>.Instance.VibrateEnable = value;
    }

    private void ChangeEffectEnable(bool value)
    {
        CrossSceneSingelton<AudioController>.Instance.SetSoundsEnable(value);
    }

    private void ChangeBrightnnes(float value)
    {
        value = (value * 100) / 100;
        _brightnnesVolume.value = value;
        CrossSceneSingelton<BrightnessSingelton>.Instance.SetBrightness(value);
    }

    private void ChangeSensitivity(float value)
    {
        // Truncates to two decimals: 0.567 becomes (int)56.7 = 56, then 0.56. Negative values
        // truncate toward zero, so -0.567 gives -0.56.
        value = (int)(value * 100) / 100f;
        // The truncated value is written back to the slider before SensitivityController receives
        // it.
        _sensitivityVolume.value = value;
        SensitivityController.SetSensitivity(value);
    }
}
