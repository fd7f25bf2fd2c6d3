/*
 * Checks the main menu: starting a new game, chapter buttons gated by rewarded ads, locking and
 * choosing the difficulty, options that persist to the next start, language, the rate prompt and
 * the exit button. The constructor registers fill methods for the MainMenu and Achievements scenes
 * that StartMenu builds, and _menu exposes the built menu's parts. Each test puts PlayerPrefs, ad
 * fill, platform, system language or the hard unlock in place before StartMenu. NewStart followed
 * by StartMenu checks that values survive to the next start. Many UI parts are reached through
 * private fields by name with Get.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Build;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Its Fill is registered as the MainMenu scene's fill method, and the tests read the menu's
    /// parts through its properties. xUnit creates a new test class instance for each test, so each
    /// test gets a fresh one.
    /// </summary>
    private readonly MenuScene _menu = new MenuScene();

    public MainMenuTests()
    {
        Scene("MainMenu", _menu.Fill);
        Scene("Achievements", AchievementsScene.Fill);
    }

    [Fact]
    public void NewGamePlaysTheStoryOnceAndLoadsTheLoadingScene()
    {
        // A saved chapter state that a new game must clear.
        PlayerPrefs.SetString("ChapterTwo", "Done");
        StartMenu();

        // Start opens the progress panel. New Game there clears chapter progress, marks the story
        // as watched, hides the menu and plays the English story video.
        Get<UnityEngine.UI.Button>(_menu.Menu, "_startButton").onClick.Invoke();
        Assert.True(_menu.Progress.gameObject.activeSelf);
        _menu.NewGame.onClick.Invoke();

        Assert.False(PlayerPrefs.HasKey("ChapterTwo"));
        Assert.True(PlayerPrefs.HasKey("StoryWatched"));
        Assert.Same(_menu.VideoEn, _menu.Video.clip);
        Assert.True(_menu.Video.isPlaying);
        Assert.False(_menu.Menu.gameObject.activeSelf);
        Assert.True(Logged("AppsFlyer.trackEvent Use - Main Menu Restart Game"));

        // The loading scene replaces the main menu within 1.5 s.
        FrameLoop.Run(1.5f);
        Assert.True(Loaded("Loading"));
        Assert.False(Loaded("MainMenu"));
        NoErrors();
    }

    /// <summary>
    /// A chapter button keeps one Button per state, such as _activeBtn, _unactiveBtn and
    /// _loadingBtn. The state on display is whichever of these objects is active.
    /// </summary>
    private static bool Shown(RestartChapterBtn button, string state) =>
        Get<UnityEngine.UI.Button>(button.StateButton, state).gameObject.activeSelf;

    [Fact]
    public void AReachedChapterStartsAfterItsRewardedAd()
    {
        // Having reached chapter one on normal opens chapter two's button, while chapter three
        // stays locked.
        PlayerPrefs.SetString("ReachedChapterOneNormal", "Yes");
        StartMenu();

        _menu.Progress.Show();
        Assert.True(Shown(_menu.ChapterTwo, "_activeBtn"));
        Assert.True(Shown(_menu.ChapterThree, "_unactiveBtn"));
        Assert.False(Shown(_menu.ChapterThree, "_activeBtn"));

        Get<UnityEngine.UI.Button>(_menu.ChapterTwo.StateButton, "_activeBtn").onClick.Invoke();
        // Loading does not start on the click. The ad plays first, and within 4 frames the loading
        // scene is loaded, chapter one is marked done and chapter two's state is cleared, so play
        // starts at chapter two.
        Assert.False(Loaded("Loading"));
        FrameLoop.Frames(4);

        Assert.True(Loaded("Loading"));
        Assert.Equal("Done", PlayerPrefs.GetString("ChapterOne"));
        Assert.False(PlayerPrefs.HasKey("ChapterTwo"));
        Assert.True(Logged("AppsFlyer.trackEvent Use - Start From Chapter Two"));
        NoErrors();
    }

    [Fact]
    public void WithNoAdToGiveTheReachedChaptersOpenAfterFiveSecondsAndStartWithoutAnAd()
    {
        PlayerPrefs.SetString("ReachedChapterOneNormal", "Yes");
        PlayerPrefs.SetString("ChapterOne", "Done");
        PlayerPrefs.SetString("ChapterTwo", "Done");
        PlayerPrefs.SetString("ContinueQuality", "Normal");
        // With no ad fill, the reached buttons show their loading state at 4.5 s and are active by
        // 5.5 s, Continue included. Chapter three stays locked.
        GoogleMobileAds.Api.MobileAds.NoFill = true;
        StartMenu();

        _menu.Progress.Show();
        FrameLoop.Run(4.5f);
        Assert.True(Shown(_menu.ChapterTwo, "_loadingBtn"));
        FrameLoop.Run(1f);
        Assert.True(Shown(_menu.ChapterTwo, "_activeBtn"));
        Assert.True(Shown(_menu.Continue, "_activeBtn"));
        Assert.False(Shown(_menu.ChapterThree, "_activeBtn"));

        // Chapter two then loads within one frame and no rewarded ad is shown.
        Get<UnityEngine.UI.Button>(_menu.ChapterTwo.StateButton, "_activeBtn").onClick.Invoke();
        FrameLoop.Frame();

        Assert.True(Loaded("Loading"));
        Assert.Equal("Done", PlayerPrefs.GetString("ChapterOne"));
        Assert.False(PlayerPrefs.HasKey("ChapterTwo"));
        Assert.False(Logged("Reward show"));
        NoErrors();
    }

    [Fact]
    public void ResumingWithAnAdAlreadyLoadedRestartsTheChapterOnlyAfterTheAdIsWatched()
    {
        // The story is already watched and chapter one is done, so starting the game offers the
        // resume popup instead of the story.
        PlayerPrefs.SetInt("StoryWatched", 1);
        PlayerPrefs.SetString("ChapterOne", "Done");
        StartMenu();
        // Filling the loading scene here makes a rewarded ad load before the menu is used, which
        // the next assertion confirms.
        new LoadingScene().Fill();
        Assert.True(Ads.AdsSystem.Reward.IsLoaded);

        _menu.Menu.StartGame();
        // The popup's reward button plays the loaded ad, and within 2 s the game level loads. It
        // is logged as a paid chapter restart, not a free one.
        Get<UnityEngine.UI.Button>(Get<ResumePopup>(_menu.Menu, "_resumePopup"), "_rewardBtn").onClick.Invoke();
        FrameLoop.Run(2f);

        Assert.True(Logged("Reward show"));
        Assert.False(Logged("Free Main Menu Restart Chapter"));
        Assert.True(Logged("AppsFlyer.trackEvent Use - Main Menu Restart Chapter"));
        Assert.True(Loaded("GameLevel"));
        NoErrors();
    }

    [Fact]
    public void ChapterOneStartsWithoutAnAd()
    {
        PlayerPrefs.SetString("ChapterOne", "Done");
        StartMenu();
        _menu.Progress.Show();

        // Chapter one needs no ad: one frame after the click the loading scene is loaded and
        // chapter one's saved state is cleared.
        Get<UnityEngine.UI.Button>(_menu.ChapterOne.StateButton, "_activeBtn").onClick.Invoke();
        FrameLoop.Frame();

        Assert.True(Loaded("Loading"));
        Assert.False(PlayerPrefs.HasKey("ChapterOne"));
        Assert.False(Logged("Reward show"));
    }

    private static UnityEngine.UI.Button MenuButton(MainMenuUIController menu, string name) => Get<UnityEngine.UI.Button>(menu, name);

    /// <summary>
    /// A quality button wraps a private StateButton. Clicking its inactive button requests that
    /// difficulty.
    /// </summary>
    private static void ClickUnactive(QualityBtn quality) =>
        Get<UnityEngine.UI.Button>(Get<StateButton>(quality, "_stateButton"), "_unactiveBtn").onClick.Invoke();

    private static bool Active(QualityBtn quality) =>
        Get<UnityEngine.UI.Button>(Get<StateButton>(quality, "_stateButton"), "_activeBtn").gameObject.activeSelf;

    [Fact]
    public void ALockedDifficultyOffersItsPurchase()
    {
        StartMenu();

        // With hard still locked, its button is disabled and a buy button shows instead. Buying
        // opens a no-ads offer whose text mentions normal difficulty, and accepting it opens the
        // no-ads panel.
        Assert.False(MenuButton(_menu.Menu, "_hardButton").enabled);
        var buyHard = MenuButton(_menu.Menu, "_hardButtonBuy");
        Assert.True(buyHard.gameObject.activeSelf);
        buyHard.onClick.Invoke();
        Assert.True(_menu.BuyNoAds.gameObject.activeSelf);
        Assert.Contains("normal difficulty", Get<UnityEngine.UI.Text>(_menu.BuyNoAds, "_text").text);
        Get<UnityEngine.UI.Button>(_menu.BuyNoAds, "_yesBtn").onClick.Invoke();
        Assert.True(_menu.NoAds.gameObject.activeSelf);

        _menu.Progress.Show();
        // Choosing the locked hard difficulty on the progress panel leaves the game on normal.
        ClickUnactive(_menu.HardQuality);
        Assert.Equal(GameQuality.Normal, ComplexityController.Complexity);
        Assert.True(Active(_menu.NormalQuality));
    }

    [Fact]
    public void AnUnlockedDifficultyIsChosenAndHighlighted()
    {
        // Hard is unlocked before the menu starts, so its button is enabled and the buy button is
        // hidden.
        ComplexityController.HardUnlocked = true;
        StartMenu();

        var hard = MenuButton(_menu.Menu, "_hardButton");
        Assert.True(hard.enabled);
        Assert.False(MenuButton(_menu.Menu, "_hardButtonBuy").gameObject.activeSelf);
        hard.onClick.Invoke();
        Assert.Equal(GameQuality.Hard, ComplexityController.Complexity);
        // The chosen difficulty button is tinted pure red and the other is set back to white.
        Assert.Equal(new Color(1, 0, 0, 1), hard.image.color);
        Assert.Equal(Color.white, MenuButton(_menu.Menu, "_normalButton").image.color);

        _menu.Progress.Show();
        Assert.True(Active(_menu.HardQuality));
        // Choosing normal on the progress panel switches both the difficulty and which quality
        // button is highlighted.
        ClickUnactive(_menu.NormalQuality);
        Assert.Equal(GameQuality.Normal, ComplexityController.Complexity);
        Assert.True(Active(_menu.NormalQuality));
        Assert.False(Active(_menu.HardQuality));
    }

    private static float Mixer(string mixer, string parameter)
    {
        // Reads an exposed mixer parameter through GetFloat's out value, from a mixer held in a
        // private field of the AudioController instance.
        Get<UnityEngine.Audio.AudioMixer>(AudioController.Instance, mixer).GetFloat(parameter, out var value);
        return value;
    }

    [Fact]
    public void OptionsReachTheirTargetsAndComeBackAtTheNextStart()
    {
        StartMenu();
        // Music starts at 0 dB. Turning the music and effects toggles off sets both mixers to -80
        // dB, the minimum for a Unity mixer.
        Assert.Equal(0, Mixer("_musicMixer", "MusicVolume"));
        Get<UnityEngine.UI.Toggle>(_menu.Options, "_musicVolume").isOn = false;
        Get<UnityEngine.UI.Toggle>(_menu.Options, "_effectsVolume").isOn = false;
        Get<UnityEngine.UI.Toggle>(_menu.Options, "_vibrateEnable").isOn = false;
        Get<UnityEngine.UI.Slider>(_menu.Options, "_brightnnesVolume").value = 2f;
        Get<UnityEngine.UI.Slider>(_menu.Options, "_sensitivityVolume").value = 0.837f;
        Assert.Equal(-80, Mixer("_musicMixer", "MusicVolume"));
        Assert.Equal(-80, Mixer("_soundsMixer", "SoundsVolume"));

        // After a new start the mixers are already at -80 dB before the menu is built. The menu
        // then shows the saved vibrate, brightness and sensitivity values.
        NewStart();
        Assert.Equal(-80, Mixer("_musicMixer", "MusicVolume"));
        Assert.Equal(-80, Mixer("_soundsMixer", "SoundsVolume"));
        StartMenu();
        Assert.False(Get<UnityEngine.UI.Toggle>(_menu.Options, "_vibrateEnable").isOn);
        // Vibration is switched off, so no Handheld.Vibrate call is logged.
        VibrateController.Instance.Vibrate();
        Assert.False(Logged("Handheld.Vibrate"));
        Assert.Equal(2f, BrightnessSingelton.Instance.BrightnessVolume);
        // Sensitivity was set to 0.837 and comes back as 0.83, both in the controller and on the
        // slider.
        Assert.Equal(0.83f, SensitivityController.SensitivityVolume);
        Assert.Equal(0.83f, Get<UnityEngine.UI.Slider>(_menu.Options, "_sensitivityVolume").value);

        // Switching music back on returns the music mixer to 0 dB.
        Get<UnityEngine.UI.Toggle>(_menu.Options, "_musicVolume").isOn = true;
        Assert.Equal(0, Mixer("_musicMixer", "MusicVolume"));
        NoErrors();
    }

    [Fact]
    public void WithNoSavedChoiceARussianSystemStartsInRussianAndTheLanguageSliderSwitchesEverything()
    {
        // No language is saved and the system language is Ukrainian, so the menu starts with
        // Russian text and the Russian start sprite.
        Application.systemLanguage = SystemLanguage.Ukrainian;
        StartMenu();

        Assert.False(Localization.Instance.English);
        Assert.Equal("Главы", _menu.LocalizedText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("_startLocalizated-ru", MenuButtonImage("_startImage").sprite.name);

        // Slider value 0 chooses English. It is saved as "Yes" under EnglishLocalization and
        // switches text, font, button sprite and logo together.
        Get<UnityEngine.UI.Slider>(_menu.Options, "_languageVolume").value = 0;

        Assert.Equal("Yes", PlayerPrefs.GetString("EnglishLocalization"));
        Assert.Equal("Chapters", _menu.LocalizedText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Same(_menu.FontEn, _menu.LocalizedFont.GetComponent<UnityEngine.UI.Text>().font);
        Assert.Equal("_startLocalizated-en", MenuButtonImage("_startImage").sprite.name);
        // The logo object is activated first so that its sprite can be read.
        _menu.LocalizedImage.gameObject.SetActive(true);
        Assert.Equal("logo-en", _menu.LocalizedImage.GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    private UnityEngine.UI.Image MenuButtonImage(string name) => Get<UnityEngine.UI.Image>(_menu.Menu, name);

    [Fact]
    public void TheMenuFollowsALanguageChangeAfterTheStoryWasShown()
    {
        StartMenu();
        // The story button hides the menu while the story plays, and the menu is shown again
        // within 1.5 s.
        MenuButton(_menu.Menu, "_storyButton").onClick.Invoke();
        Assert.False(_menu.Menu.gameObject.activeSelf);
        FrameLoop.Run(1.5f);
        Assert.True(_menu.Menu.gameObject.activeSelf);

        // ChangeLanguage(false) selects Russian, and the start image follows the change even
        // though the menu was hidden and shown again.
        Localization.Instance.ChangeLanguage(false);

        Assert.Equal("_startLocalizated-ru", MenuButtonImage("_startImage").sprite.name);
    }

    [Fact]
    public void RateUsIsOfferedOnceAfterChapterOne()
    {
        // With ShowRateUs set to "True" the prompt is shown. Rating opens the store page and hides
        // the prompt, and it stays hidden at the next start.
        PlayerPrefs.SetString("ShowRateUs", "True");
        StartMenu();
        Assert.True(_menu.RateUs.gameObject.activeSelf);

        Get<UnityEngine.UI.Button>(_menu.RateUs, "_rateBtn").onClick.Invoke();
        Assert.True(Logged("Application.OpenURL: market://details?id=com.example.game"));
        Assert.False(_menu.RateUs.gameObject.activeSelf);

        NewStart();
        StartMenu();
        Assert.False(_menu.RateUs.gameObject.activeSelf);
    }

    [Fact]
    public void ExitQuitsOnAndroidAndIsHiddenElsewhere()
    {
        StartMenu();
        // On the default platform Exit logs Application.Quit. After a new start as an iPhone
        // player, the exit button is hidden.
        MenuButton(_menu.Menu, "_exitButton").onClick.Invoke();
        Assert.True(Logged("Application.Quit"));

        NewStart();
        Application.platform = RuntimePlatform.IPhonePlayer;
        StartMenu();
        Assert.False(MenuButton(_menu.Menu, "_exitButton").gameObject.activeSelf);
    }
}
