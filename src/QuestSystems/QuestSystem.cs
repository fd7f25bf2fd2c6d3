/*
 * Drives a linear chain of quests for the game scene. At Start it reads PlayerPrefs to skip
 * finished quests, makes the first unfinished one current, wakes the player in a room chosen by
 * its index and starts it. Player interaction events are forwarded to whichever quest is current,
 * and that quest reports back through OnQuestDone, AddTaskText and DeleteTaskText. On completion,
 * progress is saved and the quest is unsubscribed; then either the next array entry starts and an
 * interstitial is requested, or GameDone clears chapter keys and raises OnGameDone.
 */
using System;
using UnityEngine;
using Analytics;
using Ads;
using Achievements;

namespace QuestSystems
{
    /// <summary>
    /// RequireComponent guarantees that the GetComponent call in Awake finds a
    /// MidChapterSaveStorage. Starts after the other scripts, whose Start sets up what the chapters use.
    /// </summary>
    [RequireComponent(typeof(MidChapterSaveStorage))]
    [DefaultExecutionOrder(1)]
    public class QuestSystem : SceneSingelton<QuestSystem>
    {
        /// <summary>
        /// Source of the interaction events that Awake subscribes to.
        /// </summary>
        [SerializeField]
        private PlayerController _playerController;

        /// <summary>
        /// Quests in play order; a quest's array index decides where the player wakes, how long its
        /// name is shown and which quest follows it.
        /// </summary>
        [SerializeField]
        private Quest[] _quests;

        /// <summary>
        /// Raised at the end of GameDone, after chapter progress keys are cleared.
        /// </summary>
        public event Action OnGameDone;

        /// <summary>
        /// The quest that receives forwarded player events; StartGame leaves it null when every
        /// quest ID is already saved.
        /// </summary>
        private Quest _currentQuest;
        public Quest CurrentQuest { get { return _currentQuest; } }

        public MidChapterSaveStorage SaveStorage;

        [SerializeField]
        private AudioClip _doneChapter;

        [SerializeField]
        private LocalizatedText _questTargetText;

        /// <summary>
        /// True only until StartGame's first StartQuest, so only the quest started at scene start
        /// shows its name for the longer times.
        /// </summary>
        private bool _restart = true;

        /// <summary>
        /// InitSingelton runs first so Instance is set before anything else. Player events are
        /// bound here, before Start picks a quest, and each handler ignores them while no quest is
        /// current.
        /// </summary>
        private void Awake()
        {
            InitSingelton();
            SaveStorage = GetComponent<MidChapterSaveStorage>();

            _playerController.OnInvolve += OnInvolve;
            _playerController.OnPickUp += OnPickUp;
            _playerController.OnHide += OnHide;
            _playerController.OnEventTriggerEnter += OnEventTriggerEnter;
            _playerController.OnEventTriggerExit += OnEventTriggerExit;
        }

        private void Start()
        {
            StartGame();
        }

        /// <summary>
        /// Saved quests are ended and the rest initialised; the first unsaved one in array order
        /// becomes current. Example: with the first two quest IDs saved, index 2 becomes current.
        /// </summary>
        private void StartGame()
        {
            var setFirst = true;
            foreach (var quest in _quests)
            {
                if (!QuestDone(quest.ID))
                {
                    quest.Init();
                    if (setFirst)
                    {
                        setFirst = false;
                        _currentQuest = quest;
                    }
                }
                else
                {
                    quest.EndQuest();
                }
            }

            // Wake point by index: 0 gives the first room, 4 the second room, anything else
            // UnsleepMainHole. GetQuestIndex returns 0 for a quest it cannot find.
            if (GetQuestIndex(_currentQuest) == 0)
            {
                GameActions.Instance.UnsleepPlayerFirstRoom(true);
            }
            else if (GetQuestIndex(_currentQuest) == 4)
            {
                GameActions.Instance.UnsleepPlayerSecondRoom();
            }
            else
            {
                GameActions.Instance.UnsleepMainHole();
            }

            // Only chapters 1 to 3 get the target text. CurrentChapterNumber reads
            // CurrentQuest.ID, so this needs a current quest.
            if (CurrentChapterNumber <= 3)
            {
                AddTaskText(_questTargetText);
            }
            StartQuest(_currentQuest);
            // Cleared after the first StartQuest, so every later start shows its name for 0.1
            // seconds.
            _restart = false;
        }

        public void UseSecondSight()
        {
            if (_currentQuest != null && _currentQuest.CurrentFindingObjs != null)
            {
                SecondSight.Instance.AddOutlineObj(_currentQuest.CurrentFindingObjs);
            }
        }

        /// <summary>
        /// QuestDone only checks whether the ID key exists, so the stored value itself is not read
        /// here. The third key joins "Reached", the quest ID and the complexity text.
        /// </summary>
        public void SaveProgress()
        {
            PlayerPrefs.SetString(_currentQuest.ID, "Done");
            PlayerPrefs.SetString("ContinueQuality", ComplexityController.Complexity.ToString());
            PlayerPrefs.SetString("Reached" + _currentQuest.ID + ComplexityController.Complexity.ToString(), "Yes");
        }

        private bool QuestDone(string QuestId)
        {
            return PlayerPrefs.HasKey(QuestId);
        }

        /// <summary>
        /// Deleting the ID keys makes QuestDone false for each quest, so the next StartGame
        /// initialises all of them again. The "Reached" and "ContinueQuality" keys are kept.
        /// </summary>
        public void ResetQuestsProgress()
        {
            foreach (var quest in _quests)
            {
                PlayerPrefs.DeleteKey(quest.ID);
            }

            PlayerPrefs.DeleteKey("ShownChaperBtn");
        }

        /// <summary>
        /// The guard tests _currentQuest, not the parameter; the callers here pass _currentQuest.
        /// Subscribe runs before Starting, so any event the quest raises from then on reaches this
        /// class.
        /// </summary>
        public void StartQuest(Quest quest)
        {
            if (_currentQuest == null)
            {
                return;
            }

            Subscribe(quest);

            quest.Starting();

            // Name display time: on the first start of a session, index 4 shows 3 s, index 0 shows
            // 6 s and others 1 s; after a completion it is 0.1 s.
            if (_restart)
            {
                if (GetQuestIndex(_currentQuest) == 4)
                {
                    UIController.Instance.ShownMassage(quest.QuestName.ToString(), 3f);
                }
                else if (GetQuestIndex(_currentQuest) == 0)
                {
                    UIController.Instance.ShownMassage(quest.QuestName.ToString(), 6f);
                }
                else
                {
                    UIController.Instance.ShownMassage(quest.QuestName.ToString(), 1f);
                }
            }
            else
            {
                UIController.Instance.ShownMassage(quest.QuestName.ToString(), 0.1f);
            }

            // Opens a timed analytics event named after the quest ID; OnQuestDone closes it under
            // the same name.
            AnalyticsSystem.StartSessionTimeEvent(quest.ID + ": Complete", false, true);

            Debug.Log(quest.QuestName.ToString());
        }

        /// <summary>
        /// Each of these handlers forwards only to the current quest, so events that arrive while
        /// none is set are dropped.
        /// </summary>
        public void OnPickUp(PickUpComponent pickUp)
        {
            if (_currentQuest != null)
            {
                _currentQuest.OnPickUp(pickUp);
            }
        }

        public void OnInvolve(InvolveComponent involve)
        {
            if (_currentQuest != null)
            {
                _currentQuest.OnInvolve(involve);
            }
        }

        public void OnHide(HideComponent hide)
        {
            if (_currentQuest != null)
            {
                _currentQuest.OnHide(hide);
            }
        }

        public void OnEventTriggerEnter(EventTrigger eventTrigger)
        {
            if (_currentQuest != null)
            {
                _currentQuest.OnEventTriggerEnter(eventTrigger);
            }
        }

        public void OnEventTriggerExit(EventTrigger eventTrigger)
        {
            if (_currentQuest != null)
            {
                _currentQuest.OnEventTriggerExit(eventTrigger);
            }
        }

        /// <summary>
        /// Paired with UnSubscribe on the same quest. OnQuestDone unsubscribes the finished quest
        /// before the next is subscribed, so each quest's events reach these handlers once.
        /// </summary>
        private void Subscribe(Quest quest)
        {
            if (quest == null)
            {
                return;
            }

            quest.OnQuestDone += OnQuestDone;
            quest.OnAddTaskText += AddTaskText;
            quest.OnDeleteTaskText += DeleteTaskText;
        }

        private void UnSubscribe(Quest quest)
        {
            if (quest == null)
            {
                return;
            }

            quest.OnQuestDone -= OnQuestDone;
            quest.OnAddTaskText -= AddTaskText;
            quest.OnDeleteTaskText -= DeleteTaskText;
        }

        private void AddTaskText(LocalizatedText text)
        {
            UIController.Instance.AddTaskText(text);
        }

        private void DeleteTaskText(LocalizatedText text)
        {
            UIController.Instance.DeleteTaskText(text);
        }

        /// <summary>
        /// Compares by reference and returns 0 when the quest is missing, the same value as the
        /// first quest's index.
        /// </summary>
        private int GetQuestIndex(Quest serch)
        {
            for (int i = 0; i < _quests.Length; i++)
            {
                if (_quests[i] == serch)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Order matters. The target text is re-added while _currentQuest is still the finished
        /// quest, so that quest's chapter decides it. Example with five quests: finishing index 3
        /// gives 4 &lt; 5, so index 4 starts; finishing index 4 gives 5, which ends the game.
        /// </summary>
        private void OnQuestDone()
        {
            CrossSceneSingelton<AudioController>.Instance.PlaySound(_doneChapter);
            SaveProgress();
            UIController.Instance.DeleteTaskTexts();
            if (CurrentChapterNumber <= 3)
            {
                AddTaskText(_questTargetText);
            }

            Debug.LogWarning("Saving IV done.");
            UnSubscribe(_currentQuest);
            Debug.LogWarning("Current Quest: " + _currentQuest);
            Debug.LogWarning("Current Quest Index " + (GetQuestIndex(_currentQuest) + 1));
            Debug.LogWarning("Quests length " + _quests.Length);
            if (GetQuestIndex(_currentQuest) + 1 < _quests.Length)
            {
                AnalyticsSystem.EndSessionTimeEvent(_currentQuest.ID + ": Complete");
                // Advancing before InterstitialReady means it sees the new chapter. Finishing
                // ChapterOne makes chapter 2 current, which selects ChapterDoneI.
                _currentQuest = _quests[GetQuestIndex(_currentQuest) + 1];
                StartQuest(_currentQuest);
                Debug.LogWarning("MidChapter Ads working. Chapter IV");
                InterstitialReady();
            }
            else
            {
                Debug.Log("All quests done!");
                AnalyticsSystem.EndSessionTimeEvent(_currentQuest.ID + ": Complete");
                GameDone();
            }
        }

        /// <summary>
        /// The unlocked complexity is held in a local and written back after the chapter keys are
        /// cleared. KnowItAll is granted only if it is not yet complete and no OpenDiary key
        /// exists.
        /// </summary>
        private void GameDone()
        {
            var quality = ComplexityController.UnlockComplexity();
            PlayerPrefs.DeleteKey("ChapterOne");
            PlayerPrefs.DeleteKey("ChapterTwo");
            PlayerPrefs.DeleteKey("ChapterThree");
            PlayerPrefs.DeleteKey("ChapterFourth");
            PlayerPrefs.DeleteKey("ChapterFive");
            PlayerPrefs.DeleteKey("ShownChaperBtn");
            ComplexityController.Complexity = quality;
            if (!CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.GetAchiementCompletness(AchievementID.KnowItAll) && !PlayerPrefs.HasKey("OpenDiary"))
            {
                CrossSceneSingelton<Achievements.AchievementsSystem>.Instance.SetCompleted(AchievementID.KnowItAll); 
            }

            if(OnGameDone != null)
            {
                OnGameDone();
            }
        }

        /// <summary>
        /// Maps the five chapter IDs to 1 through 5 by exact string match; any other ID gives 0.
        /// </summary>
        public int CurrentChapterNumber
        {
            get
            {
                if(CurrentQuest.ID.Equals("ChapterOne")) { return 1; }
                else if (CurrentQuest.ID.Equals("ChapterTwo")) { return 2; }
                else if (CurrentQuest.ID.Equals("ChapterThree")) { return 3; }
                else if (CurrentQuest.ID.Equals("ChapterFourth")) { return 4; }
                else if (CurrentQuest.ID.Equals("ChapterFive")) { return 5; }
                else return 0;
            }
        }

        /// <summary>
        /// Shows the save indicator for 3 s, then requests the interstitial for the chapter just
        /// reached (2 to 5). Only a successful request shows the ad and the task manager.
        /// </summary>
        private void InterstitialReady()
        {
            UIController.Instance.ShownSaveIndecator(true, 3f);
            var interstitialId = string.Empty;
            if (CurrentChapterNumber == 2)
            {
                interstitialId = InterstitialIds.ChapterDoneI;
            }
            else if (CurrentChapterNumber == 3)
            {
                interstitialId = InterstitialIds.ChapterDoneII;
            }
            else if (CurrentChapterNumber == 4)
            {
                interstitialId = InterstitialIds.ChapterDoneIII;
            }
            else if (CurrentChapterNumber == 5)
            {
                interstitialId = InterstitialIds.ChapterDoneIV;
            }

            AdsSystem.Interstitial.Request(interstitialId, result => 
            {
                if (result == true)
                {
                    AdsSystem.Interstitial.Show();
                    UIController.Instance.ShownTaskManager();
                }
            });
        }
    }
}
