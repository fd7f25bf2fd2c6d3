/*
 * The startup entry point. It clears the rating flag, loads the main menu, creates the AdMob
 * controller and hands it to both ad systems, then starts analytics and purchasing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationStartPoint : MonoBehaviour
{
    private void Awake()
    {
        DataUpdate();

        // LoadScene finishes on a later frame, so FindObjectOfType below still searches the scene
        // that is currently loaded.
        SceneManager.LoadScene(Scene.ScenesName.MainMenu.ToString());
        
        Ads.AdMobController admobController = gameObject.AddComponent<Ads.AdMobController>();

        Ads.AdSystemFixed adSystem = FindObjectOfType<Ads.AdSystemFixed>();
        Ads.AdsSystem.Init(admobController);
        adSystem.Init(admobController);

        Analytics.AnalyticsSystem.Init(new Analytics.AppFlyerController());
        CrossSceneSingelton<Purchasing>.Instance.Init();
    }

    private void DataUpdate()
    {
        PlayerPrefs.DeleteKey("RateShown");
    }
}
