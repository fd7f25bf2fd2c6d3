/*
 * Controls the win screen. Start makes each of the three restart buttons set
 * ComplexityController.Complexity to Normal, Hard or Insane and then raise OnRestartButtonClick.
 * Start also gives each button a click sound and hides the screen. Show requests an interstitial
 * ad, activates the screen and sets the buttons from the current difficulty and unlock flags.
 * LocalizationUpdate refreshes the localized sprites.
 */
using Ads;
using UnityEngine;
using UnityEngine.UI;

public class WinScreenUIController : MonoBehaviour
{
    [SerializeField]
    private Button _restartNormalButton;
    [SerializeField]
    private LocalizatedSprite _restartNormal;
    [SerializeField]
    private Button _restartHardButton;
    [SerializeField]
    private LocalizatedSprite _restartHard;
    [SerializeField]
    private Button _restartInsaneButton;
    [SerializeField]
    private LocalizatedSprite _restartInsane;
    [SerializeField]
    private LocalizatedSprite _restartInsaneLocked;
    [SerializeField]
    private Image _winImg;
    [SerializeField]
    private LocalizatedSprite _win;

    [SerializeField]
    private AudioClip _buttonClick;
    
    [SerializeField]
    private GameObject _screen;

    /// <summary>
    /// Raised after the difficulty is set, so handlers read the newly chosen
    /// ComplexityController.Complexity.
    /// </summary>
    public event System.Action OnRestartButtonClick;
    private void Start()
    {
        _restartNormalButton.onClick.AddListener(RestartNormal);
        _restartHardButton.onClick.AddListener(RestartHard);
        _restartInsaneButton.onClick.AddListener(RestartInsame);
        _restartNormalButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _restartHardButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _restartInsaneButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        // Runs after the wiring, so the screen stays hidden until Show is called.
        Hide();
    }

    /// <summary>
    /// Child 0 of each button marks the current difficulty: only the Hard marker is on for Hard,
    /// only the Insane marker for Insane, and none otherwise. Traced cases: Hard with HardUnlocked
    /// and without InsaneUnlocked takes the first branch, and Hard with InsaneUnlocked takes the
    /// second. Insane takes the third. Normal, or Hard with neither flag set, reaches the last
    /// branch with every button enabled.
    /// </summary>
    private void ChangeRestateButtonsStates()
    {
        Debug.Log(ComplexityController.Complexity + "   " + ComplexityController.HardUnlocked + "  " + ComplexityController.InsaneUnlocked);

        // This is the only case where the insane button is disabled. It applies after the first
        // win, which unlocked hard and set it, while insane is still locked.
        if (ComplexityController.Complexity == GameQuality.Hard && ComplexityController.HardUnlocked 
            && !ComplexityController.InsaneUnlocked)
        {
            // Setting enabled on the Button component turns off click handling while the button
            // stays visible.
            _restartNormalButton.enabled = true;
            _restartHardButton.enabled = true;
            _restartInsaneButton.enabled = false;

            _restartNormalButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartHardButton.transform.GetChild(0).gameObject.SetActive(true);
            _restartInsaneButton.transform.GetChild(0).gameObject.SetActive(false);

            // LocalizationUpdate never sets the insane button's sprite, so its locked or unlocked
            // sprite is chosen only here, when Show runs.
            _restartInsaneButton.image.sprite = _restartInsaneLocked.Sprite;
        }
        else if (ComplexityController.Complexity == GameQuality.Hard && ComplexityController.InsaneUnlocked)
        {
            _restartNormalButton.enabled = true;
            _restartHardButton.enabled = true;
            _restartInsaneButton.enabled = true;

            _restartNormalButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartHardButton.transform.GetChild(0).gameObject.SetActive(true);
            _restartInsaneButton.transform.GetChild(0).gameObject.SetActive(false);

            // Restores the unlocked sprite, which an earlier Show may have replaced with the
            // locked one.
            _restartInsaneButton.image.sprite = _restartInsane.Sprite;
        }
        else if (ComplexityController.Complexity == GameQuality.Insane)
        {
            _restartNormalButton.enabled = true;
            _restartHardButton.enabled = true;
            _restartInsaneButton.enabled = true;

            _restartNormalButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartHardButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartInsaneButton.transform.GetChild(0).gameObject.SetActive(true);

            _restartInsaneButton.image.sprite = _restartInsane.Sprite;
        }
        else
        {
            _restartNormalButton.enabled = true;
            _restartHardButton.enabled = true;
            _restartInsaneButton.enabled = true;

            _restartNormalButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartHardButton.transform.GetChild(0).gameObject.SetActive(false);
            _restartInsaneButton.transform.GetChild(0).gameObject.SetActive(false);

            _restartInsaneButton.image.sprite = _restartInsane.Sprite;
        }
    }

    private void InterstitialReady()
    {
        // The callback ignores its result argument and shows the interstitial.
        AdsSystem.Interstitial.Request(InterstitialIds.GameDoneID, result => { AdsSystem.Interstitial.Show(); }, null, null);
        
    }

    private void RestartHard()
    {
        ChangeGameQuality(GameQuality.Hard);
        if (OnRestartButtonClick != null) OnRestartButtonClick();
    }
    private void RestartInsame()
    {
        ChangeGameQuality(GameQuality.Insane);
        if (OnRestartButtonClick != null) OnRestartButtonClick();
    }
    private void RestartNormal()
    {
        ChangeGameQuality(GameQuality.Normal);
        if (OnRestartButtonClick != null) OnRestartButtonClick();
    }

    public void ChangeGameQuality(GameQuality gameQuality)
    {
        // Only stores the shared difficulty; the button states are refreshed on the next Show.
        ComplexityController.Complexity = gameQuality;
    }

    public void LocalizationUpdate()
    {
        // Refreshes the win image and the normal and hard buttons; the insane button's sprite is
        // left to ChangeRestateButtonsStates.
        _winImg.sprite = _win.Sprite;
        _restartNormalButton.image.sprite = _restartNormal.Sprite;
        _restartHardButton.image.sprite = _restartHard.Sprite;
    }

    public void Hide()
    {
        _screen.gameObject.SetActive(false);
    }

    public void Show()
    {
        InterstitialReady();
        _screen.gameObject.SetActive(true);
        ChangeRestateButtonsStates();
    }
}
