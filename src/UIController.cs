/*
 * Gives the scene one object that other scripts call to drive every UI panel, and that turns panel
 * button events into calls on the player, quest, save and second sight systems. Awake registers
 * the instance and sets up analytics, and Start subscribes to panel and localization events and
 * then sets the time scale to zero. Most public methods forward a single call to one panel.
 * Restart, checkpoint resume and main menu flows report analytics and load scenes. A delayed help
 * hint runs on coroutines that cancel one another, and OnDestroy undoes the localization
 * subscription.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-level hub that routes HUD, task, inventory, note, book, option, effect, game-over and win
/// screen events to gameplay systems and back. It wakes before the other scripts, which reach Instance in
/// their Awake.
/// </summary>
[DefaultExecutionOrder(-1)]
public class UIController : SceneSingelton<UIController>
{
    /// <summary>
    /// Panel references are assigned in the inspector; Start subscribes to events on five of them,
    /// so those must be set before the scene starts.
    /// </summary>
    [SerializeField]
    private NoteUIController _noteUIController;

    [SerializeField]
    private TaskUIController _taskUIController;

    [SerializeField]
    private InventoryUIController _inventoryUIController;

    [SerializeField]
    private GameScreenUIController _gameScreenUIController;

    [SerializeField]
    private GameOverScreenUIController _gameOverScreenUIController;

    [SerializeField]
    private WinScreenUIController _winScreenUIController;

    [SerializeField]
    private EffectUIController _effectUIController;

    [SerializeField]
    private BookReadUIController _bookReadUIController;

    [SerializeField]
    private OptionsUIController _optionsUIController;

    /// <summary>
    /// Optional: OnCatSceneEnd checks it for null, so scenes without a tutorial can leave it empty.
    /// </summary>
    [SerializeField]
    private TutorialController _tutorialController;

    /// <summary>
    /// Confirmation popup that RestartGame shows once the "ChapterOne" key exists in PlayerPrefs.
    /// </summary>
    [SerializeField]
    private ExitPopup _exitPopup;

    /// <summary>
    /// Kept so MenuLoadingProcess_completed can unsubscribe from the same operation it was attached
    /// to.
    /// </summary>
    private AsyncOperation _sceneLoading;
    private AsyncOperation _sceneUnLoading;

    private void Awake()
    {
        // Runs first so that scripts reading Instance in their own Awake find it already set,
        // which is what the early execution order is for.
        InitSingelton();

        Analytics.AnalyticsSystem.Init(new Analytics.AppFlyerController());
    }

    public void Start()
    {
        // Matched by the unsubscribe in OnDestroy so the cross-scene Localization object does not
        // keep calling this destroyed controller.
        CrossSceneSingelton<Localization>.Instance.OnChangeLocalization += LocalizationUpdate;

        _gameScreenUIController.OnInteractButtonClick += Iteracttion;
        _gameScreenUIController.OnTaskMangeButtonClick += ShownTaskManager;
        _gameScreenUIController.OnLampButtonClick += SwitchLampState;
        _gameScreenUIController.OnOptionsButtonClick+= ShownOptions;

        _gameOverScreenUIController.OnRestartGameButtonClick += RestartGame;
        _gameOverScreenUIController.OnRestartChapterButtonClick += RestartWhitSaveGame;

        _taskUIController.OnSecondSightClick += UseSecondSight;

        _winScreenUIController.OnRestartButtonClick += RestartGame;

        _optionsUIController.OnBackButton += HideOptions;
        _optionsUIController.OnMainMenuButton += OpenMainMenu;

        _taskUIController.OnBackButtonClick += HideTaskManager;

        // Freezes scaled time when the scene starts, so the hint coroutines below wait in real
        // time to keep working while it is zero.
        Time.timeScale = 0;
    }

    private void Update()
    {
    }

    public void ShowNote(string text)
    {
        _noteUIController.Open(text);
    }
    /// <summary>
    /// Passes a language change on to the four panels whose text is refreshed here; the note, book
    /// and inventory panels are not called.
    /// </summary>
    public void LocalizationUpdate()
    {
        _taskUIController.LocalisationUpdate();
        _optionsUIController.LocalisationUpdate();
        _gameOverScreenUIController.LocalizationUpdate();
        _winScreenUIController.LocalizationUpdate();
    }

    public void ShownSaveIndecator(bool autoDeactivate = false, float time = 0)
    {
        _gameScreenUIController.ShowSaveIndecator(autoDeactivate, time);
    }

    public void HideSaveIndecator()
    {
        _gameScreenUIController.HideSaveIndecator();
    }


    public void UseSecondSight()
    {
        SceneSingelton<SecondSight>.Instance.Outline();
    }

    public void ActivateSecondSightLoading()
    {
        _taskUIController.EnableLoading();
    }

    public void DeactivateSecondSightLoading()
    {
        _taskUIController.DisableLoading();
    }

    public void ActivateSecondSightButton()
    {
        _taskUIController.ActivateSecondSightButton();
    }

    public void DeactivateSecondSightButton()
    {
        _taskUIController.DeactivateSecondSightButton();
    }

    /// <summary>
    /// The save-game option on the game over screen is its ad button, so this toggles that button.
    /// </summary>
    public void ActivateSaveGameButton()
    {
        _gameOverScreenUIController.ActivateAdButton();
    }

    public void DisableDeathPanel()
    {
        _gameOverScreenUIController.Hide();
    }

    public void DeactivateSaveGameButton()
    {
        _gameOverScreenUIController.DeactivateAdButton();
    }
    public void SwitchLampState()
    {
        SceneSingelton<PlayerController>.Instance.SwitchLampState();
    }

    public void ShownMassage(string text, float preDelay = 0)
    {
        _gameScreenUIController.ShownMassage(text, preDelay);
    }

    public void ShownBook(Book book, System.Action callback = null)
    {
        _bookReadUIController.Shown(book, callback);
    }

    public void HideBook()
    {
        _bookReadUIController.Hide();
    }

    public void ShownOptions()
    {
        _optionsUIController.Shown();
    }

    public void HideOptions()
    {
        _optionsUIController.Hide();
    }

    public void AddTaskText(LocalizatedText text)
    {
        _taskUIController.AddQuestText(text);
    }
    public void DeleteTaskText(LocalizatedText text)
    {
        _taskUIController.DeleteQuestText(text);
    }
    public void DeleteTaskTexts()
    {
        _taskUIController.DeleteTaskTexts();
    }
    public void ChangeLightButton(bool enable)
    {
        _gameScreenUIController.ChangeLightButton(enable);
    }

    public void AddInventoryItem(Item item)
    {
        _inventoryUIController.AddToInventory(item);
    }

    public void DellInventoryItem(Item item)
    {
        _inventoryUIController.DeleteFromInventory(item);
    }

    public void AnimateNoizeIndecator()
    {
        _gameScreenUIController.AnimateNoizeIndicator();
    }

    /// <summary>
    /// If the "ChapterOne" key exists, the player must confirm in the exit popup and only a true
    /// result restarts; without the key the restart is immediate.
    /// </summary>
    public void RestartGame()
    {
        if(PlayerPrefs.HasKey("ChapterOne"))
        {
            _exitPopup.Show((bool result) =>
            {
                if (result)
                {
                    Restart();
                }
            });
        }
        else
        {
            Restart();
        }
    }

    /// <summary>
    /// Sends both restart events with the current quest ID, which is read before
    /// ResetQuestsProgress runs, then reloads through the Loading scene synchronously.
    /// </summary>
    private void Restart()
    {
        Analytics.AnalyticsSystem.SendEvent(SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentQuest.ID, "_Restart");
        Analytics.AnalyticsSystem.SendFirstSessionEvent(SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentQuest.ID + "_Restart");

        SceneSingelton<QuestSystems.QuestSystem>.Instance.ResetQuestsProgress();
        SceneManager.LoadScene(Scene.ScenesName.Loading.ToString());
    }

    /// <summary>
    /// Continues from saved progress through SaveGameProgress instead of resetting quests, after
    /// sending checkpoint analytics.
    /// </summary>
    public void RestartWhitSaveGame()
    {
        Analytics.AnalyticsSystem.SendEvent(SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentQuest.ID, "_Checkpoint");
        Analytics.AnalyticsSystem.SendFirstSessionEvent(SceneSingelton<QuestSystems.QuestSystem>.Instance.CurrentQuest.ID + "_Checkpoint");

        SceneSingelton<SaveGameProgress>.Instance.ResumeGame();
    }

    /// <summary>
    /// Single mode replaces every loaded scene, including this one, with the main menu.
    /// </summary>
    public void OpenMainMenu()
    {
        _sceneLoading = SceneManager.LoadSceneAsync(Scene.ScenesName.MainMenu.ToString(), mode: LoadSceneMode.Single);
        _sceneLoading.completed += MenuLoadingProcess_completed;
    }

    /// <summary>
    /// Its only job is detaching itself so the finished operation holds no reference to this
    /// handler.
    /// </summary>
    private void MenuLoadingProcess_completed(AsyncOperation obj)
    {
        _sceneLoading.completed -= MenuLoadingProcess_completed;
    }

    /// <summary>
    /// Hides four panels, but OnCatSceneEnd shows only the game screen and inventory again, so
    /// tasks and options stay hidden until opened.
    /// </summary>
    public void OnCatSceneStart()
    {
        _gameScreenUIController.Hide();
        _inventoryUIController.Hide();
        _taskUIController.Hide();
        _optionsUIController.Hide();
    }

    /// <summary>
    /// When enabling, delay and duration are seconds of real time, and the default duration of -1
    /// keeps the hint up until it is disabled; disabling hides it at once with no delay.
    /// </summary>
    public void EnableHelp(bool enable, float delay = 0, float duration = -1, string text = "")
    {
        if (enable == true)
        {
            StartCoroutine(DoShowHelp(text, delay, duration));
        }
        else
        {
            _gameScreenUIController.EnableHelp(false, text);
        }
    }

    /// <summary>
    /// After the delay, StopAllCoroutines stops every other coroutine on this component, so the
    /// newest hint wins and any earlier hide timer is dropped. Example: EnableHelp(true, 2, 5, "a")
    /// at 0 s, then EnableHelp(true, 0, -1, "b") at 1 s: "b" appears and stops the pending "a", and
    /// no hide timer runs.
    /// </summary>
    private IEnumerator DoShowHelp(string text, float delay, float duration)
    {
        yield return new WaitForSecondsRealtime(delay);
        StopAllCoroutines();
        _gameScreenUIController.EnableHelp(true, text);

        // The hide timer starts after StopAllCoroutines, so the stop does not cancel it.
        if (duration > 0)
        {
            StartCoroutine(HideHelpMessage(duration));
        }
    }

    /// <summary>
    /// Calls EnableHelp(false), which hides through the empty-text path and does not stop other
    /// coroutines.
    /// </summary>
    private IEnumerator HideHelpMessage(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);
        EnableHelp(false);
    }

    public void OnCatSceneEnd()
    {
        _gameScreenUIController.Show();
        _inventoryUIController.Show();
        if (_tutorialController != null)
        {
            _tutorialController.StartTutorial();
        }
    }

    public void ShownGameWin()
    {
        _winScreenUIController.Show();
    }

    /// <summary>
    /// Shows the game over screen, hides the gameplay HUD, then lets SaveGameProgress react to the
    /// death.
    /// </summary>
    public void GameOver(DeathType deathType)
    {
        _gameOverScreenUIController.ShowWithBlood();
        _gameScreenUIController.Hide();

        SceneSingelton<SaveGameProgress>.Instance.OnGameOver();
    }

    public void EyeAnimation(bool sleep, float speed = 1, float delay = 0)
    {
        _effectUIController.EyeAnim(sleep, speed, delay);
    }

    public void StartFearEffect()
    {
        _effectUIController.StartFearEffect();
    }

    public void StopFearEffect()
    {
        _effectUIController.StopFearEffect();
    }

    public void HideInventory()
    {
        _inventoryUIController.Hide();
    }

    public void ShownInventory()
    {
        _inventoryUIController.Show();
    }
    public void HideGamePlay()
    {
        _gameScreenUIController.Hide();
    }

    public void ShownGamePlay()
    {
        _gameScreenUIController.Show();
    }
    /// <summary>
    /// Opening and closing the task manager also notify SecondSight, so the panel and that system
    /// stay in step.
    /// </summary>
    public void ShownTaskManager()
    {
        _taskUIController.Show();

        SceneSingelton<SecondSight>.Instance.OnOpenTaskManager();
    }

    public void HideTaskManager()
    {
        _taskUIController.Hide();
        SceneSingelton<SecondSight>.Instance.OnCloseTaskManager();
    }

    public void OnPlayerHide()
    {
        _gameScreenUIController.OnPlayerHide();
    }

    public void OnPlayerUnHide()
    {
        _gameScreenUIController.OnPlayerUnHide();
    }

    public void Iteracttion()
    {
        SceneSingelton<PlayerController>.Instance.Interact();
    }

    public void ShownNecessary(SpriteAnimationController animationController)
    {
        _gameScreenUIController.ShownNecessary(animationController);
    }

    public void ShownInteractButton(Sprite interactionButton)
    {
        _gameScreenUIController.ShownInteractButton(interactionButton);
    }

    public void ShownActionButton()
    {
        _gameScreenUIController.ShownActionButton();
    }

    public void ShownPickUpButton()
    {
        _gameScreenUIController.ShownPickUpButton();
    }

    public void ShownHideButton()
    {
        _gameScreenUIController.ShownHideButton();
    }

    public void ShownUnHideButton()
    {
        _gameScreenUIController.ShownUnHideButton();
    }

    public void HideInteractButton()
    {
        _gameScreenUIController.HideInteractButton();
    }

    public void ShownLampButton()
    {
        _gameScreenUIController.ShownLampButton();
    }

    public void HideLampButton()
    {
        _gameScreenUIController.HideLampButton();
    }

    /// <summary>
    /// Unsubscribes only when the Localization instance is still non-null, so destruction order
    /// during teardown cannot cause a null access here.
    /// </summary>
    private void OnDestroy()
    {
        if(CrossSceneSingelton<Localization>.Instance != null)
        {
            CrossSceneSingelton<Localization>.Instance.OnChangeLocalization -= LocalizationUpdate;
        }
    }
}
