using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Tests that play in the game level: the app starts, the Loading scene brings the level in, and the player
/// acts through the game screen's interact button.
/// </summary>
public abstract class LevelTest : GameTest
{
    internal readonly MenuScene Menu = new MenuScene();
    internal readonly Level Level = new Level();
    internal readonly LoadingScene Loading = new LoadingScene();

    protected LevelTest()
    {
        Scene("MainMenu", Menu.Fill);
        Scene("Loading", Loading.Fill);
        Scene("GameLevel", Level.Fill);
        Scene("Achievements", AchievementsScene.Fill);
    }

    /// <summary>Boots to the menu, loads the level through the Loading scene as the menu does, and taps to
    /// continue.</summary>
    protected void StartLevel()
    {
        Boot();
        FrameLoop.Run(0.5f);
        EnterLevel();
    }

    /// <summary>Loads the level through the Loading scene and taps to continue.</summary>
    protected void EnterLevel()
    {
        SceneManager.LoadScene("Loading");
        FrameLoop.Frame();
        NoErrors();
        for (int i = 0; i < 300 && !Loading.Continue.gameObject.activeSelf; i++) { FrameLoop.Frame(); NoErrors(); }
        Loading.Continue.onClick.Invoke();
        FrameLoop.Run(1f);
    }

    protected void StartChapterThree()
    {
        Done("ChapterOne", "ChapterTwo");
        StartLevel();
        WakeUp();
    }

    /// <summary>The wake-up clip's last event, which gives the controls back.</summary>
    protected void WakeUp()
    {
        Level.Player.GetComponent<PlayerAnimationEvent>().PlayerEndWayToTable();
        FrameLoop.Frame();
    }

    protected Button InteractButton => Get<Button>(Level.Screen, "_interactButton");

    /// <summary>Stands the player in front of the thing, looking at it.</summary>
    protected void Face(string name)
    {
        var target = Level[name].transform.position;
        var player = Level.Player.transform;
        player.rotation = Quaternion.identity;
        Level.Camera.transform.localRotation = Quaternion.identity;
        player.position = target - new Vector3(0, 0.6f, 1.2f);
        FrameLoop.Frame();
    }

    /// <summary>Looks at the thing and presses the interact button.</summary>
    protected void Interact(string name)
    {
        Face(name);
        InteractButton.onClick.Invoke();
        FrameLoop.Run(0.6f);
    }

    /// <summary>Walks the player into a trigger.</summary>
    protected void Enter(string name)
    {
        Level.Player.transform.position = Level[name].transform.position;
        FrameLoop.Frames(2);
    }

    /// <summary>Marks these chapters as done, so the level starts at the next one.</summary>
    protected static void Done(params string[] chapters)
    {
        foreach (var chapter in chapters) PlayerPrefs.SetString(chapter, "Done");
    }

    /// <summary>Drags the move joystick by this tilt (full tilt is 1).</summary>
    protected void Move(float x, float y) =>
        Level.Joystick.OnDrag(new UnityEngine.EventSystems.PointerEventData { position = (Vector2)Level.Joystick.transform.position + new Vector2(x, y) * Level.Joystick.MovementRange });

    protected void Look(float x, float y) =>
        Level.Touchpad.OnDrag(new UnityEngine.EventSystems.PointerEventData { delta = new Vector2(x, y) });

    protected bool Holds(string name) =>
        Level.Inventory.HasItemInInventory(Level[name].GetComponent<PickUpComponent>().Item);

    protected static bool Completed(Achievements.AchievementID id) =>
        Achievements.AchievementsSystem.Instance.GetAchiementCompletness(id);

    protected static double Progress(Achievements.AchievementID id) =>
        Achievements.AchievementsSystem.Instance.GetAchiementProgress(id);

    protected bool HasTask(LocalizatedText text) =>
        Get<System.Collections.Generic.Dictionary<Text, LocalizatedText>>(Level.Tasks, "_questTexts").ContainsValue(text);

    protected LocalizatedText Task(QuestSystems.Quest quest, int index) =>
        Get<System.Collections.Generic.List<LocalizatedText>>(quest, "_taskTexts")[index];

    protected System.Collections.Generic.List<GameObject> Targets => Level.Quests.CurrentQuest.CurrentFindingObjs;

    protected bool HasTask(QuestSystems.Quest quest, int index) => HasTask(Task(quest, index));

    protected void AssertTargets(params string[] names) =>
        Xunit.Assert.Equal(names, System.Linq.Enumerable.Select(Targets, t => t.name));

    /// <summary>Types the code on the keypad, one key after another.</summary>
    protected void EnterCode(string code)
    {
        foreach (var digit in code) Interact("Key" + digit);
    }

    protected void CloseDiary() => Get<Button>(Level.Tasks, "_backButton").onClick.Invoke();
}
