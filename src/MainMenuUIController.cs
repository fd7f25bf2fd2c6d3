/*
 * Runs the main menu. It wires each button to its panel, popup or action, keeps the difficulty
 * highlight in step with ComplexityController.Complexity, and swaps button sprites for the current
 * language. Hard and Insane stay locked, with a buy button, unless ComplexityController reports
 * them unlocked. Music and the language-change subscription follow the object's enable and
 * disable. Starting the game either plays the story first, shows a resume popup, or loads the game
 * level and unloads the menu.
 */
using System;
using Achievements;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUIController : MonoBehaviour
{
    [SerializeField] private Button _exitButton;
    [SerializeField] private Button _startButton;
    [SerializeField] private Image _startImage;
    [SerializeField] private LocalizatedSprite _startLocalizated;
    [SerializeField] private Button _optionsButton;
    [SerializeField] private Button _achivmentsButton;
    [SerializeField] private Image _achivmentsImage;
    [SerializeField] private LocalizatedSprite _achivmentsLocalizated;
    [SerializeField] private Button _storyButton;
    [SerializeField] private Button _normalButton;
    [SerializeField] private Image _normalImage;
    [SerializeField] private LocalizatedSprite _normalLocalizated;
    [SerializeField] private Button _hardButtonBuy;
    [SerializeField] private Button _hardButton;
    [SerializeField] private Image _hardImage;
    [SerializeField] private LocalizatedSprite _hardLocalizatedLocked;
    [SerializeField] private LocalizatedSprite _hardLocalizatedUnlocked;
    /// <summary>
    /// Set in ActivateComplexityButtons to either the locked or the unlocked sprite, and read by
    /// LocalizationUpdate, so it must be assigned before that runs; the same holds for
    /// _insaneLocalizated.
    /// </summary>
    private LocalizatedSprite _hardLocalizated;
    [SerializeField] private Button _insaneButton;
    [SerializeField] private Button _insaneButtonBuy;
    [SerializeField] private Image _insaneImage;
    [SerializeField] private LocalizatedSprite _insaneLocalizatedLocked;
    [SerializeField] private LocalizatedSprite _insaneLocalizatedUnlocked;
    private LocalizatedSprite _insaneLocalizated;
    [SerializeField] private RateUsPopup _ratePopup;
    [SerializeField] private BuyNoAdsPopup _adsPopup;
    [SerializeField] private ResumePopup _resumePopup;
    [SerializeField] private OptionsUIController _optionsUiController;
    [SerializeField] private StoryController _storyController;
    [SerializeField] private Button _shopBtn;
    [SerializeField] private ShopMenuUIController _shopMenuUiController;
    [SerializeField] private AudioClip _buttonClick;
    
    [SerializeField] private Color _selectedComplexityColor;
    private Color _unSelectedComplexityColor = Color.white;

    [SerializeField] private AudioClip _menuMusic;
    [SerializeField] private Progress _progress;
    [SerializeField] private QualitySelector _quality;
    
    
    private AchievementsSystem _achievementsSystem;

    /// <summary>
    /// ActivateComplexityButtons runs first because it assigns _hardLocalizated and
    /// _insaneLocalizated, which LocalizationUpdate reads.
    /// </summary>
    private void Awake()
    {
        ActivateComplexityButtons();
        
        _startButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _optionsButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _achivmentsButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _storyButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _normalButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _hardButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _insaneButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _exitButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        
        _startButton.onClick.AddListener(PlayBtnClick);
        _optionsButton.onClick.AddListener(OpenOptions);
        _achivmentsButton.onClick.AddListener(OpenAchivments);
        _storyButton.onClick.AddListener(OpenStory);
        _normalButton.onClick.AddListener(ChangeGameQualityToNormal);
        _hardButton.onClick.AddListener(ChangeGameQualityToHard);
        _insaneButton.onClick.AddListener(ChangeGameQualityToInsane);
        _exitButton.onClick.AddListener(ExitGame);
        _shopBtn.onClick.AddListener(OpenShop);
        
        _optionsUiController.OnBackButton += HideOptions;
        _optionsUiController.HideMainMenuBtn();
        
        _hardButtonBuy.onClick.AddListener(ShowBuyHardPopup);
        _insaneButtonBuy.onClick.AddListener(ShowBuyInsanePopup);

        if (Application.platform != RuntimePlatform.Android)
        {
            _exitButton.gameObject.SetActive(false);
        }

        LocalizationUpdate();
        
        _quality.OnChangeQuality += UpdateQualitys;

        _storyController.StopStory();
        
        UpdateQualitys();
        
        // Resets time scale because the note and item-description panels set it to 0 while open,
        // and the scale would otherwise carry into the menu.
        Time.timeScale = 1;

        _achievementsSystem = CrossSceneSingelton<AchievementsSystem>.Instance;
    }

    /// <summary>
    /// Reapplies the highlight for the stored difficulty, and also runs on each QualitySelector
    /// change. Each branch writes the same value back to ComplexityController.Complexity. A value
    /// outside the three cases leaves the buttons unchanged.
    /// </summary>
    private void UpdateQualitys()
    {
        switch (ComplexityController.Complexity)
        {
            case GameQuality.Normal:
                ChangeGameQualityToNormal();
                break;
            case GameQuality.Hard:
                ChangeGameQualityToHard();
                break;
            case GameQuality.Insane:
                ChangeGameQualityToInsane();
                break;
        }
    }

    /// <summary>
    /// Both buy buttons open the same popup, each passing the difficulty to offer.
    /// </summary>
    private void ShowBuyHardPopup()
    {
        _adsPopup.Shown(GameQuality.Hard);
    }

    private void ShowBuyInsanePopup()
    {
        _adsPopup.Shown(GameQuality.Insane);
    }

    public void LocalizationUpdate()
    {
        _startImage.sprite = _startLocalizated.Sprite;
        _achivmentsImage.sprite = _achivmentsLocalizated.Sprite;
        _normalImage.sprite = _normalLocalizated.Sprite;
        _hardImage.sprite = _hardLocalizated.Sprite;
        _insaneImage.sprite = _insaneLocalizated.Sprite;
        _optionsUiController.LocalisationUpdate();
    }

    /// <summary>
    /// Each enable subscribes once and each disable unsubscribes, so the subscription never stacks.
    /// The rate popup's Show is called on every enable.
    /// </summary>
    private void OnEnable()
    {
        CrossSceneSingelton<Localization>.Instance.OnChangeLocalization += LocalizationUpdate;
        CrossSceneSingelton<AudioController>.Instance.PlayMusic(_menuMusic, true, 0.3f);
        _ratePopup.Show();
    }

    private void OnDisable()
    {
        // Each singleton is checked for null before use here, unlike in OnEnable.
        if (CrossSceneSingelton<AudioController>.Instance != null)
        {
            CrossSceneSingelton<AudioController>.Instance.StopMusic();
        }
        
        if (CrossSceneSingelton<Localization>.Instance != null)
        {
            CrossSceneSingelton<Localization>.Instance.OnChangeLocalization -= LocalizationUpdate;
        }
    }

    private void OpenShop()
    {
        _shopMenuUiController.Show();
        
        Analytics.AnalyticsSystem.SendEvent("Use", "Skin BTN");
    }

    /// <summary>
    /// The play button only opens the progress panel; StartGame is a separate public method.
    /// </summary>
    private void PlayBtnClick()
    {
        _progress.Show();
    }

    /// <summary>
    /// With no StoryWatched key, the story plays, and its callback loads GameLevel with a loading
    /// screen and unloads MainMenu. With the key present, a ChapterOne key shows the resume popup
    /// instead of loading, and without it the scenes switch at once. Only key presence is checked,
    /// and this method never writes StoryWatched itself.
    /// </summary>
    public void StartGame()
    {
        Analytics.AnalyticsSystem.SendEvent("Use", "Start Game Button");

        if (PlayerPrefs.HasKey("StoryWatched") == false)
        {
            _storyController.PlayStory(() =>
            {
                Scene.ScenesService.LoadScene(Scene.ScenesName.GameLevel, new Scene.LoadingScreen());
                Scene.ScenesService.UnLoadScene(Scene.ScenesName.MainMenu);
            });
            return;
        }
        
        if (PlayerPrefs.HasKey("ChapterOne"))
        {
            _resumePopup.Show();
        }
        else
        {
            Scene.ScenesService.LoadScene(Scene.ScenesName.GameLevel, new Scene.LoadingScreen());
            Scene.ScenesService.UnLoadScene(Scene.ScenesName.MainMenu);
        }
    }

    public void OpenOptions()
    {
        _optionsUiController.Shown();
    }

    public void HideOptions()
    {
        _optionsUiController.Hide();
    }

    public void OpenAchivments()
    {
        _achievementsSystem.ShownUI();
    }

    public void OpenStory()
    {
        // The callback is empty, so watching the story from the menu changes no scene.
        _storyController.PlayStory(() => { });
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Each ChangeGameQualityTo* method colours its own button with _selectedComplexityColor and
    /// the other two white, then stores the choice.
    /// </summary>
    private void ChangeGameQualityToNormal()
    {
        _normalButton.GetComponent<Image>().color = _selectedComplexityColor;
        _hardButton.GetComponent<Image>().color = _unSelectedComplexityColor;
        _insaneButton.GetComponent<Image>().color = _unSelectedComplexityColor;

        
        ChangeGameQuality(GameQuality.Normal);
    }

    private void ChangeGameQualityToHard()
    {
        _normalButton.GetComponent<Image>().color = _unSelectedComplexityColor;
        _hardButton.GetComponent<Image>().color = _selectedComplexityColor;
        _insaneButton.GetComponent<Image>().color = _unSelectedComplexityColor;
        
        ChangeGameQuality(GameQuality.Hard);
    }
    
    private void ChangeGameQualityToInsane()
    {
        _normalButton.GetComponent<Image>().color = _unSelectedComplexityColor;
        _hardButton.GetComponent<Image>().color = _unSelectedComplexityColor;
        _insaneButton.GetComponent<Image>().color = _selectedComplexityColor;
        
        ChangeGameQuality(GameQuality.Insane);
    }

    public void ChangeGameQuality(GameQuality gameQuality)
    {
        ComplexityController.Complexity = gameQuality;
    }

    /// <summary>
    /// For Hard and Insane alike, unlocked means the unlocked sprite, an enabled Button and a
    /// hidden buy button. Locked means the locked sprite, a disabled Button component so its clicks
    /// do nothing, and a visible buy button that opens _adsPopup for that difficulty. It ends by
    /// refreshing the sprites so the chosen ones show at once.
    /// </summary>
    public void ActivateComplexityButtons()
    {
        if (ComplexityController.HardUnlocked)
        {
            _hardLocalizated = _hardLocalizatedUnlocked;
            _hardButton.enabled = true;
            _hardButtonBuy.gameObject.SetActive(false);
        }
        else
        {
            _hardLocalizated = _hardLocalizatedLocked;
            _hardButton.enabled = false;
            _hardButtonBuy.gameObject.SetActive(true);
        }

        if (ComplexityController.InsaneUnlocked)
        {
            _insaneLocalizated = _insaneLocalizatedUnlocked;
            _insaneButton.enabled = true;
            _insaneButtonBuy.gameObject.SetActive(false);
        }
        else
        {
            _insaneLocalizated = _insaneLocalizatedLocked;
            _insaneButton.enabled = false;
            _insaneButtonBuy.gameObject.SetActive(true);
        }
        
        LocalizationUpdate();
    }
}
