/*
 * Follows scene changes through the Loading scene, the scenes service and the menu buttons. Scene
 * state is checked with Loaded, and objects are read back after a given number of frames. Time
 * scale is checked because loading pauses the game and Continue resumes it. Other tests cover a
 * singleton that must come back after its scene unloads, achievement progress carried from the
 * level back to the menu, and a restart that asks first and then clears the chapter keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Build;

public class SceneFlowTests : LevelTest
{
    [Fact]
    public void TheLoadingScreenBringsTheGameLevelInAndLeavesOnContinue()
    {
        Boot();
        FrameLoop.Run(0.5f);
        SceneManager.LoadScene("Loading");
        FrameLoop.Frame();
        // The Loading scene pauses time from its first frame.
        Assert.Equal(0, Time.timeScale);

        var progress = new List<float>();
        // Runs up to 100 frames, recording the progress bar value each frame until the Continue
        // button appears.
        for (int i = 0; i < 100 && !Loading.Continue.gameObject.activeSelf; i++)
        {
            FrameLoop.Frame();
            progress.Add(Loading.ProgressBar.value);
        }

        Assert.True(Loaded("GameLevel"));
        // The bar runs from 0 to 100, and at least one value strictly between them shows that
        // progress was reported while loading.
        Assert.Contains(progress, p => p > 0 && p < 100);
        Assert.Equal(100, Loading.ProgressBar.value);
        Assert.True(Loading.Tap.gameObject.activeSelf);
        Assert.Equal("Tap to continue", Loading.Tap.text);

        Loading.Continue.onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        FrameLoop.Run(1f);
        // Continue restores time, and after a second the Loading scene is unloaded while GameLevel
        // stays loaded.
        Assert.False(Loaded("Loading"));
        Assert.True(Loaded("GameLevel"));

        var taskLines = Get<Transform>(Level.Tasks, "_questTextParent");
        Assert.NotEqual(0, taskLines.childCount);
        // The quest lines and the player skin are created in the GameLevel scene itself, not in
        // the Loading scene.
        Assert.Equal("GameLevel", taskLines.GetChild(0).gameObject.scene.name);
        Assert.Equal("GameLevel", Level.Skins.transform.GetChild(0).gameObject.scene.name);
        NoErrors();
    }

    [Fact]
    public void ScenesServiceRunsItsCallbacksAfterTheSceneEvents()
    {
        Boot();
        FrameLoop.Run(0.5f);
        var first = Object.FindObjectOfType<MainMenuUIController>();
        Assert.NotNull(first);
        var seen = new List<string>();

        global::Scene.ScenesService.ReLoadScene(global::Scene.ScenesName.MainMenu, null, () =>
            seen.Add("reloaded " + (Object.FindObjectOfType<MainMenuUIController>() != null)));
        FrameLoop.Frames(6);
        // The unload callback must see MainMenu already gone.
        global::Scene.ScenesService.UnLoadScene(global::Scene.ScenesName.MainMenu, null, () => seen.Add("unloaded " + !Loaded("MainMenu")));
        FrameLoop.Frames(2);
        global::Scene.ScenesService.LoadScene(global::Scene.ScenesName.MainMenu, null, () =>
        {
            seen.Add("loaded " + Loaded("MainMenu"));
            // A load started from inside another load's callback, for a scene that is already
            // loaded, must still report back.
            global::Scene.ScenesService.LoadScene(global::Scene.ScenesName.MainMenu, null, () => seen.Add("loaded again"));
        });
        FrameLoop.Frames(10);

        Assert.Equal(new[] { "reloaded True", "unloaded True", "loaded True", "loaded again" }, seen);
        // The controller found before the reload was destroyed by it.
        Assert.True(first == null);
        NoErrors();
    }

    [Fact]
    public void ASingletonPlacedInASceneIsMadeAgainAfterThatSceneGoes()
    {
        var placed = new GameObject("Vibrate").AddComponent<VibrateController>();
        // A singleton placed in the scene by hand becomes the Instance.
        Assert.Same(placed, VibrateController.Instance);

        SceneManager.LoadScene("Empty");
        FrameLoop.Frame();

        Assert.True(placed == null);
        // After the scene holding it unloads, the placed object is destroyed, yet Instance is not
        // null, so a new one has been made.
        Assert.True(VibrateController.Instance != null);
    }

    [Fact]
    public void TheMainMenuButtonInTheGameGoesBackToTheMenu()
    {
        StartLevel();
        Get<Button>(Level.Options, "_mainMenuBtn").onClick.Invoke();
        FrameLoop.Frames(5);

        Assert.True(Loaded("MainMenu"));
        Assert.False(Loaded("GameLevel"));
        NoErrors();
    }

    [Fact]
    public void AfterTripsToTheLevelAndBackTheAchievementsListOpensWithTheProgressMadeThere()
    {
        Done("ChapterOne");
        StartLevel();
        var places = new[] { "Bed", "Shelf" };
        // Two trips, hiding in the Bed and then in the Shelf, so InvisibleMan progress read in the
        // menu must be 1 and then 2.
        for (int trip = 1; trip <= places.Length; trip++)
        {
            if (trip > 1) EnterLevel();
            WakeUp();
            Interact(places[trip - 1]);
            // The interact button unhides the player before it returns to the menu.
            InteractButton.onClick.Invoke();
            Get<Button>(Level.Options, "_mainMenuBtn").onClick.Invoke();
            FrameLoop.Frames(5);

            Get<Button>(Menu.Menu, "_achivmentsButton").onClick.Invoke();
            var ui = AchievementsScene.UI;
            Assert.True(ui && ui.gameObject.activeSelf);
            var row = ui.GetComponentsInChildren<Achievements.UI.AchievemenItem>().Single(r => r.AchievementAbout.IdIos == "InvisibleMan");
            Assert.Equal(trip, Get<Slider>(row, "_progrees").value);
            Get<Button>(ui, "_hideBtn").onClick.Invoke();
            Assert.False(ui.gameObject.activeSelf);
        }
        NoErrors();
    }

    [Fact]
    public void ARestartAfterChapterOneAsksFirstThenResetsTheQuests()
    {
        PlayerPrefs.SetString("ChapterOne", "Done");
        // An empty ShownChaperBtn value is enough to create the key, which the restart must then
        // delete.
        PlayerPrefs.SetString("ShownChaperBtn", "");
        StartLevel();

        Get<Button>(Level.GameOver, "_restartGameButton").onClick.Invoke();
        Assert.True(Level.ExitPopup.gameObject.activeSelf);
        // The restart first asks through the exit popup, and the chapter key is still kept at that
        // point.
        Assert.True(PlayerPrefs.HasKey("ChapterOne"));
        Get<Button>(Level.ExitPopup, "_yesBtn").onClick.Invoke();
        FrameLoop.Frame();

        Assert.False(PlayerPrefs.HasKey("ChapterOne"));
        Assert.False(PlayerPrefs.HasKey("ShownChaperBtn"));
        Assert.True(Loaded("Loading"));
        Assert.False(Loaded("GameLevel"));
        // Confirming deletes both keys, goes to the Loading scene and logs the restart event.
        Assert.True(Logged("AppsFlyer.trackEvent ChapterTwo - _Restart"));
    }
}
