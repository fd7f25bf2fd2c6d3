/*
 * Drives a started game level through the player's actions (walking, looking, picking up, opening
 * doors, entering codes, hiding, reading, the lamp and the diary) and checks each outcome on scene
 * objects and on private fields read by reflection through Get. Each test starts a level, calls
 * WakeUp before acting and advances simulated time with FrameLoop. Some tests first mark chapters
 * as done with Done. Results such as PlayerPrefs keys, held items, quest tasks and achievement
 * progress are read back through the base class helpers, and most tests finish with NoErrors.
 */
using System.Linq;
using Achievements;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class PlayingTests : LevelTest
{
    /// <summary>
    /// Fetched from the current player on every access; the tests read its private _rotationSpeed
    /// to check how the sensitivity slider maps onto turning speed.
    /// </summary>
    private PlayerRotate Rotate => Level.Player.GetComponent<PlayerRotate>();

    [Fact]
    public void TheJoystickWalksAtTheDifficultysSpeedAndTheTouchpadLooksAtTheSensitivitysSpeed()
    {
        StartLevel();
        var start = Level.Player.transform.position;
        // Input given before WakeUp must have no effect: half a second of full forward joystick
        // has to leave the player exactly where it started.
        Move(0, 1);
        FrameLoop.Run(0.5f);
        Assert.Equal(start, Level.Player.transform.position);
        Level.Joystick.OnPointerUp(null);
        WakeUp();
        // The default rotation speed is 5; setting the sensitivity slider to 0.8 further down must
        // raise it to 8.
        Assert.Equal(5f, Get<float>(Rotate, "_rotationSpeed"));

        start = Level.Player.transform.position;
        Move(0, 1);
        FrameLoop.Run(1f);
        // One second of full forward input should cover about the normal difficulty's PlayerSpeed
        // in units; the 0.2 tolerance on each side allows for frame timing.
        Assert.InRange(Vector3.Distance(start, Level.Player.transform.position), NormalGameComplexity.PlayerSpeed - 0.2f, NormalGameComplexity.PlayerSpeed + 0.2f);
        Level.Joystick.OnPointerUp(null);

        // A horizontal drag of 10 held for one second at speed 5 gives 10 × 5 = 50 degrees of yaw,
        // hence the 45 to 55 window.
        Look(10, 0);
        FrameLoop.Run(1f);
        Assert.InRange(Level.Player.transform.eulerAngles.y, 45f, 55f);
        // Dragging -50 for two seconds at the same rate would turn far past any sensible pitch, so
        // a downward camera pitch (positive local x) ending between 30 and 36 degrees shows the
        // look-down angle is limited.
        Look(0, -50);
        FrameLoop.Run(2f);
        Assert.InRange(Level.Camera.transform.localEulerAngles.x, 30f, 36f);
        Level.Touchpad.OnPointerUp(null);

        Get<Slider>(Level.Options, "_sensitivityVolume").value = 0.8f;
        // Setting Slider.value raises its change event immediately, so the new speed is visible
        // without running a frame; the precision of 3 digits allows for float error.
        Assert.Equal(8f, Get<float>(Rotate, "_rotationSpeed"), 3);

        var looked = false;
        // The target is one unit ahead of the camera and one unit above it, which is 45 degrees
        // up. Unity reports an upward pitch as 360 minus the angle, about 315, hence the 310 to
        // 330 range. The completion callback must have fired within the two seconds.
        Level.Player.RotateVerticalTo(Level.Camera.transform.position + Level.Player.transform.forward + Vector3.up, () => looked = true);
        FrameLoop.Run(2f);
        Assert.True(looked);
        Assert.InRange(Level.Camera.transform.localEulerAngles.x, 310f, 330f);
        NoErrors();
    }

    [Fact]
    public void RunningMakesANoiseTheEnemyHearsAndStartsTheBreathing()
    {
        Done("ChapterOne", "ChapterTwo");
        StartLevel();
        WakeUp();
        var enemy = Level.Enemy.transform;
        // ChangePosition runs before the transform is overwritten. The enemy is then placed 6
        // units along -z from the player and turned to face -z, away from the player, so only the
        // noise of running can bring it over.
        Level.Enemy.ChangePosition(Level.Player.transform);
        enemy.position = Level.Player.transform.position - new Vector3(0, 0, 6);
        enemy.rotation = Quaternion.LookRotation(-Vector3.forward);

        Move(0, 1);
        FrameLoop.Run(0.5f);
        var agent = Level.Enemy.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // After half a second of running, the agent's destination must lie within 2 units of the
        // player, and the screen's noise indicator must have its Noize flag set.
        Assert.True(Vector3.Distance(agent.destination, Level.Player.transform.position) < 2);
        Assert.True(Get<Animator>(Level.Screen, "_noizeIndicator").GetBool("Noize"));

        var breath = Level.Player.GetComponent<PlayerAudioController>()._audioSource3;
        // The breathing source is silent at first and only plays the breath clip after two more
        // seconds of running.
        Assert.False(breath.isPlaying);
        FrameLoop.Run(2f);
        Assert.True(breath.isPlaying);
        Assert.Same(Level.Player.GetComponent<PlayerAudioController>()._breathSound, breath.clip);
    }

    /// <summary>
    /// The player's main audio source; voice lines such as locked-en and stuck-en are checked by
    /// the name of its clip.
    /// </summary>
    private AudioSource Voice => Level.Player.GetComponent<PlayerAudioController>()._audioSource;

    [Fact]
    public void LookingAtAPickUpOffersItAndTheInteractButtonTakesItForTheQuest()
    {
        StartLevel();
        WakeUp();
        Face("OfficeKey");
        Assert.True(InteractButton.gameObject.activeSelf);
        // Facing a pickup shows the interact button with the pick-up sprite; a door later shows
        // the same button.
        Assert.Equal("_pickUpBtnImg", InteractButton.image.sprite.name);

        InteractButton.onClick.Invoke();
        // 0.6 seconds of frames lets the pickup complete before held items and quest state are
        // checked.
        FrameLoop.Run(0.6f);

        Assert.True(Holds("OfficeKey"));
        Assert.False(Level["OfficeKey"].activeSelf);
        // Taking the key drops task 1 of chapter One, and the first child of the office door
        // becomes the only pointer target.
        Assert.False(HasTask(Task(Level.One, 1)));
        Assert.Equal(new[] { Level["OfficeDoor"].transform.GetChild(0).gameObject }, Targets);
        NoErrors();
    }

    [Fact]
    public void ATapPicksUpWithinReachAndNothingIsOfferedBeyondIt()
    {
        StartLevel();
        WakeUp();
        // Taps are aimed at the screen centre, where Face leaves the chosen object.
        var center = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        Face("BronzeKey");
        // Moving the player 2 units along -z after facing puts the key out of reach in this scene,
        // so the tap must neither show the interact button nor pick the key up.
        Level.Player.transform.position -= new Vector3(0, 0, 2);
        FrameLoop.Touch(center);
        FrameLoop.Frames(2);
        Assert.False(InteractButton.gameObject.activeSelf);
        Assert.False(Holds("BronzeKey"));

        // Facing the key again brings it back within reach, and the same centre tap now picks it
        // up.
        Face("BronzeKey");
        FrameLoop.Touch(center);
        FrameLoop.Run(0.6f);
        Assert.True(Holds("BronzeKey"));
    }

    [Fact]
    public void AnInventoryItemIsInspectedWhilePausedWithItsCodeFiller()
    {
        StartLevel();
        WakeUp();
        Interact("PasswordPart1");
        var slot = Get<Transform>(Level.Inventory, "_inventoryItemsParent").GetChild(0).GetComponent<Button>();

        slot.onClick.Invoke();

        Assert.True(Level.Description.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // The description shows the first 3 characters of the generated code; for example, a code
        // of 123456 gives "Code part: 123".
        Assert.Equal("Code part: " + Level.Code.GeneratedCode.Substring(0, 3), Get<Text>(Level.Description, "_descriptionTxt").text);
        var place = Get<Transform>(Level.Description, "_gameObjectPlace");
        // A copy of the item is shown under _gameObjectPlace while the description is open and is
        // removed on cancel, so the child count goes from 1 to 0.
        Assert.Equal(1, place.childCount);
        Assert.True(place.GetChild(0).gameObject.activeSelf);

        Get<Button>(Level.Description, "_cancelBtn").onClick.Invoke();
        // One frame is run after cancelling so that removing the shown copy and restoring the time
        // scale both take effect before the checks.
        FrameLoop.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Level.Description.gameObject.activeSelf);
        Assert.Equal(0, place.childCount);
        NoErrors();
    }

    [Fact]
    public void ADoorOpensWithItsKeyAndWithoutItShowsTheKeyAndTheLockedVoice()
    {
        StartLevel();
        WakeUp();
        var door = Level["OfficeDoor"].GetComponent<InvolveDoor>();

        Interact("OfficeDoor");
        // Without the key the door stays shut, the needed-key sprite is shown and the English
        // locked voice line plays.
        Assert.False(door.IsOpened);
        var necessary = Get<SpriteAnimationController>(Level.Screen, "_necessary");
        Assert.True(necessary.gameObject.activeSelf);
        Assert.Equal("OfficeKeyNeeded", necessary.GetComponent<Image>().sprite.name);
        Assert.Equal("locked-en", Voice.clip.name);

        Interact("OfficeKey");
        Interact("OfficeDoor");
        // With the key held, one second gives the door time to open; the lock is then gone and the
        // key has been used up.
        FrameLoop.Run(1f);

        Assert.True(door.IsOpened);
        Assert.False(door.HaveLock);
        Assert.False(Holds("OfficeKey"));
        // After the door opens, tasks 0 and 2 of chapter One are present, while task 1 was already
        // dropped when the key was picked up.
        Assert.True(HasTask(Task(Level.One, 0)));
        Assert.True(HasTask(Task(Level.One, 2)));
        Assert.True(Completed(AchievementID.WhoHere));
        NoErrors();
    }

    [Fact]
    public void ObstaclesGiveWayToTheirItemAndAJammedDoorStaysShut()
    {
        Done("ChapterOne", "ChapterTwo");
        StartLevel();
        WakeUp();

        Interact("Crowbar");
        Interact("Boards");
        // The boards' collider is switched off at once, and the object itself is gone after one
        // second; == null uses Unity's overloaded equality, which is true once the object is
        // destroyed.
        Assert.False(Level["Boards"].GetComponent<Collider>().enabled);
        FrameLoop.Run(1f);
        Assert.True(Level["Boards"] == null);
        Assert.True(Holds("Crowbar"));
        Assert.True(Completed(AchievementID.MrFreeman));

        Interact("Stump");
        // The stump disappears in the same call, with no frames needed.
        Assert.True(Level["Stump"] == null);

        Interact("JamDoorFour");
        Assert.False(Level["JamDoorFour"].GetComponent<InvolveDoor>().IsOpened);
        Assert.Equal("stuck-en", Voice.clip.name);
        NoErrors();
    }

    [Fact]
    public void TheCodeFromTheNoteOpensTheCodeLockAndAWrongCodeDoesNot()
    {
        StartLevel();
        WakeUp();
        // The code is read before the note is opened, so the note text can be compared with it
        // exactly.
        var code = Level.Code.GeneratedCode;
        var codeText = Get<TMPro.TextMeshProUGUI>(Level.CodeLock, "codeText");
        var door = Level["CodeDoor"].GetComponent<InvolveDoor>();

        Interact("CodeNote");
        Assert.True(Get<GameObject>(Level.Note, "screen").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("The code is " + code, Get<TMPro.TextMeshProUGUI>(Level.Note, "text").text);
        Get<Button>(Level.Note, "exitButton").onClick.Invoke();
        Assert.Equal(1, Time.timeScale);

        Interact("PasswordPart1");
        Interact("PasswordPart2");
        // Holding both password parts replaces them with a single FullNote item.
        Assert.True(Holds("FullNote"));
        Assert.False(Holds("PasswordPart1"));

        EnterCode("999999");
        Assert.False(door.IsOpened);
        // A wrong code leaves the door shut, clears the entry field and keeps the note.
        Assert.Equal(string.Empty, codeText.text);
        Assert.True(Holds("FullNote"));

        EnterCode(code);
        Assert.True(door.IsOpened);
        // The right code opens the door and uses up the note.
        Assert.False(Holds("FullNote"));

        EnterCode("123456");
        // Once the door is open, a further wrong entry leaves "Error" in the field instead of
        // clearing it as the first wrong entry did.
        Assert.Equal("Error", codeText.text);
        NoErrors();
    }

    [Fact]
    public void HidingLimitsTheViewCountsTheHidingPlaceAndTheUnhideButtonLeaves()
    {
        Done("ChapterOne");
        StartLevel();
        WakeUp();
        var bed = Level["Bed"].GetComponent<HideComponent>();
        Face("Bed");
        Assert.Equal("_hideBtnImg", InteractButton.image.sprite.name);

        Interact("Bed");
        Assert.Same(bed, Level.Player.HidenObject);
        // Hiding moves the player to the hiding place's inner point and counts one use toward
        // InvisibleMan; the button then switches to the unhide sprite.
        Assert.Equal(bed.HideInPoint.position, Level.Player.transform.position);
        Assert.True(PlayerPrefs.HasKey("Bad"));
        Assert.Equal(1, Progress(AchievementID.InvisibleMan));
        Assert.Equal("_unHideBtnImg", InteractButton.image.sprite.name);

        Look(50, 0);
        FrameLoop.Run(2f);
        Level.Touchpad.OnPointerUp(null);
        // Unhindered, a drag of 50 for two seconds would turn far more than 30 degrees; ending at
        // about 30 degrees of yaw shows that the view is limited while hidden.
        Assert.InRange(Level.Player.transform.eulerAngles.y, 29f, 31f);

        InteractButton.onClick.Invoke();
        FrameLoop.Frame();
        Assert.Null(Level.Player.HidenObject);
        // The same interact button unhides the player and places it at the hiding place's outer
        // point.
        Assert.Equal(bed.HideOutPoint.position, Level.Player.transform.position);
        NoErrors();
    }

    [Fact]
    public void LeavingAHidingPlaceNextToTheEnemyIsDeadly()
    {
        Done("ChapterOne");
        StartLevel();
        WakeUp();
        Interact("Bed");
        Level.Enemy.ChangePosition(Level.Player.transform);
        // The enemy is moved next to the hidden player, 2 units along x, before the player tries
        // to leave.
        Level.Enemy.transform.position = Level.Player.transform.position + new Vector3(2, 0, 0);

        InteractButton.onClick.Invoke();
        FrameLoop.Run(3f);

        // The player is killed instead of leaving: HidenObject is still set, the controller is
        // disabled and the game over screen is active.
        Assert.NotNull(Level.Player.HidenObject);
        Assert.False(Level.Player.GetComponent<FirstPersonController>().enabled);
        Assert.True(Get<GameObject>(Level.GameOver, "_screen").activeSelf);
    }

    [Fact]
    public void ABookIsReadWhilePausedAndCountedAndAnInscriptionFollowsTheLanguage()
    {
        StartLevel();
        WakeUp();
        var inscription = Level["Inscription"].GetComponent<SpriteRenderer>();
        // The inscription starts with the English sprite.
        Assert.Equal("inscription-en", inscription.sprite.name);

        Interact("Book");

        Assert.True(Get<GameObject>(Level.Book, "_screen").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Left page", Get<Text>(Level.Book, "_leftPage").text);
        Assert.True(Completed(AchievementID.Literatemonster));
        Assert.Equal(1, Progress(AchievementID.Pinkerton));
        // While the book is open, its collider is switched off, and it is switched back on when
        // the book is closed.
        Assert.False(Level["Book"].GetComponent<Collider>().enabled);

        Get<Button>(Level.Book, "_backBtn1").onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        Assert.True(Level["Book"].GetComponent<Collider>().enabled);

        Localization.Instance.ChangeLanguage(false);
        // Switching the language swaps the inscription sprite at once, with no frames needed.
        Assert.Equal("inscription-ru", inscription.sprite.name);
        NoErrors();
    }

    [Fact]
    public void TheLampNeedsKeroseneThenSwitchesOnAndOff()
    {
        Done("ChapterOne", "ChapterTwo", "ChapterThree", "ChapterFourth");
        StartLevel();
        WakeUp();
        var lampButton = Get<Button>(Level.Screen, "_lampButton");
        var lamp = Get<GameObject>(Level.Player.GetComponent<PlayerAnimations>(), "_lamp");
        // With four chapters done, the lamp button is visible from the start.
        Assert.True(lampButton.gameObject.activeSelf);

        lampButton.onClick.Invoke();
        Assert.False(Level.Player.LampActivated);
        // Without kerosene, the lamp stays off and the screen shows the kerosene-needed sprite.
        Assert.Equal("KerosineNeeded", Get<SpriteAnimationController>(Level.Screen, "_necessary").GetComponent<Image>().sprite.name);

        Interact("Kerosene");
        // The listener is added after the failed attempt, and the nullable flag stays null until
        // the event fires, so only the switches made with kerosene are recorded.
        bool? changed = null;
        Level.Player.OnLampStateChanged += state => changed = state;
        lampButton.onClick.Invoke();
        Assert.True(Level.Player.LampActivated);
        Assert.True(lamp.activeSelf);
        Assert.True(changed);
        Assert.True(Get<Animator>(Level.Player.GetComponent<PlayerAnimations>(), "_leftHand").GetBool("Activate"));

        lampButton.onClick.Invoke();
        FrameLoop.Run(1f);
        // Switching off takes a second before the lamp object is hidden, and the event reports
        // false.
        Assert.False(Level.Player.LampActivated);
        Assert.False(lamp.activeSelf);
        Assert.False(changed);
        NoErrors();
    }

    [Fact]
    public void TheDiaryPausesAndItsHintPointsAtTheTargetUntilItIsTaken()
    {
        StartLevel();
        WakeUp();
        Get<Button>(Level.Screen, "_openTaskMangerButton").onClick.Invoke();
        Assert.Equal(0, Time.timeScale);
        Assert.True(PlayerPrefs.HasKey("OpenDiary"));
        var hint = Get<Button>(Level.Tasks, "_secondSightButton");
        // Opening the diary pauses the game, stores the OpenDiary key and leaves the hint button
        // usable.
        Assert.True(hint.enabled);

        hint.onClick.Invoke();
        FrameLoop.Frames(5);
        var pointers = Object.FindObjectOfType<PointersController>().transform;
        // Five frames after the hint is pressed, exactly one pointer exists under the
        // PointersController.
        Assert.Equal(1, pointers.childCount);
        Get<Button>(Level.Tasks, "_backButton").onClick.Invoke();
        Assert.Equal(1, Time.timeScale);

        Interact("OfficeKey");
        // Taking the key the hint pointed at removes the pointer.
        Assert.Equal(0, pointers.childCount);
        NoErrors();
    }
}
