using UnityEngine;
using Scene;
using Scene.UI;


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
}
