/*
 * Runs the game-over screen: a delayed blood animation followed by the panel with a restart-game
 * button and a restart-chapter button. The chapter button is split into a Button that takes clicks
 * and an Image that shows a localized active or inactive sprite. ActivateAdButton and
 * DeactivateAdButton switch it between those states, showing a loading object while it is
 * inactive. Clicks are passed on only through the two events, which outside code must subscribe
 * to.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameOverScreenUIController : MonoBehaviour
{
    [SerializeField]
    private Button _restartGameButton;
    [SerializeField]
    private Button _restartChapterButtonStump;
    /// <summary>
    /// The Image shows the chapter button's look, while _restartChapterButtonStump receives its
    /// clicks.
    /// </summary>
    [SerializeField]
    private Image _restartChapterButton;

    [SerializeField]
    private LocalizatedSprite _restartChapterDeactivate;
    [SerializeField]
    private LocalizatedSprite _restartChapterActive;
    /// <summary>
    /// Remembers the chapter button state so that LocalizationUpdate can pick the matching sprite
    /// after a language change.
    /// </summary>
    private bool _restartChapterBtnActive;

    public event Action OnRestartGameButtonClick;
    public event Action OnRestartChapterButtonClick;

    [SerializeField]
    private GameObject _screen;
    [SerializeField]
    private GameObject _loadingGo;
    [SerializeField]
    private Image _dieImg;
    [SerializeField]
    private LocalizatedSprite _die;
    [SerializeField]
    private SpriteAnimationController _bloodAnim;
    [SerializeField]
    private AudioClip _buttonClick;

    private void Awake()
    {
        _restartGameButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        // The click sound goes on the chapter button's Image object, not on the Button that
        // handles the click.
        _restartChapterButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _restartGameButton.onClick.AddListener(RestartGame);
        _restartChapterButtonStump.onClick.AddListener(RestartChapter);

        // The screen starts hidden and the chapter button inactive until ActivateAdButton is
        // called.
        Hide();
        DeactivateAdButton();
    }

    public void LocalizationUpdate()
    {
        // Re-reads the localized sprites; call it after a language change, since nothing here
        // listens for one.
        _dieImg.sprite = _die.Sprite;
        _restartChapterButton.sprite = _restartChapterBtnActive ? _restartChapterActive.Sprite : _restartChapterDeactivate.Sprite;
    }

    public void ActivateAdButton()
    {
        _restartChapterBtnActive = true;
        // Enabling the Button component is what makes the chapter button clickable; its object
        // stays active.
        _restartChapterButtonStump.enabled = true;
        _restartChapterButton.sprite = _restartChapterActive.Sprite;
        _restartChapterButton.GetComponent<Animator>().enabled = true;
        // The first child of the chapter image is shown only while the button is active.
        _restartChapterButton.transform.GetChild(0).gameObject.SetActive(true);
        _loadingGo.SetActive(false);
    }

    public void DeactivateAdButton()
    {
        _restartChapterBtnActive = false;
        _restartChapterButtonStump.enabled = false;
        _restartChapterButton.sprite = _restartChapterDeactivate.Sprite;
        _restartChapterButton.GetComponent<Animator>().enabled = false;
        _restartChapterButton.transform.GetChild(0).gameObject.SetActive(false);
        _loadingGo.SetActive(true);
    }

    private void OnEnable()
    {
    }

    public void EnabledAdButton(bool enable)
    {
        // Hides or shows both halves of the chapter button together, separate from its active
        // state.
        _restartChapterButtonStump.gameObject.SetActive(enable);
        _restartChapterButton.gameObject.SetActive(enable);
    }

    private void RestartGame()
    {
        OnRestartGameButtonClick?.Invoke();
    }

    private void RestartChapter()
    {
        OnRestartChapterButtonClick?.Invoke();
    }

    public void ShowWithBlood()
    {
        // The chapter button appears only once the ShownChaperBtn key exists in PlayerPrefs.
        EnabledAdButton(PlayerPrefs.HasKey("ShownChaperBtn"));
        StartCoroutine(ShownBloodCorutine());
    }

    /// <summary>
    /// Timeline: 1 s of nothing, then the blood animation starts, and 1 s later the panel appears,
    /// 2 s after the call; these waits use scaled time.
    /// </summary>
    public IEnumerator ShownBloodCorutine()
    {
        yield return new WaitForSeconds(1f);
        _bloodAnim.gameObject.SetActive(true);
        _bloodAnim.Play();
        yield return new WaitForSeconds(1f);
        _screen.gameObject.SetActive(true);
    }

    public void Hide()
    {
        _bloodAnim.gameObject.SetActive(false);
        _screen.gameObject.SetActive(false);
    }
}
