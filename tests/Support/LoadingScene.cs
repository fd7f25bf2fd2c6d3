/*
 * Builds the Loading scene in code. A root holds a LoadingController and the loading screen
 * controller. The screen's progress bar, continue button, loading image and tap text are made as
 * its children and set into its fields, and the screen is then handed to the controller.
 */
using Scene.UI;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The Loading scene: its controller and the loading screen with the progress bar and "tap to continue".
/// </summary>
internal sealed class LoadingScene
{
    public LodingScreenUIController Screen;
    public Slider ProgressBar;
    public Button Continue;
    public Text Tap;

    public void Fill()
    {
        var root = Root("Loading");
        var controller = Add<LoadingController>(root, "LoadingController");
        Screen = Add<LodingScreenUIController>(root, "LoadingScreen");
        ProgressBar = Add<Slider>(Screen.gameObject, "Progress");
        // A Slider runs from 0 to 1 by default, so the top is raised to 100 and the bar spans 0 to
        // 100.
        ProgressBar.maxValue = 100;
        Continue = Button(Screen.gameObject, "Continue");
        Tap = Add<Text>(Screen.gameObject, "Tap");
        Set(Screen, "_progressBar", ProgressBar);
        Set(Screen, "_continueBtn", Continue);
        Set(Screen, "_loadingImg", Child(Screen.gameObject, "LoadingImage"));
        Set(Screen, "_tapTxt", Tap);
        Set(Screen, "_tapLocalizated", Text("Tap to continue", "Нажмите, чтобы продолжить"));
        Set(controller, "_uiController", Screen);
        // Activation comes after every field is assigned, so a component that wakes on activation
        // finds its references in place.
        root.SetActive(true);
    }
}
