using System.Collections.Generic;
using System.Linq;
using Achievements;
using CnControls;
using QuestSystems;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Build;

/// <summary>
/// The GameLevel scene as it would hold its objects: the player with its camera, the enemy with its patrol
/// points, the UI panels, the game systems and the five chapters with their items, doors, locks and triggers.
/// Interactable things stand at the camera's height in a row ahead of the player, each on its own spot.
/// </summary>
internal sealed class Level
{
    public const int PlayerLayer = 8, InteractableLayer = 9, EnemyLayer = 10, IgnoreRaycast = 2;

    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    public bool WithSettings;
    public PlayerController Player;
    public Camera Camera;
    public EnemyController Enemy;
    public UIController UI;
    public GameScreenUIController Screen;
    public InventoryUIController Inventory;
    public ItemDescriptionUIController Description;
    public TaskUIController Tasks;
    public NoteUIController Note;
    public BookReadUIController Book;
    public GameOverScreenUIController GameOver;
    public WinScreenUIController Win;
    public OptionsUIController Options;
    public ExitPopup ExitPopup;
    public TutorialController Tutorial;
    public SimpleJoystick Joystick;
    public Touchpad Touchpad;
    public QuestSystem Quests;
    public GameActions Actions;
    public SettingsTest Settings;
    public SkinController Skins;
    public NumbericCodeGenerator Code;
    public CodeLock CodeLock;
    public ChapterOne One;
    public ChapterTwo Two;
    public ChapterThree Three;
    public ChapterFourth Four;
    public ChapterFive Five;
    public Transform EnemyPoints;

    private GameObject _root;
    private GameObject _prefabs;
    private GameObject _systems;
    private float _spot;

    public GameObject this[string name] => Objects[name];

    public void Fill()
    {
        _root = Root("GameLevel");
        _prefabs = Child(_root, "Prefabs", false);
        _systems = Child(_root, "Systems");
        Quests = _systems.AddComponent<QuestSystem>();
        BuildPlayer();
        BuildUI();
        BuildEnemy();
        BuildSystems();
        BuildChapters();
        BuildExtras();
        BuildScares();
        _root.SetActive(true);
    }

    #region Things

    private Vector3 NextSpot() => new Vector3(_spot += 4, 1.6f, 10);

    private GameObject Thing(string name, Vector3 size)
    {
        var go = Child(_root, name);
        go.transform.position = NextSpot();
        go.layer = InteractableLayer;
        go.AddComponent<BoxCollider>().size = size;
        Objects[name] = go;
        return go;
    }

    private static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    internal static AudioVoices Voices(string name) =>
        Set(Set(new AudioVoices(), "_voicesEn", new List<AudioClip> { Clip(name + "-en") }), "_voicesRu", new List<AudioClip> { Clip(name + "-ru") });

    private PickUpComponent Pick(string name)
    {
        var go = Thing(name, Vector3.one * 0.6f);
        go.AddComponent<AudioSource>();
        var pick = go.AddComponent<PickUpComponent>();
        var item = Get<Item>(pick, "_item");
        Set(item, "_descriptionEn", name);
        Set(item, "_descriptionRu", name);
        Set(item, "_icon", Sprite(name));
        return pick;
    }

    private InvolveDoor Door(string name, bool withLock = true)
    {
        var go = Thing(name, new Vector3(1.2f, 3, 0.2f));
        var door = go.AddComponent<InvolveDoor>();
        go.GetComponent<Animation>().clip = new AnimationClip { name = name + "Open" };
        if (withLock)
        {
            var lockObject = Child(go, name + "Lock");
            lockObject.AddComponent<Animator>();
            Set(door, "_lock", lockObject.AddComponent<InvolveLock>());
        }
        Set(door, "_lockSpawnPoint", Child(go, name + "LockPoint").transform);
        return door;
    }

    private T Involver<T>(string name) where T : InvolveComponent
    {
        var go = Thing(name, Vector3.one * 0.6f);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        return go.AddComponent<T>();
    }

    private InvolveLock Lock(string name, PickUpComponent required)
    {
        var go = Thing(name, Vector3.one * 0.6f);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.SetActive(false);
        var lockComponent = go.AddComponent<InvolveLock>();
        Set(lockComponent, "requiredItem", required);
        go.SetActive(true);
        return lockComponent;
    }

    private HideComponent HidingPlace(string name, HidenObjectName kind, Vector3 size)
    {
        var go = Thing(name, size);
        go.AddComponent<Animator>();
        var hide = go.AddComponent<HideComponent>();
        Set(hide, "_hideInPoint", Child(go, "HideIn").transform);
        Set(hide, "_HideOutPoint", Child(go, "HideOut").transform);
        hide.HideOutPoint.localPosition = new Vector3(0, -0.6f, -1.5f);
        Set(hide, "_hidenName", kind);
        return hide;
    }

    private EventTrigger Trigger(string name, TrackName track)
    {
        var trigger = TriggerObject<EventTrigger>(name);
        Set(trigger, "_trackName", track);
        return trigger;
    }

    private Transform Points(string name, params Vector3[] points)
    {
        var parent = Child(_root, name).transform;
        for (int i = 0; i < points.Length; i++) Child(parent.gameObject, name + i).transform.position = points[i];
        return parent;
    }

    private static PickUp Part(PickUpComponent pick) => new PickUp { SceneObject = pick.gameObject };

    private static DoorKey Part(InvolveDoor door, PickUpComponent key) => new DoorKey { SceneInvolve = door, KeyGameObject = key.gameObject };

    private static Involve Part(InvolveComponent involve, PickUpComponent required) => new Involve { SceneInvolve = involve, RequiredGameObject = required.gameObject };

    private static EventTriggerPart Part(EventTrigger trigger) => new EventTriggerPart { Trigger = trigger };

    #endregion

    private void BuildPlayer()
    {
        var go = Child(_root, "Player");
        go.tag = "Player";
        go.layer = PlayerLayer;
        go.transform.position = new Vector3(0, 1, 40);
        Player = go.AddComponent<PlayerController>();
        var character = go.GetComponent<CharacterController>();
        character.radius = 0.3f;
        character.height = 1.8f;
        go.AddComponent<PlayerAudioController>();
        go.AddComponent<PlayerFear>();
        go.AddComponent<Animator>();
        go.AddComponent<PlayerAnimationEvent>();

        var cameraObject = Child(go, "Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.localPosition = new Vector3(0, 0.6f, 0);
        Camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        cameraObject.AddComponent<NoiseAndGrain>();
        cameraObject.AddComponent<VignetteAndChromaticAberration>();
        cameraObject.AddComponent<ScreenOverlay>();

        var animations = go.GetComponent<PlayerAnimations>();
        Set(animations, "_lamp", Child(cameraObject, "Lamp"));
        Set(animations, "_leftHand", Add<Animator>(cameraObject, "LeftHand"));
        Set(animations, "_rightHand", Add<Animator>(cameraObject, "RightHand"));
        Set(animations, "_cameraAnimator", cameraObject.GetComponent<Animator>());
        Set(go.GetComponent<PlayerRotate>(), "_camera", cameraObject.transform);
        Set(go.GetComponent<PlayerInteraction>(), "_layerMask", (LayerMask)(1 << InteractableLayer));

        var audio = go.GetComponent<PlayerAudioController>();
        audio._audioSource2 = go.AddComponent<AudioSource>();
        audio._audioSourceMusic = go.AddComponent<AudioSource>();
        audio._audioSource3 = go.AddComponent<AudioSource>();
        audio._nearEnemySound = Clip("nearEnemySound");
        audio._nearEnemyMusic = Clip("nearEnemyMusic");
        audio._gameDefauldMusic = Clip("gameMusic");
        audio._breathSound = Clip("breath");
        audio._heartSound = Clip("heart");
        Set(audio, "_pickUpVoices", Voices("pickUp"));
        Set(audio, "_lockedVoices", Voices("locked"));
        Set(audio, "_stuckVoices", Voices("stuck"));
        Objects["Player"] = go;
    }

    private void BuildUI()
    {
        var canvas = Child(_root, "Canvas");
        canvas.AddComponent<Canvas>();

        UI = Add<UIController>(canvas, "UIController");

        Note = Add<NoteUIController>(canvas, "Note");
        Set(Note, "text", Add<TextMeshProUGUI>(Note.gameObject, "Text"));
        Set(Note, "exitButton", Button(Note.gameObject, "Exit"));
        Set(Note, "screen", Child(Note.gameObject, "Screen", false));

        Tasks = Add<TaskUIController>(canvas, "Tasks");
        Set(Tasks, "_screen", Child(Tasks.gameObject, "Screen"));
        Set(Tasks, "_loading", Child(Tasks.gameObject, "Loading"));
        Set(Tasks, "_taskManager", Child(Tasks.gameObject, "TaskManager"));
        Set(Tasks, "_questTextParent", Child(Tasks.gameObject, "Lines").transform);
        Set(Tasks, "_questTextPrefab", Add<Text>(_prefabs, "TaskLine").gameObject);
        Set(Tasks, "_notification", Child(Tasks.gameObject, "Notification"));
        Set(Tasks, "_backButton", Button(Tasks.gameObject, "Back"));
        Set(Tasks, "_secondSightButton", Button(Tasks.gameObject, "SecondSight"));
        Set(Tasks, "_secondSightLocalizated", LocalizedSprite("secondSight"));
        Set(Tasks, "_secondSightLocalizatedDeactivated", LocalizedSprite("secondSightOff"));
        Set(Tasks, "_help", Add<AdsHelp>(Tasks.gameObject, "Help", false));

        Description = Add<ItemDescriptionUIController>(canvas, "ItemDescription", false);
        Set(Description, "_gameObjectPlace", Child(Description.gameObject, "Place").transform);
        Set(Description, "_descriptionTxt", Add<Text>(Description.gameObject, "Text"));
        Set(Description, "_cancelBtn", Button(Description.gameObject, "Cancel"));

        Inventory = Add<InventoryUIController>(canvas, "Inventory");
        var slot = Button(_prefabs, "Slot");
        slot.gameObject.AddComponent<InventoryItem>();
        Set(Inventory, "_inventoryItemPrefabs", new[] { slot.gameObject });
        Set(Inventory, "_inventoryItemsParent", Child(Inventory.gameObject, "Slots").transform);
        Set(Inventory, "_itemDescriptionUIController", Description);
        Set(Inventory, "_screen", Child(Inventory.gameObject, "Screen"));

        Screen = Add<GameScreenUIController>(canvas, "GameScreen");
        foreach (var b in new[] { "_interactButton", "_lampButton", "_optionsButton", "_openTaskMangerButton" }) Set(Screen, b, Button(Screen.gameObject, b));
        Set(Screen, "_noizeIndicator", Add<Animator>(Screen.gameObject, "NoizeIndicator"));
        var necessary = Add<SpriteAnimationController>(Screen.gameObject, "Necessary");
        necessary.gameObject.AddComponent<Image>();
        Set(Screen, "_necessary", necessary);
        Joystick = Add<SimpleJoystick>(Screen.gameObject, "MoveControl");
        Set(Screen, "_moveControle", Joystick.gameObject);
        var rotate = Add<Image>(Screen.gameObject, "RotateControl");
        Touchpad = rotate.gameObject.AddComponent<Touchpad>();
        Set(Screen, "_rotateControle", rotate);
        Set(Screen, "_saveIndecator", Add<Text>(Screen.gameObject, "SaveIndicator"));
        Set(Screen, "_helpPopup", Child(Screen.gameObject, "HelpPopup", false));
        Set(Screen, "_popupText", Add<Text>(Screen.gameObject, "PopupText"));
        foreach (var s in new[] { "_lampEnableImg", "_lampDisableImg", "_pickUpBtnImg", "_actionBtnImg", "_hideBtnImg", "_unHideBtnImg" }) Set(Screen, s, Sprite(s));
        var message = Add<Text>(Screen.gameObject, "Message");
        message.gameObject.AddComponent<FadeImage>();
        Set(Screen, "_massageText", message);
        Set(Screen, "_screen", Child(Screen.gameObject, "Screen"));

        GameOver = Add<GameOverScreenUIController>(canvas, "GameOver");
        Set(GameOver, "_restartGameButton", Button(GameOver.gameObject, "RestartGame"));
        Set(GameOver, "_restartChapterButtonStump", Button(GameOver.gameObject, "RestartChapterStump"));
        var chapterImage = Add<Image>(GameOver.gameObject, "RestartChapter");
        chapterImage.gameObject.AddComponent<Animator>();
        Child(chapterImage.gameObject, "Glow");
        Set(GameOver, "_restartChapterButton", chapterImage);
        Set(GameOver, "_screen", Child(GameOver.gameObject, "Screen"));
        Set(GameOver, "_loadingGo", Child(GameOver.gameObject, "Loading"));
        Set(GameOver, "_dieImg", Add<Image>(GameOver.gameObject, "Die"));
        var blood = Add<SpriteAnimationController>(GameOver.gameObject, "Blood");
        blood.gameObject.AddComponent<Image>();
        Set(GameOver, "_bloodAnim", blood);

        Win = Add<WinScreenUIController>(canvas, "Win");
        foreach (var b in new[] { "_restartNormalButton", "_restartHardButton", "_restartInsaneButton" })
        {
            var button = Button(Win.gameObject, b);
            Child(button.gameObject, "Current");
            Set(Win, b, button);
        }
        Set(Win, "_restartInsaneLocked", LocalizedSprite("insaneLocked"));
        Set(Win, "_winImg", Add<Image>(Win.gameObject, "WinImage"));
        Set(Win, "_screen", Child(Win.gameObject, "Screen"));

        var effects = Add<EffectUIController>(canvas, "Effects");
        Set(effects, "_eyeAnimator", Add<Animator>(effects.gameObject, "Eyes"));
        Set(effects, "_noiseAndGrain", Camera.GetComponent<NoiseAndGrain>());
        Set(effects, "_vignette", Camera.GetComponent<VignetteAndChromaticAberration>());
        Set(effects, "_screen", Child(effects.gameObject, "Screen"));

        Book = Add<BookReadUIController>(canvas, "Book");
        Set(Book, "_screen", Child(Book.gameObject, "Screen"));
        Set(Book, "_leftPage", Add<Text>(Book.gameObject, "Left"));
        Set(Book, "_rightPage", Add<Text>(Book.gameObject, "Right"));
        Set(Book, "_backBtn1", Button(Book.gameObject, "Back1"));
        Set(Book, "_backBtn2", Button(Book.gameObject, "Back2"));
        Set(Book, "_picture", Add<Image>(Book.gameObject, "Picture"));

        Options = OptionsPanel.Fill(canvas);

        ExitPopup = Add<ExitPopup>(canvas, "ExitPopup", false);
        Set(ExitPopup, "_yesBtn", Button(ExitPopup.gameObject, "Yes"));
        Set(ExitPopup, "_noBtn", Button(ExitPopup.gameObject, "No"));

        Tutorial = Add<TutorialController>(canvas, "Tutorial");
        Set(Tutorial, "_playerController", Player);
        Set(Tutorial, "_playerInteraction", Player.GetComponent<PlayerInteraction>());
        Set(Tutorial, "_inventoryUiController", Inventory);
        Set(Tutorial, "_table", Child(_root, "Table").transform);
        foreach (var h in new[] { "_helpJoystik", "_helpRotate", "_helpNoize", "_helpTask", "_helpInteract", "_helpPickUp", "_helpHide", "_helpItem", "_helpOnHide" })
            Set(Tutorial, h, Child(Tutorial.gameObject, h, false));
        Set(Tutorial, "_taskBtn", Get<Button>(Screen, "_openTaskMangerButton"));
        Set(Tutorial, "_moveBtn", Joystick);
        Set(Tutorial, "_rotateBtn", Touchpad);

        Set(UI, "_noteUIController", Note);
        Set(UI, "_taskUIController", Tasks);
        Set(UI, "_inventoryUIController", Inventory);
        Set(UI, "_gameScreenUIController", Screen);
        Set(UI, "_gameOverScreenUIController", GameOver);
        Set(UI, "_winScreenUIController", Win);
        Set(UI, "_effectUIController", effects);
        Set(UI, "_bookReadUIController", Book);
        Set(UI, "_optionsUIController", Options);
        Set(UI, "_tutorialController", Tutorial);
        Set(UI, "_exitPopup", ExitPopup);

        var pointers = Add<PointersController>(canvas, "Pointers");
        Set(pointers, "_camera", Camera);
        Set(pointers, "_canvas", canvas.GetComponent<Canvas>());
        Set(pointers, "_pointerPrefab", Add<Image>(_prefabs, "Pointer").gameObject);
    }

    private void BuildEnemy()
    {
        var go = Child(_root, "Enemy");
        go.tag = "Enemy";
        go.layer = EnemyLayer;
        EnemyPoints = Points("EnemyPoints", new Vector3(0, 1, -100), new Vector3(20, 1, -100), new Vector3(20, 1, -120));
        go.transform.position = EnemyPoints.GetChild(0).position;
        go.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
        go.SetActive(false);
        Enemy = go.AddComponent<EnemyController>();
        go.AddComponent<Animator>();
        go.AddComponent<EnemyAnimations>();
        go.AddComponent<EnemyAnimationEvent>();
        Set(Enemy, "_player", Player);
        Set(Enemy, "_wayPoints", Enumerable.Range(0, 3).Select(i => EnemyPoints.GetChild(i)).ToList());
        Set(Enemy, "_raycastMask", (LayerMask)(1 | 1 << PlayerLayer | 1 << InteractableLayer));
        var audio = go.GetComponent<EnemyAudioController>();
        Set(audio, "_audioSource", go.GetComponent<AudioSource>());
        Set(audio, "_footStepsSource", go.AddComponent<AudioSource>());
        Set(audio, "_footSteps", Enumerable.Range(0, 4).Select(i => Clip("step" + i)).ToList());
        Set(audio, "_hitSound", new List<AudioClip> { Clip("hit") });
        Set(audio, "_getOutClips", new[] { Clip("getOut") });
        foreach (var v in new[] { "_intoTrapVoice", "_patrollingVoices", "_detectPlayerVoices", "_attackPlayerVoices", "_lostPlayerVoices" }) Set(audio, v, Voices(v));
        go.SetActive(true);
        Objects["Enemy"] = go;

        var fearZone = Child(_root, "DarkZone");
        fearZone.transform.position = new Vector3(-30, 1, 10);
        fearZone.layer = IgnoreRaycast;
        var box = fearZone.AddComponent<BoxCollider>();
        box.size = new Vector3(4, 3, 4);
        box.isTrigger = true;
        fearZone.AddComponent<AudioSource>();
        Set(fearZone.AddComponent<FearZone>(), "_playerVoices", Voices("fear"));
        Set(fearZone.AddComponent<DemonController>(), "_demonPrefab", Child(_prefabs, "Demon"));
        Objects["DarkZone"] = fearZone;
    }

    private void BuildSystems()
    {
        var systems = _systems;
        Actions = Child(systems, "GameActions").AddComponent<GameActions>();
        foreach (var p in new[] { "_enemyEndCrossPoint", "_enemyStartCrossPoint", "_enemyStartCrossPointOnSecondUnsleep", "_enemyEndPoint", "_playerMainHolePoint" })
        {
            var point = Child(systems, p).transform;
            point.position = p == "_playerMainHolePoint" ? new Vector3(0, 1, 40) : new Vector3(0, 1, -90);
            Set(Actions, p, point);
        }
        systems.AddComponent<SecondSight>();
        systems.AddComponent<SaveGameProgress>();
        Skins = Add<SkinController>(systems, "Skins");
        Set(Skins, "_skins", new[] { ItemId.SkinOne, ItemId.SkinTwo }.Select(id =>
        {
            var skin = Add<SkinObject>(_prefabs, id.ToString());
            Set(skin, "_itemId", id);
            return skin;
        }).ToArray());
        if (WithSettings) Settings = SettingsPanel.Fill(systems);
    }

    private List<LocalizatedText> TaskTexts(string id) =>
        Enumerable.Range(0, 12).Select(i => Text(id + " task " + i, id + " задача " + i)).ToList();

    private T Chapter<T>(string id) where T : Quest
    {
        var quest = Add<T>(_root, id);
        Set(quest, "_id", id);
        Set(quest, "_questName", Text(id, id));
        Set(quest, "_enemyDefauldPointParent", EnemyPoints);
        Set(quest, "_taskTexts", TaskTexts(id));
        return quest;
    }

    private MainDoor MainDoorPart(InvolveMainDoor mainDoor, InvolveLock lockPrefab, string key) =>
        new MainDoor { PickUp = Part(Pick(key)), InvolveLock = lockPrefab, _mainDoor = mainDoor };

    private void BuildChapters()
    {
        var mainDoorObject = Thing("MainDoor", new Vector3(2, 2.5f, 0.3f));
        mainDoorObject.AddComponent<Animation>().clip = new AnimationClip { name = "MainDoorOpen" };
        var innerDoor = Child(mainDoorObject, "Door");
        innerDoor.AddComponent<InvolveDoor>();
        innerDoor.GetComponent<Animation>().clip = new AnimationClip { name = "MainDoorSwing" };
        var mainDoor = mainDoorObject.AddComponent<InvolveMainDoor>();
        Set(mainDoor, "_lockPoints", Enumerable.Range(0, 4).Select(i => Child(mainDoorObject, "LockPoint" + i).transform).ToList());
        var lockPrefab = Child(_prefabs, "MainDoorLock");
        lockPrefab.AddComponent<Animator>();
        var mainDoorLock = lockPrefab.AddComponent<InvolveLock>();

        BuildChapterOne(mainDoor, mainDoorLock);
        BuildChapterTwo(mainDoor, mainDoorLock);
        BuildChapterThree();
        BuildChapterFour(mainDoor, mainDoorLock);
        BuildChapterFive(mainDoor, mainDoorLock);

        Set(Quests, "_playerController", Player);
        Set(Quests, "_quests", new Quest[] { One, Two, Three, Four, Five });
        Set(Quests, "_doneChapter", Clip("chapterDone"));
        Set(Quests, "_questTargetText", Text("Find a way out", "Найди выход"));
    }

    /// <summary>Things of the level that no chapter drives: a book, an inscription and a stump.</summary>
    private void BuildExtras()
    {
        var book = Involver<InvolveBook>("Book");
        var content = Get<global::Book>(book, "_book");
        Set(content, "_leftPageEn", "Left page");
        Set(content, "_rightPageEn", "Right page");
        Set(content, "_leftPageRu", "Левая страница");
        Set(content, "_rightPageRu", "Правая страница");
        Set(book, "_involveCallbackDelay", 0.5f);
        Set(book, "_id", "Book-1");
        var inscription = Add<Inscription>(_root, "Inscription");
        inscription.gameObject.AddComponent<SpriteRenderer>();
        Set(inscription, "_localizatedSprite", LocalizedSprite("inscription"));
        Objects["Inscription"] = inscription.gameObject;
        Involver<InvolveStump>("Stump");
        HidingPlace("Shelf", HidenObjectName.Shelf, new Vector3(1, 2, 1));
        var wall = Child(_root, "Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(6, 4, 0.5f);
        wall.transform.position = new Vector3(0, 1, -50);
        Objects["Wall"] = wall;
    }

    private T TriggerObject<T>(string name) where T : Component
    {
        var go = Child(_root, name);
        go.transform.position = NextSpot();
        go.layer = IgnoreRaycast;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 3, 2);
        box.isTrigger = true;
        go.AddComponent<AudioSource>();
        Objects[name] = go;
        return go.AddComponent<T>();
    }

    private static Renderer Painted(GameObject go)
    {
        var renderer = go.AddComponent<Renderer>();
        renderer.sharedMaterial = new Material { name = go.name };
        return renderer;
    }

    /// <summary>The scare scenes the player walks into, and the small moving things of the level.</summary>
    private void BuildScares()
    {
        var scene = Child(_root, "GhostScene");
        scene.AddComponent<AudioSource>();
        var ghostScene = scene.AddComponent<GhostSceneController>();
        Set(ghostScene, "_audioClips", new[] { Clip("ghostScream") });
        var ghostObject = Child(scene, "Ghost");
        ghostObject.AddComponent<Animator>();
        Painted(ghostObject);
        Set(ghostObject.AddComponent<ShaderAlphaFadeing>(), "propertyName", "_Color");
        var ghost = ghostObject.AddComponent<Ghost>();
        Set(ghost, "_animationStateName", "Fly");
        Set(ghost, "_motionDelayTime", 0.2f);
        Objects["Ghost"] = ghostObject;
        Objects["GhostScene"] = scene;

        Set(TriggerObject<ActivationGhostTrigger>("GhostTrigger"), "_ghostSceneController", ghostScene);
        var scare = TriggerObject<TriggerHide>("ScareTrigger");
        Set(scare, "_audioClip", Clip("doorSlam"));
        Set(scare, "_door", Door("ScareDoor", false));
        Set(scare, "_ghostScene", ghostScene);
        Set(scare, "_target", Objects["ScareDoor"]);
        var lightOff = TriggerObject<LightOffDorClose>("LightOffTrigger");
        Set(lightOff, "_audioClip", Clip("click"));
        Set(lightOff, "_light", Add<Image>(_root, "Flash", false));
        Set(lightOff, "_door", Door("LightOffDoor", false));
        var opener = TriggerObject<TriggerOpenDoor>("OpenDoorTrigger");
        Set(opener, "_involveComponent", Door("TriggeredDoor", false));
        TriggerObject<MusicTrigger>("MusicTrigger")._music = Clip("cellarMusic");
        Set(TriggerObject<AudioTrigger>("AudioTrigger"), "_audioClip", Clip("creak"));

        var roach = Add<Tarakan>(_root, "Tarakan");
        roach.gameObject.AddComponent<AudioSource>();
        Set(roach, "_movement", Add<Animator>(roach.gameObject, "Movement"));
        Set(roach, "_tarakan", roach.gameObject.AddComponent<Animator>());
        Set(roach, "_smashs", new[] { Clip("smash") });
        Objects["Tarakan"] = roach.gameObject;
        var rotator = Add<ObjectRotator>(_root, "Fan");
        Set(rotator, "_randomizeStartRotation", false);
        Set(rotator, "_rotationSpeed", 9f);
        Set(rotator, "_y", true);
        Objects["Fan"] = rotator.gameObject;
        Objects["Fly"] = Add<Random2DMovement>(_root, "Fly").gameObject;
        var glow = Child(_root, "Glow");
        Painted(glow);
        glow.AddComponent<ShaderAnimationAlpha>();
        Objects["Glow"] = glow;
        var pulse = Child(_root, "Pulse");
        Painted(pulse);
        Set(pulse.AddComponent<ShaderAnimationValue>(), "propertyName", "_Power");
        Set(pulse.GetComponent<ShaderAnimationValue>(), "floatValues", new[] { 0f, 1f });
        Objects["Pulse"] = pulse;
    }

    internal static SpriteAnimationController Necessary(GameObject parent, string name)
    {
        var necessary = Add<SpriteAnimationController>(parent, name);
        necessary.gameObject.AddComponent<Image>();
        necessary.Animations.Add(new SpriteAnimationController.SpriteAnimation { Frames = { Sprite(name) } });
        return necessary;
    }

    private void BuildChapterOne(InvolveMainDoor mainDoor, InvolveLock lockPrefab)
    {
        One = Chapter<ChapterOne>("ChapterOne");
        var officeKey = Pick("OfficeKey");
        var officeDoor = Door("OfficeDoor");
        Set(Tutorial, "_involveDoor", officeDoor);
        var bronzeKey = Pick("BronzeKey");
        var padlockDoor = Door("PadlockDoor");
        var bronzeSymbol = Pick("BronzeSymbol");
        var fullNote = Pick("FullNote");

        var generator = Child(_root, "CodeGenerator");
        Code = generator.AddComponent<NumbericCodeGenerator>();
        var codeDoor = Door("CodeDoor");
        CodeLock = Add<CodeLock>(_root, "CodeLock");
        Set(CodeLock, "_FullNote", Part(fullNote));
        Set(CodeLock, "uiController", Inventory);
        Set(CodeLock, "codeText", Add<TextMeshProUGUI>(CodeLock.gameObject, "CodeText"));
        CodeLock.OnSuccess.AddListener(codeDoor.OuterInvolve);
        var setuper = CodeLock.gameObject.AddComponent<CodeSetuper>();
        Set(setuper, "lockToSetTo", CodeLock);
        Set(setuper, "generator", Code);
        for (int digit = 0; digit < 10; digit++)
        {
            var key = Involver<InvolveCodeLockButton>("Key" + digit);
            Set(key, "buttonText", Text(digit.ToString(), digit.ToString()));
            key.OnClick.AddListener(CodeLock.OnButtonClick);
        }

        var hallNotes = new[] { Pick("HallNote1"), Pick("HallNote2") };
        var parts = new[] { Pick("PasswordPart1"), Pick("PasswordPart2") };
        for (int i = 0; i < parts.Length; i++)
        {
            Set(Get<Item>(parts[i], "_item"), "_descriptionEn", "Code part: {0}");
            var fetcher = parts[i].gameObject.AddComponent<PickupCodeFetcher>();
            Set(fetcher, "generator", Code);
            Set(fetcher, "startCharacter", i * 3);
            Set(fetcher, "length", 3);
        }
        var note = Involver<global::Note>("CodeNote");
        var noteFetcher = note.gameObject.AddComponent<NoteCodeFetcher>();
        Set(noteFetcher, "textToPasteTo", Text("The code is {0}", "Код {0}"));
        Set(noteFetcher, "generator", Code);
        Set(noteFetcher, "length", 6);
        Set(noteFetcher, "note", note);

        Set(One, "uiController", Inventory);
        Set(One, "_leaveOffice", Trigger("LeaveOffice", TrackName.Player));
        Set(One, "trigerOpenAndCloseDoor", Child(_root, "OpenAndCloseDoorTrigger"));
        var officePart = Part(officeDoor, officeKey);
        officePart.NecessarySprites = Necessary(_prefabs, "OfficeKeyNeeded");
        Set(One, "_officeDoor", officePart);
        Set(One, "_doorPadLockBronze", Part(padlockDoor, bronzeKey));
        Set(One, "bronzeSimbol", Part(bronzeSymbol));
        Set(One, "_keyBronze", Part(bronzeKey));
        Set(One, "_ToolBox", Part(Pick("ToolBox")));
        Set(One, "_FullNote", Part(fullNote));
        Set(One, "_removeMainDoorLock", MainDoorPart(mainDoor, lockPrefab, "MainKeyOne"));
        Set(One, "closeCorridorDoorLock", CodeLock);
        Set(One, "codeDoor", codeDoor);
        Set(One, "bronzeMainLock", Lock("BronzeMainLock", bronzeSymbol));
        Set(One, "passwordNoteParts", parts.Select(Part).ToList());
        Set(One, "pickUpPaswordNote", new List<PickUp> { Part(parts[1]) });
        Set(One, "pickupsInHoll", hallNotes.Select(Part).ToList());
        Set(One, "chapterSymbolFiller", Child(_root, "BronzeFiller", false));
    }

    private void BuildChapterTwo(InvolveMainDoor mainDoor, InvolveLock lockPrefab)
    {
        Two = Chapter<ChapterTwo>("ChapterTwo");
        var greenKey = Pick("GreenKey");
        var fullCode = Pick("FullCode");
        var codeDoor = Door("CodeDoorTwo");
        var symbol = Pick("SymbolTwo");
        var hide = HidingPlace("Bed", HidenObjectName.Bad, new Vector3(2, 1, 1));
        Set(Two, "_enemyPointsWhenGreenDoorUnLocked", EnemyPoints);
        Set(Two, "_enemyPointsWhenGoldKeyPickUp", EnemyPoints);
        Set(Two, "_enemyPointsWhenPlayerHide", EnemyPoints);
        Set(Two, "_jamDoor", Door("JamDoorTwo", false));
        Set(Two, "firestSceneDoor", new List<InvolveDoor> { Door("FirstSceneDoor", false) });
        Set(Two, "_keyMapGreenDoor", Part(Door("GreenDoor"), greenKey));
        Set(Two, "_keyMapGreenDoor2", Part(Door("FarCorridorDoor"), greenKey));
        Set(Two, "_keyCode1", Part(Pick("CodePiece1")));
        Set(Two, "_keyCode2", Part(Pick("CodePiece2")));
        Set(Two, "_fullKeyCodeDoor", Part(codeDoor, fullCode));
        Set(Two, "_doorWithCode", codeDoor);
        Set(Two, "_fullKeyCode", fullCode);
        Set(Two, "_removeMainDoorLock", MainDoorPart(mainDoor, lockPrefab, "GoldKey"));
        Set(Two, "chapterMainLock", Lock("SymbolLockTwo", symbol));
        Set(Two, "_hideZone", Trigger("HideZone", TrackName.Player));
        Set(Two, "_hideZoneBad", hide);
        Set(Two, "_jamSecondDoor", Door("JamSecondDoor", false));
        Set(Two, "_hideTutorialText", Text("Hide under the bed", "Спрячься под кровать"));
        Set(Two, "_monsterSearchText", Text("The butcher is searching", "Мясник ищет"));
        Set(Two, "initializeInEnemyTime", 5f);
        Set(Two, "chapterSymbolFiller", Child(_root, "SymbolTwoFiller", false));
    }

    private void BuildChapterThree()
    {
        Three = Chapter<ChapterThree>("ChapterThree");
        var crowbar = Pick("Crowbar");
        var blowtorchFull = Pick("BlowtorchFull");
        var handKey = Pick("HandKey");
        var symbol = Pick("SymbolThree");
        Set(Three, "_jamDoor", Door("JamDoorThree", false));
        Set(Three, "_cowbar", Part(crowbar));
        Set(Three, "_cowbarObstacle", Part(Involver<InvolveObstacle>("Boards"), crowbar));
        Set(Three, "mainLockPart", Lock("SymbolLockThree", symbol));
        Set(Three, "_blowtorch", Part(Pick("Blowtorch")));
        Set(Three, "_blowtorchFull", blowtorchFull);
        Set(Three, "_chapterSymbol", Part(symbol));
        Set(Three, "_canister", Part(Pick("Canister")));
        Set(Three, "_bigMetalLockDoor", Part(Door("BigMetalDoor"), blowtorchFull));
        Set(Three, "_keyMapGreenDoor", Part((InvolveDoor)Objects["FarCorridorDoor"].GetComponent<InvolveDoor>(), Objects["GreenKey"].GetComponent<PickUpComponent>()));
        Set(Three, "_handLockDoor", Part(Door("HandDoor"), handKey));
        Set(Three, "_enemyPointsHandTake", EnemyPoints);
        Set(Three, "chapterSymbolFiller", Child(_root, "SymbolThreeFiller", false));
    }

    private void BuildChapterFour(InvolveMainDoor mainDoor, InvolveLock lockPrefab)
    {
        Four = Chapter<ChapterFourth>("ChapterFourth");
        var crowbar = Objects["Crowbar"].GetComponent<PickUpComponent>();
        var bucket = Pick("Bucket");
        var nippers = Pick("Nippers");
        var acid = Involver<InvolveParticle>("Acid");
        Set(acid, "_particleSystem", Child(acid.gameObject, "Steam", false));
        var switchboard = Involver<InvolveTotem>("Switchboard");
        Set(switchboard, "_totem", Child(switchboard.gameObject, "Sparks"));
        Set(Four, "_basementTrigger", Part(Trigger("BasementTrigger", TrackName.Player)));
        Set(Four, "_basementFearZone", Objects["DarkZone"].GetComponent<FearZone>());
        Set(Four, "_lockedDoorTrigger", Part(Trigger("LockedDoorTrigger", TrackName.Player)));
        Set(Four, "_safeboxTrigger", Part(Trigger("SafeboxTrigger", TrackName.Player)));
        Set(Four, "_jamDoor", Door("JamDoorFour", false));
        Set(Four, "_lamp", Part(Pick("LampItem")));
        Set(Four, "_cowbarObstacle", Part(Involver<InvolveObstacle>("Rubble"), crowbar));
        Set(Four, "_sledgehammerDoor", Part(Door("SledgeDoor"), Pick("Sledgehammer")));
        Set(Four, "_bucket", Part(bucket));
        Set(Four, "_waterAcid", Part(acid, bucket));
        Set(Four, "_codeKey2Door", Part(Door("CodeDoorFour"), Pick("CodeKey2")));
        Set(Four, "_keySilverDoor", Part(Door("SilverDoor"), Pick("SilverKey")));
        Set(Four, "_electricSwitchboard", Part(switchboard, nippers));
        Set(Four, "_safeBox", Door("SafeBox", false));
        Set(Four, "_nippers", Part(nippers));
        Set(Four, "_cutWiresStump", Pick("CutWires"));
        Set(Four, "_doorLockWhenCutWires", Door("CutWiresDoor", false));
        Set(Four, "_doorInscription", Child(_root, "DoorInscription"));
        Set(Four, "_cowbar", crowbar);
        Set(Four, "_removeMainDoorLock", MainDoorPart(mainDoor, lockPrefab, "MainKeyFour"));
        Set(Four, "_silverSymbol", Part(Pick("SilverSymbol")));
        Set(Four, "chapterSymbolFiller", Child(_root, "SilverFiller", false));
    }

    private void BuildChapterFive(InvolveMainDoor mainDoor, InvolveLock lockPrefab)
    {
        Five = Chapter<ChapterFive>("ChapterFive");
        var extinguisher = Pick("Extinguisher");
        var statue = Pick("Statue");
        var hammer = Pick("Hammer");
        var golden = Pick("GoldenSymbol");
        var fire = Involver<InvolveParticle>("Fire");
        Set(fire, "_particleSystem", Child(fire.gameObject, "Smoke", false));
        var glass = Involver<InvolveGlassObstacle>("Glass");
        Set(glass, "_window", glass.gameObject.AddComponent<BreakableWindow>());
        var redDoor = Door("RedDoor");
        var trapEvent = Trigger("TrapEvent", TrackName.Enemy);
        trapEvent.transform.position = new Vector3(-20, 1, -100);
        var trapSpot = Child(_root, "EnemyTrapSpot").transform;
        trapSpot.position = trapEvent.transform.position;
        var kerosine = Necessary(_prefabs, "KerosineNeeded");
        Set(Five, "_enemyPointsWhenGelleryOpened", EnemyPoints);
        Set(Five, "_enemyPointsWhenGetTrap", EnemyPoints);
        Set(Five, "_jamDoor", Door("JamDoorFive", false));
        Set(Five, "_redKeyDoor", redDoor);
        Set(Five, "finalLock", Objects["FinalLock"] = Child(_root, "FinalLock"));
        Set(Five, "_silverMainLock", Lock("SilverMainLock", Objects["SilverSymbol"].GetComponent<PickUpComponent>()));
        Set(Five, "_goldMainLock", Lock("GoldMainLock", golden));
        Set(Five, "_fireExtinguisher", Part(extinguisher));
        Set(Five, "_fire", Part(fire, extinguisher));
        Set(Five, "_statue", Part(statue));
        var stand = Involver<InvolveTotem>("StatueStand");
        Set(stand, "_totem", Child(stand.gameObject, "PlacedStatue"));
        Set(Five, "_statueLock", Part(stand, statue));
        Set(Five, "_trap", Part(Pick("Trap")));
        Set(Five, "_hammer", Part(hammer));
        Set(Five, "_goldenSymbol", Part(golden));
        Set(Five, "_glassObstacle", Part(glass, hammer));
        Set(Five, "_keyCard3Door", Part(redDoor, Pick("KeyCard3")));
        Set(Five, "_windowFall", Involver<InvolveButton>("Window"));
        Set(Five, "_trapPoint", Involver<InvolveTrap>("TrapPoint"));
        Set(Five, "_enemyPointWhenTrapPlaced", trapSpot);
        Set(Five, "_removeMainDoorLock", MainDoorPart(mainDoor, lockPrefab, "MainKeyFive"));
        Set(Five, "_trapEvent", Part(trapEvent));
        Set(Five, "_kerosineNecessary", kerosine);
        Set(Five, "_bottleKerosene", Part(Pick("Kerosene")));
        Set(Five, "mainDoorAnimation", Objects["MainDoor"].GetComponent<Animation>());
    }
}
