/*
 * Checks achievements, the save-file store and analytics, using the main menu and achievements
 * scenes set up in the constructor. Achievement progress is changed through AchievementsSystem,
 * then checked again after NewStart and read from the rows of the achievements list. StorageSystem
 * must write .dat files under GameData and read them back. It must give null for a name never
 * saved and throw SerializationException for the file written from the nested Foreign class. The
 * analytics test counts sessions over two boots and matches the log lines of the timed events.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Achievements;
using Achievements.UI;
using Analytics;
using Storage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Build;

public class AchievementsStorageAnalyticsTests : GameTest
{
    private readonly MenuScene _menu = new MenuScene();

    public AchievementsStorageAnalyticsTests()
    {
        Scene("MainMenu", _menu.Fill);
        Scene("Achievements", AchievementsScene.Fill);
    }

    /// <summary>
    /// Finds the one list row whose IdIos text equals the enum name; Single throws if no row or
    /// more than one row matches.
    /// </summary>
    private static AchievemenItem Row(AchievementID id) =>
        AchievementsScene.UI.GetComponentsInChildren<AchievemenItem>(true)
            .Single(r => r.AchievementAbout.IdIos == id.ToString());

    [Fact]
    public void AchievementProgressOnlyMovesForwardIsSavedAndShownAfterANewStart()
    {
        StartMenu();
        var ui = AchievementsScene.UI;
        Assert.False(ui.gameObject.activeSelf);
        Get<Button>(_menu.Menu, "_achivmentsButton").onClick.Invoke();
        Assert.True(ui.gameObject.activeSelf);
        // The list must hold one child per achievement, 22 in all, once the menu button has opened
        // it.
        Assert.Equal(22, Get<Transform>(ui, "_content").childCount);

        // Progress is set to 2 and then to 1, yet still reads 2 afterwards, so a lower value must
        // leave saved progress unchanged.
        AchievementsSystem.Instance.ChangeCompletness(AchievementID.InvisibleMan, 2);
        AchievementsSystem.Instance.ChangeCompletness(AchievementID.InvisibleMan, 1);
        AchievementsSystem.Instance.SetCompleted(AchievementID.FirstStep);
        Assert.Equal(2, AchievementsSystem.Instance.GetAchiementProgress(AchievementID.InvisibleMan));
        // The progress file is named after the achievement with an android_ prefix, unlike the
        // unprefixed item.dat that the storage test expects on WindowsPlayer.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData", "android_InvisibleMan.dat")));
        Get<Button>(ui, "_hideBtn").onClick.Invoke();
        Assert.False(ui.gameObject.activeSelf);

        NewStart();
        StartMenu();
        // After NewStart and a fresh menu start, the values must come from the saved files:
        // progress 2, FirstStep done and InvisibleMan not yet complete.
        Assert.Equal(2, AchievementsSystem.Instance.GetAchiementProgress(AchievementID.InvisibleMan));
        Assert.True(AchievementsSystem.Instance.GetAchiementCompletness(AchievementID.FirstStep));
        Assert.False(AchievementsSystem.Instance.GetAchiementCompletness(AchievementID.InvisibleMan));
        AchievementsSystem.Instance.ShownUI();
        // The row's slider shows the raw progress value of 2, and the completed FirstStep row must
        // show its icon in plain white.
        Assert.Equal(2f, Get<Slider>(Row(AchievementID.InvisibleMan), "_progrees").value);
        Assert.Equal(Color.white, Get<Image>(Row(AchievementID.FirstStep), "_icon").color);
        NoErrors();
    }

    /// <summary>
    /// A serializable class unknown to the store; saving it works, but reading that file back as
    /// ItemInfo must throw.
    /// </summary>
    [System.Serializable]
    private sealed class Foreign
    {
        public int Value = 7;
    }

    [Fact]
    public void SaveFilesReadBackAndRefuseForeignTypes()
    {
        Application.platform = RuntimePlatform.WindowsPlayer;
        var storage = StorageSystem.Instance;
        // Set writes the private _id field; reading the file back gives Id SkinThree, so the saved
        // field is the one Id reports.
        var info = Set(new ItemInfo(), "_id", ItemId.SkinThree);
        info.SetPurchased(true);

        storage.SaveToFile("item", info);
        // Written and read through IAchievementData; the read must give back Progress 0.5, the
        // second constructor argument.
        storage.SaveToFile<IAchievementData>("achievement", new AchievementData("id", 0.5, 1, false));
        storage.SaveToFile("forged", new Foreign());

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData", "item.dat")));
        var read = storage.GetFromFile<ItemInfo>("item");
        Assert.Equal(ItemId.SkinThree, read.Id);
        Assert.True(read.Purchased);
        Assert.Equal(0.5, storage.GetFromFile<IAchievementData>("achievement").Progress);
        // A name that was never saved gives null rather than an exception.
        Assert.Null(storage.GetFromFile<ItemInfo>("missing"));
        Assert.Throws<SerializationException>(() => storage.GetFromFile<ItemInfo>("forged"));
    }

    [Fact]
    public void AnalyticsCountSessionsKeepTheSessionTimeAndSendTimedEvents()
    {
        Boot();
        // The first boot counts as session 1 and must log the first-session start event.
        Assert.Equal(1, SessionController.GameSessionCount);
        Assert.True(Logged("AppsFlyer.trackEvent First Session - Start Game"));

        AnalyticsSystem.StartFirstSessionTimeEvent(EventName.FirstDead.ToString());
        AnalyticsSystem.StartSessionTimeEvent("ChapterOne: Complete", false, true);
        FrameLoop.Run(90f, 0.5f);
        // The same 1.5 shows up in three places: the stored session seconds, the "min:" field of
        // the first-session event and the value of the chapter event.
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("PreviousGameSessionSeconds"));
        AnalyticsSystem.EndFirstSessionTimeEvent(EventName.FirstDead.ToString());
        AnalyticsSystem.EndSessionTimeEvent("ChapterOne: Complete");
        AnalyticsSystem.SendEvent("Use", "Skin BTN");

        Assert.True(Logged("AppsFlyer.trackEvent First Session - FirstDead min: 1.5"));
        Assert.True(Logged("AppsFlyer.trackEvent ChapterOne: Complete - 1.5"));
        Assert.True(Logged("AppsFlyer.trackEvent Use - Skin BTN"));
        // Each timed event leaves a PlayerPrefs flag made of its name plus End or Start.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstDeadEnd"));
        Assert.Equal(1, PlayerPrefs.GetInt("ChapterOne: CompleteStart"));

        NewStart();
        Boot();
        Assert.Equal(2, SessionController.GameSessionCount);
        // The second boot reports the earlier session's number and its 1.5, and must not send the
        // first-session start event again.
        Assert.True(Logged("Left game session1, minutes: 1.5"));
        Assert.False(Logged("First Session - Start Game"));
        // In this second session the chapter event is started and ended again, but no log line may
        // appear for it; the first run left ChapterOne: CompleteStart at 1.
        AnalyticsSystem.StartSessionTimeEvent("ChapterOne: Complete", false, true);
        AnalyticsSystem.EndSessionTimeEvent("ChapterOne: Complete");
        FrameLoop.Run(1f);
        Assert.False(Logged("ChapterOne: Complete - "));
    }
}
