using UnityEngine;
using Scene;
using Scene.UI;


/// <summary>
/// Enabled after the loading screen's Awake, which sets up the fade and the event used here.
/// </summary>
[DefaultExecutionOrder(1)]
public class LoadingController : MonoBehaviour
{
    [SerializeField]
    private LodingScreenUIController _uiController;

    private LoadingScreen _loadingScreen;


    /// <summary>
    /// Every enable creates a new LoadingScreen, which starts loading the game level at once.
    /// </summary>
    private void OnEnable()
    {
        _loadingScreen = new LoadingScreen();
        _uiController.SceneLoadingFinishedEvent.AddListener(_loadingScreen.Hide);
        Debug.Log("Listener to scene load finish binded");
    }

    private void OnDisable()
    {
        _uiController.SceneLoadingFinishedEvent.RemoveListener(_loadingScreen.Hide);
    }
}
