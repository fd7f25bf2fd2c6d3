/*
 * Drives the in-game HUD. Its button clicks become C# events for other code to handle, and its
 * methods show or hide the interact, lamp, save-indicator, help, message and hint elements. Three
 * coroutine fields each hold the running timer of one timed element, so starting that element
 * again stops the old timer first and only the newest one ends it. OnPlayerHide puts the HUD in a
 * reduced mode by dropping lamp listeners and hiding movement and noise display, and
 * OnPlayerUnHide reverses it.
 */
using System;
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class GameScreenUIController : MonoBehaviour
{
    [SerializeField] private Button _interactButton;
    [SerializeField] private Button _lampButton;
    [SerializeField] private Button _optionsButton;
    [SerializeField] private Animator _noizeIndicator;
    [SerializeField] private SpriteAnimationController _necessary;
    [SerializeField] private Button _openTaskMangerButton;
    [SerializeField] private GameObject _moveControle;
    [SerializeField] private Image _rotateControle;
    [SerializeField] private Text _saveIndecator;
    [SerializeField] private GameObject _helpPopup;
    [SerializeField] private Text _popupText;
    [SerializeField] private Sprite _lampEnableImg;
    [SerializeField] private Sprite _lampDisableImg;
    [SerializeField] private Sprite _pickUpBtnImg;
    [SerializeField] private Sprite _actionBtnImg;
    [SerializeField] private Sprite _hideBtnImg;
    [SerializeField] private Sprite _unHideBtnImg;
    [SerializeField] private Text _massageText;
    [SerializeField] private GameObject _screen;
    [SerializeField] private AudioClip _buttonClick;
    
    /// <summary>
    /// Kept so a new request can stop the pending auto-hide, and so HideSaveIndecator can stop it
    /// and a late timer cannot hide a freshly shown indicator.
    /// </summary>
    private IEnumerator _saveIndecatorCorutine;
    private IEnumerator _massageCorutine;
    private IEnumerator _necessaryCorutine;
    
    public event Action OnInteractButtonClick;
    public event Action OnLampButtonClick;
    public event Action OnTaskMangeButtonClick;
    public event Action OnOptionsButtonClick;

    /// <summary>
    /// Wires the button listeners and sets the start state, with the hint image, interact button,
    /// message text and save indicator all hidden.
    /// </summary>
    private void Awake()
    {
        _optionsButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        _openTaskMangerButton.gameObject.AddComponent<UIClickAudio>().AddClip(_buttonClick);
        
        _interactButton.onClick.AddListener(OnInteract);
        _openTaskMangerButton.onClick.AddListener(OpenQuestManager);
        _lampButton.onClick.AddListener(OnLampButton);
        _optionsButton.onClick.AddListener(OpenOptions);

        _necessary.gameObject.SetActive(false);

        HideInteractButton();
        _massageText.gameObject.SetActive(false);
        
        HideSaveIndecator();
    }

    private void OpenOptions()
    {
        OnOptionsButtonClick?.Invoke();
    }

    /// <summary>
    /// With autoDeactivate the indicator hides again after time seconds. For example
    /// ShowSaveIndecator(true, 2) hides it 2 scaled seconds later, and a second such call inside
    /// that window restarts the 2-second count. Without autoDeactivate no new timer is set, but a
    /// timer still pending from an earlier call keeps running.
    /// </summary>
    public void ShowSaveIndecator(bool autoDeactivate = false, float time = 0)
    {
        _saveIndecator.gameObject.SetActive(true);

        if (autoDeactivate)
        {
            if (_saveIndecatorCorutine != null)
            {
                StopCoroutine(_saveIndecatorCorutine);
            }

            _saveIndecatorCorutine = Delay(time, () =>
            {
                HideSaveIndecator();
            });
            
            StartCoroutine(_saveIndecatorCorutine);
        }
    }
    
    public void HideSaveIndecator()
    {
        if (_saveIndecatorCorutine != null)
        {
            StopCoroutine(_saveIndecatorCorutine);
        }
        
        _saveIndecator.gameObject.SetActive(false);
    }

    public void Show()
    {
        _screen.gameObject.SetActive(true);
    }

    /// <summary>
    /// Visibility and text are set together, and the text is written even when hiding.
    /// </summary>
    public void EnableHelp(bool enable, string text)
    {
        _helpPopup.SetActive(enable);

        _popupText.text = text;
    }

    public void Hide()
    {
        _screen.gameObject.SetActive(false);
    }
    
    private void OpenQuestManager()
    {
        OnTaskMangeButtonClick?.Invoke();
    }

    private void OnInteract()
    {
        OnInteractButtonClick?.Invoke();
    }

    private void OnLampButton()
    {
        OnLampButtonClick?.Invoke();
    }

    public void ChangeLightButton(bool enable)
    {
        if (!enable)
        {
            _lampButton.image.sprite = _lampEnableImg;
        }
        else
        {
            _lampButton.image.sprite = _lampDisableImg;
        }
    }

    /// <summary>
    /// Removes every listener on the lamp button, so lamp clicks do nothing while hidden.
    /// OnPlayerUnHide re-adds only OnLampButton, so the two must be called as a pair.
    /// </summary>
    public void OnPlayerHide()
    {
        _lampButton.onClick.RemoveAllListeners();
        _moveControle.SetActive(false);
        _noizeIndicator.gameObject.SetActive(false);
    }

    public void OnPlayerUnHide()
    {
        _noizeIndicator.gameObject.SetActive(true);
        _lampButton.onClick.AddListener(OnLampButton);
        _moveControle.SetActive(true);
    }
    
    public void AnimateNoizeIndicator()
    {
        // Fires the Animator trigger named Noize, so the Animator controller must define that
        // trigger.
        _noizeIndicator.SetTrigger("Noize");
    }

    /// <summary>
    /// Every Shown*Button method routes here with its own sprite, so the one interact button
    /// changes its face with the context while clicks still raise the same OnInteractButtonClick.
    /// </summary>
    public void ShownInteractButton(Sprite interactionButton)
    {
        _interactButton.gameObject.SetActive(true);
        _interactButton.image.sprite = interactionButton;
    }

    public void ShownActionButton()
    {
        ShownInteractButton(_actionBtnImg);
    }

    public void ShownPickUpButton()
    {
        ShownInteractButton(_pickUpBtnImg);    
    }
    
    public void ShownHideButton()
    {
        ShownInteractButton(_hideBtnImg);
    }
    
    public void ShownUnHideButton()
    {
        ShownInteractButton(_unHideBtnImg);
    }
    
    public void HideInteractButton()
    {
        _interactButton.gameObject.SetActive(false);
    }

    public void ShownLampButton()
    {
        _lampButton.gameObject.SetActive(true);
    }

    public void HideLampButton()
    {
        _lampButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any message already running is stopped and replaced, so only the newest one is shown. Its
    /// visible time is fixed at 2 seconds by the call below.
    /// </summary>
    public void ShownMassage(string text, float preDelay = 0)
    {
        if (_massageCorutine != null)
        {
            StopCoroutine(_massageCorutine);
        }
        
        _massageCorutine = ShownMassageDelayed(2, text, preDelay);
        StartCoroutine(_massageCorutine);
    }

    /// <summary>
    /// After preDelay, the text is shown and faded in, stays for time seconds, fades out, then
    /// waits 1.5 seconds before deactivating. With time 2 it is gone 3.5 seconds after it appears.
    /// WaitForSeconds uses scaled time, so the sequence stalls while Time.timeScale is 0.
    /// </summary>
    private IEnumerator ShownMassageDelayed(float time, string text, float preDelay)
    {
        yield return new WaitForSeconds(preDelay);
        
        _massageText.gameObject.SetActive(true);
        
        _massageText.text = text;

        _massageText.GetComponent<FadeImage>().In(1, null);

        yield return new WaitForSeconds(time);

        _massageText.GetComponent<FadeImage>().Out(1, null);

        yield return new WaitForSeconds(1.5f);

        _massageText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call restarts the hint, which is then shown for 1.5 seconds.
    /// </summary>
    public void ShownNecessary(SpriteAnimationController anim)
    {
        if (_necessaryCorutine != null)
        {
            StopCoroutine(_necessaryCorutine);
        }

        _necessaryCorutine = ShownNecessaryDelayed(1.5f, anim);
        StartCoroutine(_necessaryCorutine);
    }

    /// <summary>
    /// Copies the given controller's animations into the HUD's own _necessary object and sets its
    /// Image to the first frame of the first animation, so anim needs at least one animation with
    /// one frame. Play is called explicitly only when PlayOnAwake is false. A null anim does
    /// nothing.
    /// </summary>
    private IEnumerator ShownNecessaryDelayed(float time, SpriteAnimationController anim)
    {
        if (anim != null)
        {
            _necessary.Animations = anim.Animations;
            _necessary.GetComponent<Image>().sprite = anim.Animations[0].Frames[0];
            
            _necessary.gameObject.SetActive(true);

            if (_necessary.PlayOnAwake == false)
            {
                _necessary.Play();
            }
            
            yield return new WaitForSeconds(time);
        
            _necessary.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Waits time scaled seconds, then runs callback; the save indicator's auto-hide uses it.
    /// </summary>
    private IEnumerator Delay(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        
        callback();
    }
}
