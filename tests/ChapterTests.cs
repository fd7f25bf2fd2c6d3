/*
 * Plays the five chapters through the level's quest system, driving it with Interact, Enter and
 * animation-event calls. After each step it checks which tasks are open, which objects are targets
 * and what the player holds. Done marks earlier chapters finished, so a test can begin later, and
 * the first unfinished chapter becomes the current quest. The last tests check how a win switches
 * and unlocks difficulty and how the win screen marks its restart buttons.
 */
using System.Linq;
using Achievements;
using QuestSystems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class ChapterTests : LevelTest
{
    /// <summary>
    /// Looked up by name on each use, so it reflects the door's lock at the moment of the assert.
    /// </summary>
    private InvolveMainDoor MainDoor => Level["MainDoor"].GetComponent<InvolveMainDoor>();

    /// <summary>
    /// Closes the note through its exitButton and then types whatever code the level's code
    /// component holds, rather than fixed digits.
    /// </summary>
    private void ReadTheCodeAndEnterIt()
    {
        Interact("CodeNote");
        Get<Button>(Level.Note, "exitButton").onClick.Invoke();
        EnterCode(Level.Code.GeneratedCode);
    }

    [Fact]
    public void ChapterOneRunsFromTheWakeUpToTheBronzeSymbolAndHandsOnToChapterTwo()
    {
        StartLevel();
        // At the start, the eye and player animators are set to wake and the HUD screen stays
        // hidden; it appears only after the halfway animation event and WakeUp.
        Assert.True(Get<Animator>(Get<EffectUIController>(Level.UI, "_effectUIController"), "_eyeAnimator").GetBool("UnSleep"));
        Assert.True(Level.Player.GetComponent<Animator>().GetBool("Unsleep"));
        Assert.False(Get<GameObject>(Level.Screen, "_screen").activeSelf);
        Assert.True(HasTask(Level.One, 1));
        AssertTargets("OfficeKey");
        Level.Player.GetComponent<PlayerAnimationEvent>().HalfWayToTableInOffice();
        WakeUp();
        Assert.True(Get<GameObject>(Level.Screen, "_screen").activeSelf);
        Assert.False(Level.Player.GetComponent<Animator>().enabled);

        Interact("OfficeKey");
        Assert.False(HasTask(Level.One, 1));
        AssertTargets("OfficeDoorLock");
        Interact("OfficeDoor");
        // Opening the office door must open tasks 0 and 2 together and make both hall notes
        // targets.
        Assert.True(HasTask(Level.One, 0) && HasTask(Level.One, 2));
        AssertTargets("HallNote1", "HallNote2");
        Interact("HallNote1");
        Interact("HallNote2");
        AssertTargets("CodeDoorLock");
        Interact("PasswordPart1");
        Interact("PasswordPart2");
        // The two password parts combine into FullNote, which closes task 2 and opens task 4.
        Assert.True(Holds("FullNote"));
        Assert.False(HasTask(Level.One, 2));
        Assert.True(HasTask(Level.One, 4));
        ReadTheCodeAndEnterIt();
        Assert.False(HasTask(Level.One, 4));
        Assert.True(HasTask(Level.One, 5));
        AssertTargets("BronzeKey");
        Interact("BronzeKey");
        Assert.True(HasTask(Level.One, 6));
        AssertTargets("PadlockDoorLock");
        Interact("PadlockDoor");
        AssertTargets("BronzeSymbol");
        Interact("BronzeSymbol");
        Assert.True(HasTask(Level.One, 7));
        AssertTargets("BronzeMainLock");
        Enter("LeaveOffice");
        // Entering LeaveOffice must show MainKeyOne and give the main door a lock before the
        // bronze lock is used.
        Assert.True(Level["MainKeyOne"].activeSelf);
        Assert.NotNull(MainDoor.CurrentLock);

        Interact("BronzeMainLock");
        // Three seconds after the bronze lock, the chapter is saved as Done with Normal quality,
        // FirstStep is complete and chapter two is current. The interstitial is shown and time is
        // frozen at 0 until CloseDiary.
        FrameLoop.Run(3f);

        Assert.Equal("Done", PlayerPrefs.GetString("ChapterOne"));
        Assert.Equal("Normal", PlayerPrefs.GetString("ContinueQuality"));
        Assert.True(PlayerPrefs.HasKey("ReachedChapterOneNormal"));
        Assert.True(Completed(AchievementID.FirstStep));
        Assert.Same(Level.Two, Level.Quests.CurrentQuest);
        Assert.True(Get<Text>(Level.Screen, "_saveIndecator").gameObject.activeSelf);
        Assert.True(Logged("Interstitial show"));
        Assert.Equal(0, Time.timeScale);
        CloseDiary();
        Assert.True(Level.Player.PlayerFear.IsFearActivated);

        Interact("GoldKey");
        // The main door's lock is a copy made by Instantiate, which is why its name ends in
        // (Clone); opening the door removes it.
        AssertTargets("MainDoorLock(Clone)");
        Interact("MainDoor");
        Assert.Null(MainDoor.CurrentLock);
        NoErrors();
    }

    [Fact]
    public void ChapterTwoRunsFromTheGreenKeyToItsSymbolWithTheGoldKeyOnTheMainDoor()
    {
        Done("ChapterOne");
        StartLevel();
        WakeUp();
        // Chapter two starts with the first-scene door open and the second door jammed.
        Assert.True(Level["FirstSceneDoor"].GetComponent<InvolveDoor>().IsOpened);
        Assert.True(Level["JamSecondDoor"].GetComponent<InvolveDoor>().Jamed);
        Assert.True(HasTask(Level.Two, 0) && HasTask(Level.Two, 1));
        AssertTargets("GreenKey");

        Interact("GreenKey");
        AssertTargets("GreenDoorLock");
        Interact("GreenDoor");
        Assert.True(HasTask(Level.Two, 2));
        Assert.True(Holds("GreenKey"));
        AssertTargets("CodePiece1", "CodePiece2");
        // Entering the hide zone shows the hint; hiding on the bed and pressing the interact
        // button must, one frame later, free the jammed door, remove the zone and close the help
        // popup.
        Enter("HideZone");
        Assert.Equal("Hide under the bed", Get<Text>(Level.Screen, "_popupText").text);
        Interact("Bed");
        InteractButton.onClick.Invoke();
        FrameLoop.Frame();
        Assert.False(Level["JamSecondDoor"].GetComponent<InvolveDoor>().Jamed);
        Assert.True(Level["HideZone"] == null);
        Assert.False(Get<GameObject>(Level.Screen, "_helpPopup").activeSelf);

        Interact("CodePiece1");
        AssertTargets("CodePiece2");
        Interact("CodePiece2");
        Assert.True(Holds("FullCode"));
        Assert.True(HasTask(Level.Two, 3));
        AssertTargets("CodeDoorTwoLock");
        Interact("CodeDoorTwo");
        // The code door takes FullCode away from the player when it opens task 4.
        Assert.False(Holds("FullCode"));
        Assert.True(HasTask(Level.Two, 4));
        AssertTargets("SymbolTwo");

        // The gold key from chapter one also works here, clearing the main door's copied lock.
        Interact("GoldKey");
        AssertTargets("MainDoorLock(Clone)");
        Interact("MainDoor");
        Assert.Null(MainDoor.CurrentLock);

        Interact("SymbolTwo");
        Interact("SymbolLockTwo");
        Assert.True(Completed(AchievementID.Shade));
        Assert.Same(Level.Three, Level.Quests.CurrentQuest);
        Assert.True(PlayerPrefs.HasKey("ReachedChapterTwoNormal"));
        NoErrors();
    }

    [Fact]
    public void OnARepeatLaunchOfChapterTwoTheSearchStartsOnceWhetherThePlayerHidesBeforeOrAfterTheDelay()
    {
        Done("ChapterOne");
        PlayerPrefs.SetString("Hidding message marker", "");
        StartLevel();
        WakeUp();
        FrameLoop.Run(5.5f);
        // Here the jammed door is expected to open on its own after 5.5 seconds, before the player
        // hides; hiding afterwards must raise no error.
        Assert.False(Level["JamSecondDoor"].GetComponent<InvolveDoor>().Jamed);
        Interact("Bed");
        InteractButton.onClick.Invoke();
        NoErrors();

        // The second run takes the other order, hiding first and then waiting 5.5 seconds; again
        // only the absence of errors is checked.
        NewStart();
        StartLevel();
        WakeUp();
        Interact("Bed");
        FrameLoop.Run(5.5f);
        NoErrors();
    }

    [Fact]
    public void ChapterThreeRunsFromTheCrowbarToItsSymbol()
    {
        Done("ChapterOne", "ChapterTwo");
        StartLevel();
        WakeUp();
        // The green key from chapter two stays in the inventory when chapter three starts.
        Assert.True(Holds("GreenKey"));
        AssertTargets("Crowbar");

        Interact("Crowbar");
        AssertTargets("Canister", "Blowtorch");
        Interact("Canister");
        AssertTargets("Blowtorch");
        // Canister and blowtorch merge into BlowtorchFull, and the plain blowtorch leaves the
        // inventory.
        Interact("Blowtorch");
        Assert.True(Holds("BlowtorchFull"));
        Assert.False(Holds("Blowtorch"));
        Assert.True(HasTask(Level.Three, 2));
        AssertTargets("HandKey");
        Interact("HandKey");
        Assert.True(HasTask(Level.Three, 3));
        Assert.True(Completed(AchievementID.MissingPart));
        AssertTargets("HandDoorLock");
        Interact("HandDoor");
        Assert.True(Level["HandDoor"].GetComponent<InvolveDoor>().IsOpened);
        Interact("Boards");
        // Breaking the boards must complete two achievements at once.
        Assert.True(Completed(AchievementID.MrFreeman) && Completed(AchievementID.Ghost));
        Interact("SymbolThree");
        Assert.True(HasTask(Level.Three, 4));
        AssertTargets("SymbolLockThree");

        Interact("SymbolLockThree");
        FrameLoop.Run(3f);
        Assert.Same(Level.Four, Level.Quests.CurrentQuest);
        NoErrors();
    }

    [Fact]
    public void ChapterFourRunsFromTheLampToTheLockedDoorTrigger()
    {
        Done("ChapterOne", "ChapterTwo", "ChapterThree");
        StartLevel();
        WakeUp();
        // Chapter three's crowbar is inactive once that chapter counts as done.
        Assert.False(Level["Crowbar"].activeSelf);
        AssertTargets("LampItem");

        // The lamp becomes a screen button instead of an inventory item.
        Interact("LampItem");
        Assert.True(Get<Button>(Level.Screen, "_lampButton").gameObject.activeSelf);
        Assert.False(Holds("LampItem"));
        Assert.True(HasTask(Level.Four, 2));
        AssertTargets("Sledgehammer");
        Interact("Sledgehammer");
        Assert.True(HasTask(Level.Four, 4));
        AssertTargets("Bucket", "Nippers");
        Interact("Bucket");
        Assert.True(HasTask(Level.Four, 5));
        AssertTargets("SilverKey");
        // Acid and nippers each close a task (5, then 4) even while the silver key is the current
        // target.
        Interact("Acid");
        Assert.False(HasTask(Level.Four, 5));
        Interact("Nippers");
        Assert.False(HasTask(Level.Four, 4));
        Interact("SilverKey");
        Assert.True(HasTask(Level.Four, 6));
        AssertTargets("CodeKey2");
        Interact("SilverDoor");
        Interact("CodeKey2");
        Assert.True(HasTask(Level.Four, 7));
        Interact("CodeDoorFour");
        Assert.True(HasTask(Level.Four, 3));
        AssertTargets("Switchboard");
        Enter("SafeboxTrigger");
        Assert.True(HasTask(Level.Four, 9));
        // The switchboard uses up the nippers and opens the safe box, which starts task 10.
        Interact("Switchboard");
        Assert.False(Holds("Nippers"));
        Assert.True(Level["SafeBox"].GetComponent<InvolveDoor>().IsOpened);
        Assert.True(HasTask(Level.Four, 10));
        AssertTargets("SilverSymbol");
        Interact("SilverSymbol");
        // Taking the silver symbol jams the cut-wires door.
        Assert.True(Level["CutWiresDoor"].GetComponent<InvolveDoor>().Jamed);
        Assert.True(HasTask(Level.Four, 11));

        Enter("LockedDoorTrigger");
        // Entering the trigger completes FirstStep, Spectre and Blackout together and makes
        // chapter five current.
        Assert.True(Completed(AchievementID.FirstStep) && Completed(AchievementID.Spectre) && Completed(AchievementID.Blackout));
        Assert.Same(Level.Five, Level.Quests.CurrentQuest);
        NoErrors();
    }

    /// <summary>
    /// Places the trap and runs two frames. The chapter five walkthrough shows this is what sets
    /// HitTrap on the enemy and makes GoldenSymbol active.
    /// </summary>
    private void TrapTheEnemy()
    {
        Interact("Trap");
        Interact("TrapPoint");
        FrameLoop.Frames(2);
    }

    [Fact]
    public void ChapterFiveRunsFromTheKeroseneToTheMainLocksAndTheWinScreenStartsAgain()
    {
        Done("ChapterOne", "ChapterTwo", "ChapterThree", "ChapterFourth");
        StartLevel();
        // After chapter four the player wakes with UnsleepSecond, and the silver symbol is still
        // held.
        Assert.True(Level.Player.GetComponent<Animator>().GetBool("UnsleepSecond"));
        WakeUp();
        Assert.True(Holds("SilverSymbol"));
        AssertTargets("Kerosene");

        Interact("Kerosene");
        AssertTargets("Statue");
        Interact("Statue");
        Assert.True(HasTask(Level.Five, 3));
        AssertTargets("StatueStand");
        Interact("StatueStand");
        Assert.False(HasTask(Level.Five, 2));
        AssertTargets("KeyCard3");
        Interact("KeyCard3");
        AssertTargets("Extinguisher");
        // The red door uses KeyCard3 and closes task 3 before the extinguisher is picked up.
        Interact("RedDoor");
        Assert.False(HasTask(Level.Five, 3));
        Interact("Extinguisher");
        Assert.True(HasTask(Level.Five, 4));
        AssertTargets("Trap");
        Interact("Fire");
        Assert.True(HasTask(Level.Five, 5));
        AssertTargets("Hammer");
        TrapTheEnemy();
        Assert.False(Holds("Trap"));
        Assert.True(Level.Enemy.GetComponent<Animator>().GetBool("HitTrap"));
        Assert.True(Level["GoldenSymbol"].activeSelf);
        AssertTargets("Glass");
        // The hammer lets the glass be broken, which disables its collider so the golden symbol
        // can be reached.
        Interact("Hammer");
        Interact("Glass");
        Assert.False(Level["Glass"].GetComponent<Collider>().enabled);
        Interact("GoldenSymbol");
        Assert.True(HasTask(Level.Five, 7));
        Assert.True(Level["Window"].activeSelf);

        // Climbing out the window starts the fall and hides the HUD until the FallFromBalkonyEnd
        // event brings it back.
        Interact("Window");
        Assert.True(Level.Player.GetComponent<Animator>().GetBool("Fall"));
        Assert.False(Get<GameObject>(Level.Screen, "_screen").activeSelf);
        AssertTargets("FinalLock");
        Level.Player.GetComponent<PlayerAnimationEvent>().FallFromBalkonyEnd();
        Assert.True(Get<GameObject>(Level.Screen, "_screen").activeSelf);

        Interact("SilverMainLock");
        Interact("GoldMainLock");
        // Two seconds after both main locks, the final lock is gone and the door open. The saved
        // chapters are cleared (the ChapterOne key is gone), and Hard is both unlocked and chosen
        // for the next run.
        FrameLoop.Run(2f);
        Assert.False(Level["FinalLock"].activeSelf);
        Assert.True(Level["MainDoor"].GetComponentInChildren<InvolveDoor>().IsOpened);
        Assert.True(Level.Player.GetComponent<Animator>().GetBool("GameOver"));
        Assert.False(PlayerPrefs.HasKey("ChapterOne"));
        Assert.True(ComplexityController.HardUnlocked);
        Assert.Equal(GameQuality.Hard, ComplexityController.Complexity);
        Assert.True(Completed(AchievementID.KnowItAll));

        // After 3.2 more seconds the win screen is up. Its normal restart button switches quality
        // back to Normal and loads the Loading scene within one frame.
        FrameLoop.Run(3.2f);
        Assert.True(Get<GameObject>(Level.Win, "_screen").activeSelf);
        Assert.True(Logged("Interstitial show"));
        Get<Button>(Level.Win, "_restartNormalButton").onClick.Invoke();
        FrameLoop.Frame();
        Assert.Equal(GameQuality.Normal, ComplexityController.Complexity);
        Assert.True(Loaded("Loading"));
        NoErrors();
    }

    /// <summary>Plays chapter five from its start to the win screen.</summary>
    private void WinChapterFive()
    {
        // Skips the kerosene, statue, extinguisher and hammer steps of the full walkthrough. The
        // 5.5-second wait covers the 2 + 3.2 seconds that walkthrough needs before the win screen
        // is up.
        Done("ChapterOne", "ChapterTwo", "ChapterThree", "ChapterFourth");
        StartLevel();
        WakeUp();
        TrapTheEnemy();
        Interact("GoldenSymbol");
        Interact("SilverMainLock");
        Interact("GoldMainLock");
        FrameLoop.Run(5.5f);
    }

    [Fact]
    public void AfterTheFirstWinTheWinScreenMarksHardAndKeepsInsaneLocked()
    {
        WinChapterFive();

        // A first win on Normal moves on to Hard. The insane button stays disabled with its locked
        // sprite, and only the hard button's first child, its marker, is shown.
        Assert.Equal(GameQuality.Hard, ComplexityController.Complexity);
        var insane = Get<Button>(Level.Win, "_restartInsaneButton");
        Assert.False(insane.enabled);
        Assert.Equal("insaneLocked-en", insane.image.sprite.name);
        Assert.True(Get<Button>(Level.Win, "_restartHardButton").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Get<Button>(Level.Win, "_restartNormalButton").transform.GetChild(0).gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void FinishingOnHardUnlocksInsaneAndTheWinScreenMarksIt()
    {
        // Starting already on Hard, the same win unlocks Insane and switches to it, and the marker
        // moves to the insane button.
        ComplexityController.HardUnlocked = true;
        ComplexityController.Complexity = GameQuality.Hard;
        WinChapterFive();

        Assert.True(ComplexityController.InsaneUnlocked);
        Assert.Equal(GameQuality.Insane, ComplexityController.Complexity);
        Assert.True(Get<Button>(Level.Win, "_restartInsaneButton").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Get<Button>(Level.Win, "_restartNormalButton").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TheFirstUnfinishedChapterIsCurrentTheLaterOnesAreSetUpAndTheFinishedOnesEnded()
    {
        Done("ChapterOne");
        StartLevel();

        // With only chapter one done, chapter two is current and the office key is gone. The later
        // chapter's blowtorch waits inactive, the player stands at _playerMainHolePoint and the
        // message names ChapterTwo.
        Assert.Same(Level.Two, Level.Quests.CurrentQuest);
        Assert.True(Level["OfficeKey"] == null);
        Assert.False(Level["Blowtorch"].activeSelf);
        Assert.Equal(Get<Transform>(Level.Actions, "_playerMainHolePoint").position, Level.Player.transform.position);
        Assert.Equal("ChapterTwo", Get<Text>(Level.Screen, "_massageText").text);
        WakeUp();
        Interact("GreenKey");
        AssertTargets("GreenDoorLock");
        NoErrors();
    }
}
