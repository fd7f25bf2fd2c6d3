/*
 * Builds, in code, the object graphs that tests load as scenes and panels. MenuScene.Fill lays out
 * the MainMenu canvas, AchievementsScene.Fill the Achievements scene, OptionsPanel.Fill the
 * options panel, and SettingsPanel.Fill a tuning panel. Each Fill creates objects under a root,
 * adds components, assigns their private fields by name through the Build helpers, and activates
 * the root last. Objects that others point to are built before them, and back references are set
 * once both ends exist. Public and static fields keep the created parts, so tests can press
 * buttons and read state.
 */
using Achievements;
using Achievements.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Build;

/// <summary>
/// The objects of the MainMenu scene, as the scene holds them (fields filled, panels hidden).
/// </summary>
internal sealed class MenuScene
{
    /// <summary>
    /// These hold what Fill creates and stay null until Fill runs.
    /// </summary>
    public MainMenuUIController Menu;
    public OptionsUIController Options;
    public StoryController Story;
    public VideoPlayer Video;
    public VideoClip VideoEn, VideoRu;
    public Progress Progress;
    public Button NewGame;
    public RestartChapterBtn ChapterOne, ChapterTwo, ChapterThree, Continue;
    public QualityBtn NormalQuality, HardQuality;
    public RateUsPopup RateUs;
    public BuyNoAdsPopup BuyNoAds;
    public NoAdsPopup NoAds;
    public DisableAdsButton DisableAds;
    public NoAdsOpenPopupBtn OpenNoAds;
    public ShopMenuUIController Shop;
    public ShopItem[] Items;
    public TextLocalizationUpdate LocalizedText;
    public FontLocalizationUpdate LocalizedFont;
    public ImageLocalizateUpdate LocalizedImage;
    /// <summary>
    /// Two named fonts made up front, so a test can tell which language font the label was given.
    /// </summary>
    public Font FontEn = new Font { name = "en" }, FontRu = new Font { name = "ru" };

    /// <summary>
    /// The order of steps matters. Popups, options, progress and shop come before the main menu
    /// that holds them, and the story controller comes after the menu it points back to.
    /// </summary>
    public void Fill()
    {
        var canvas = Root("Canvas");

        // NoAds is built first because the disable-ads button, the NoAds open button and BuyNoAds
        // all refer to it.
        NoAds = Add<NoAdsPopup>(canvas, "NoAdsPopup", false);
        var buy = Button(NoAds.gameObject, "Buy");
        Set(NoAds, "_buyBtn", buy);
        var restore = Button(NoAds.gameObject, "Restore");
        restore.gameObject.AddComponent<ResetPurchasingButton>();
        Set(NoAds, "_restoreBtn", restore);
        Set(NoAds, "_cancelBtn", Button(NoAds.gameObject, "Cancel"));
        // The disable-ads component sits on the NoAds popup's Buy button, and its _destroyBtn is
        // the menu's NoAds open button.
        DisableAds = buy.gameObject.AddComponent<DisableAdsButton>();
        OpenNoAds = Button(canvas, "NoAdsButton").gameObject.AddComponent<NoAdsOpenPopupBtn>();
        Set(OpenNoAds, "_noAdsPopup", NoAds);
        Set(DisableAds, "_destroyBtn", OpenNoAds.gameObject);

        BuyNoAds = Add<BuyNoAdsPopup>(canvas, "BuyNoAdsPopup", false);
        Set(BuyNoAds, "_text", Add<Text>(BuyNoAds.gameObject, "Text"));
        Set(BuyNoAds, "_yesBtn", Button(BuyNoAds.gameObject, "Yes"));
        Set(BuyNoAds, "_noBtn", Button(BuyNoAds.gameObject, "No"));
        Set(BuyNoAds, "_noAdsPopup", NoAds);

        RateUs = Add<RateUsPopup>(canvas, "RateUsPopup", false);
        Set(RateUs, "_rateBtn", Button(RateUs.gameObject, "Rate"));
        Set(RateUs, "_cancelBtn", Button(RateUs.gameObject, "Cancel"));
        Set(RateUs, "_andUrl", "market://details?id=com.example.game");
        Set(RateUs, "_iosUrl", "itms-apps://itunes.apple.com/app/id0");

        // The resume popup has no public field and is reachable only through the menu's
        // _resumePopup.
        var resume = Add<ResumePopup>(canvas, "ResumePopup", false);
        Set(resume, "_loadingGo", Child(resume.gameObject, "Loading"));
        Set(resume, "_restartBtn", Button(resume.gameObject, "Restart"));
        Set(resume, "_rewardBtn", Button(resume.gameObject, "Reward"));
        Set(resume, "_cancelBtn", Button(resume.gameObject, "Cancel"));

        Options = OptionsPanel.Fill(canvas);

        Progress = Add<Progress>(canvas, "Progress", false);
        Set(Progress, "_exitBtn", Button(Progress.gameObject, "Exit"));
        NewGame = Button(Progress.gameObject, "NewGame");
        Set(Progress, "_newGameBtn", NewGame);
        // Chapter buttons are made in the order One, Continue, Two, Three. ChapterOne goes into
        // its own field, and _chapterBtns holds the other three.
        ChapterOne = Chapter(Progress.gameObject, ChapterNumber.One);
        Continue = Chapter(Progress.gameObject, ChapterNumber.Continue);
        ChapterTwo = Chapter(Progress.gameObject, ChapterNumber.Two);
        ChapterThree = Chapter(Progress.gameObject, ChapterNumber.Three);
        // Only ChapterOne is switched to its active state. The others keep whatever state State
        // leaves them in.
        ChapterOne.StateButton.ChangeStateToActive();
        Set(Progress, "_chapterOneBtn", ChapterOne);
        Set(Progress, "_chapterBtns", new[] { Continue, ChapterTwo, ChapterThree });
        var quality = Add<QualitySelector>(Progress.gameObject, "Quality");
        NormalQuality = Quality(quality.gameObject, GameQuality.Normal);
        HardQuality = Quality(quality.gameObject, GameQuality.Hard);
        // The Insane button lives only in _btns, after Normal and Hard, and has no public field.
        Set(quality, "_btns", new[] { NormalQuality, HardQuality, Quality(quality.gameObject, GameQuality.Insane) });
        Set(Progress, "_quality", quality);

        Shop = Add<ShopMenuUIController>(canvas, "Shop", false);
        Shop.gameObject.AddComponent<DateTimer>();
        Set(Shop, "_exitButton", Button(Shop.gameObject, "Exit"));
        // The shop gets exactly two items, SkinOne and SkinTwo, in that order.
        Items = new[] { Item(Shop.gameObject, ItemId.SkinOne), Item(Shop.gameObject, ItemId.SkinTwo) };
        Set(Shop, "_items", Items);

        Menu = Add<MainMenuUIController>(canvas, "MainMenu");
        // Each button object is named after the field it fills, so the eleven field names double
        // as object names.
        foreach (var b in new[] { "_exitButton", "_startButton", "_optionsButton", "_achivmentsButton", "_storyButton", "_normalButton", "_hardButtonBuy", "_hardButton", "_insaneButton", "_insaneButtonBuy", "_shopBtn" })
            Set(Menu, b, Button(Menu.gameObject, b));
        foreach (var i in new[] { "_startImage", "_achivmentsImage", "_normalImage", "_hardImage", "_insaneImage" }) Set(Menu, i, Add<Image>(Menu.gameObject, i));
        // Each sprite field gets a localized sprite built from its own field name.
        foreach (var s in new[] { "_startLocalizated", "_achivmentsLocalizated", "_normalLocalizated", "_hardLocalizatedLocked", "_hardLocalizatedUnlocked", "_insaneLocalizatedLocked", "_insaneLocalizatedUnlocked" })
            Set(Menu, s, LocalizedSprite(s));
        // Fully opaque red.
        Set(Menu, "_selectedComplexityColor", new Color(1, 0, 0, 1));
        Set(Menu, "_ratePopup", RateUs);
        Set(Menu, "_adsPopup", BuyNoAds);
        Set(Menu, "_resumePopup", resume);
        Set(Menu, "_optionsUiController", Options);
        Set(Menu, "_shopMenuUiController", Shop);
        Set(Menu, "_progress", Progress);
        Set(Menu, "_quality", quality);
        // The disable-ads button gets the menu only now, because the menu is created after it.
        Set(DisableAds, "_menuUiController", Menu);

        // Story is built after Menu so it can point to it, and then Menu and Progress are given
        // Story in turn.
        Story = Add<StoryController>(canvas, "Story");
        Video = Story.gameObject.AddComponent<VideoPlayer>();
        // One clip per language, each with its own name, so a test can check which clip the player
        // was handed.
        VideoEn = new VideoClip { name = "story-en" };
        VideoRu = new VideoClip { name = "story-ru" };
        Set(Story, "_videoPlayer", Video);
        Set(Story, "_videoEn", VideoEn);
        Set(Story, "_videoRu", VideoRu);
        Set(Story, "_audioSoure", Story.gameObject.AddComponent<AudioSource>());
        Set(Story, "_mainMenuUIController", Menu);
        Set(Story, "_canvas", Child(Story.gameObject, "StoryCanvas", false));
        Set(Story, "_cancelBtn", Button(Story.gameObject, "Skip"));
        Set(Menu, "_storyController", Story);
        Set(Progress, "_storyController", Story);

        // Each localization component gets the Text or Image it updates on the same object.
        LocalizedText = Add<TextLocalizationUpdate>(canvas, "Title");
        LocalizedText.gameObject.AddComponent<Text>();
        Set(LocalizedText, "_text", Text("Chapters", "Главы"));
        LocalizedFont = Add<FontLocalizationUpdate>(canvas, "Label");
        LocalizedFont.gameObject.AddComponent<Text>();
        Set(LocalizedFont, "_fontEn", FontEn);
        Set(LocalizedFont, "_fontRu", FontRu);
        LocalizedImage = Add<ImageLocalizateUpdate>(canvas, "Logo", false);
        LocalizedImage.gameObject.AddComponent<Image>();
        Set(LocalizedImage, "_localizatedSprite", LocalizedSprite("logo"));

        canvas.SetActive(true);
    }

    /// <summary>
    /// Puts a StateButton on the given object with three child buttons, Active, Unactive and
    /// Loading. The caller's component then sits on the same object as these.
    /// </summary>
    private static StateButton State(GameObject go)
    {
        var state = go.AddComponent<StateButton>();
        Set(state, "_activeBtn", Button(go, "Active"));
        Set(state, "_unactiveBtn", Button(go, "Unactive"));
        Set(state, "_loadingBtn", Button(go, "Loading"));
        return state;
    }

    /// <summary>
    /// The object name comes from the enum member name. For example, ChapterNumber.Two gives
    /// "ChapterTwo", and the button keeps that chapter in _chapter.
    /// </summary>
    private static RestartChapterBtn Chapter(GameObject parent, ChapterNumber chapter)
    {
        var go = Child(parent, "Chapter" + chapter);
        var button = go.AddComponent<RestartChapterBtn>();
        Set(button, "_chapter", chapter);
        Set(button, "_btn", State(go));
        return button;
    }

    /// <summary>
    /// Named the same way as chapters. For example, GameQuality.Hard gives "QualityHard".
    /// </summary>
    private static QualityBtn Quality(GameObject parent, GameQuality quality)
    {
        var go = Child(parent, "Quality" + quality);
        var button = go.AddComponent<QualityBtn>();
        Set(button, "_quality", quality);
        Set(button, "_stateButton", State(go));
        return button;
    }

    /// <summary>
    /// Builds one shop item. Its Buy and Timer buttons each carry a child Text (Price, Time), and
    /// it also has Select, Used and an ad button.
    /// </summary>
    private static ShopItem Item(GameObject parent, ItemId id)
    {
        var go = Child(parent, id.ToString());
        var item = go.AddComponent<ShopItem>();
        Set(item, "_model", Child(go, "Model"));
        Set(item, "_modelImg", Child(go, "ModelImage"));
        var buy = Button(go, "Buy");
        Add<Text>(buy.gameObject, "Price");
        Set(item, "_buyBtn", buy);
        Set(item, "_selectBtn", Button(go, "Select"));
        Set(item, "_usedBtn", Button(go, "Used"));
        var timer = Button(go, "Timer");
        Add<Text>(timer.gameObject, "Time");
        Set(item, "_timerBtn", timer);
        // Set's result is used as the value here, so the new ItemInfo gets its _id before it is
        // assigned to _info.
        Set(item, "_info", Set(new ItemInfo(), "_id", id));
        var ad = Button(go, "WatchAd").gameObject.AddComponent<AdUnLocker>();
        Set(ad, "_inLoadingState", Add<Image>(ad.gameObject, "InLoading").gameObject);
        Set(ad, "_loadedState", Add<Image>(ad.gameObject, "Loaded").gameObject);
        // The ad unlocker has a limit of 3. Its OnAllAdWhatched event is wired to the item's
        // OnPurchased.
        Set(ad, "_limit", 3);
        ad.OnAllAdWhatched.AddListener(item.OnPurchased);
        Set(item, "_ad", ad);
        return item;
    }
}

/// <summary>
/// The Achievements scene: the achievements under their container and the list panel with its row prefab.
/// </summary>
internal static class AchievementsScene
{
    /// <summary>The list panel of the scene loaded last.</summary>
    public static AchievementUI UI;

    /// <summary>
    /// Adds one Achievement per AchievementID except Default. Each gets an Android id of "android_"
    /// plus the enum name, the enum name as its text in both languages, and its completion value
    /// from Progress. For example, MeatStew completes at 50 and any unlisted id at 1.
    /// </summary>
    public static void Fill()
    {
        var root = Root("Achievements");
        var container = Add<AchievementsMonoBehaviourContainer>(root, "Container");
        foreach (AchievementID id in System.Enum.GetValues(typeof(AchievementID)))
        {
            if (id == AchievementID.Default) continue;
            var achievement = Add<Achievement>(container.gameObject, id.ToString());
            Set(achievement, "_id", id);
            Set(achievement, "_idAndroid", "android_" + id);
            Set(achievement, "_name", Text(id.ToString(), id.ToString()));
            Set(achievement, "_completeProgress", Progress(id));
        }

        // The row prefab sits under a Prefabs object built with false, like the hidden popups, and
        // its row component gets icon, progress slider, description and name.
        var prefab = Child(Child(root, "Prefabs", false), "ItemPrefab");
        var row = prefab.AddComponent<AchievemenItem>();
        Set(row, "_icon", Add<Image>(prefab, "Icon"));
        Set(row, "_progrees", Add<Slider>(prefab, "Progress"));
        Set(row, "_description", Add<Text>(prefab, "Description"));
        Set(row, "_name", Add<Text>(prefab, "Name"));

        // UI is overwritten on each Fill, so after a reload it points to the newest scene's panel.
        var ui = UI = Add<AchievementUI>(root, "AchievementUI");
        Set(ui, "_achievementsItemPrefab", prefab);
        Set(ui, "_content", Child(ui.gameObject, "Content").transform);
        Set(ui, "_hideBtn", Button(ui.gameObject, "Hide"));
        root.SetActive(true);
    }

    /// <summary>The progress an achievement completes at, from the comments of the code that counts it.</summary>
    private static double Progress(AchievementID id) => id switch
    {
        AchievementID.InvisibleMan => 3,
        AchievementID.MeatStew => 50,
        AchievementID.Pinkerton => 7,
        AchievementID.Collector => 10,
        AchievementID.Survivalism => 60,
        _ => 1,
    };
}

/// <summary>
/// The options panel of the menu and of the game level; its controls hold the settings' default values.
/// </summary>
internal static class OptionsPanel
{
    /// <summary>
    /// Builds the options controller under the parent and returns it. Its buttons and images are
    /// named after their fields, and three toggles and three sliders hold the defaults: brightness
    /// from 0.5 to 2.5 at 1.5, sensitivity from 0 to 1 at 0.5, and language from 0 to 1 at 0.
    /// </summary>
    public static OptionsUIController Fill(GameObject parent)
    {
        var options = Add<OptionsUIController>(parent, "Options");
        Set(options, "_screen", Child(options.gameObject, "Screen"));
        foreach (var b in new[] { "_backBtn", "_backBtnFull", "_mainMenuBtn" }) Set(options, b, Button(options.gameObject, b));
        foreach (var i in new[] { "_optionsImage", "_mainMenuImage", "_vibrateImage", "_musicImage", "_effectsImage", "_brightnnesImage", "_sensitivityImage", "_languageImage" })
            Set(options, i, Add<Image>(options.gameObject, i));
        foreach (var t in new[] { "_vibrateEnable", "_musicVolume", "_effectsVolume" }) Set(options, t, Add<Toggle>(options.gameObject, t));
        Set(options, "_brightnnesVolume", Slider(options.gameObject, "Brightness", 0.5f, 2.5f, 1.5f));
        Set(options, "_sensitivityVolume", Slider(options.gameObject, "Sensitivity", 0, 1, 0.5f));
        Set(options, "_languageVolume", Slider(options.gameObject, "Language", 0, 1, 0));
        return options;
    }

    /// <summary>
    /// The value is set after both limits, so it is clamped to the final range. Brightness 1.5 set
    /// against the default top of 1 would become 1.
    /// </summary>
    public static Slider Slider(GameObject parent, string name, float min, float max, float value)
    {
        var slider = Add<Slider>(parent, name);
        slider.maxValue = max;
        slider.minValue = min;
        slider.value = value;
        return slider;
    }
}

/// <summary>
/// The tuning panel SettingsTest with its sliders and their value texts.
/// </summary>
internal static class SettingsPanel
{
    /// <summary>
    /// Unlike the other builders, it assigns the public fields directly. Each of the twelve named
    /// sliders runs from 0 to 200, starts at 0, and has a Text named after it with "Value" added,
    /// filling the field of the same name.
    /// </summary>
    public static SettingsTest Fill(GameObject parent)
    {
        var settings = Add<SettingsTest>(parent, "Settings");
        settings.shownButton = Button(settings.gameObject, "Show");
        settings.hideButton = Button(settings.gameObject, "Hide");
        settings.grannyOffOn = Add<Toggle>(settings.gameObject, "Granny");
        settings.enableAds = Add<Toggle>(settings.gameObject, "Ads");
        settings.enableSoundEnemy = Add<Toggle>(settings.gameObject, "EnemySound");
        // The options child is built with false, as the hidden panels are.
        settings.options = Child(settings.gameObject, "Options", false);
        foreach (var name in new[] { "PlayerSpeed", "PlayerInteraction", "LookAroundTime", "PatrollingSpeed", "SpeedToLastPosition", "MoveToPlayerSpeed", "DetectAngle", "DeadDistance", "DistanceDetectWhenPlayerBack", "DistanceDetect", "DistanceDetectNoize", "DetectDelay" })
        {
            Set(settings, name, OptionsPanel.Slider(settings.gameObject, name, 0, 200, 0));
            Set(settings, name + "Value", Add<Text>(settings.gameObject, name + "Value"));
        }
        return settings;
    }
}
