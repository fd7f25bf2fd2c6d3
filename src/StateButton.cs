/*
 * Presents one logical button in three visual states (active, inactive and loading), each backed
 * by its own optional Button. Changing state activates the matching Button's GameObject and
 * deactivates the other two. Clicks on any of them are forwarded as plain C# events, so callers
 * can react without holding the Button references.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateButton : MonoBehaviour
{
    [SerializeField] private Button _activeBtn;
    [SerializeField] private Button _unactiveBtn;
    [SerializeField] private Button _loadingBtn;

    private void Awake()
    {
        // Each Button is optional. Unassigned ones are skipped here and in EnableBtn, so a state
        // with no Button simply shows nothing.
        if(_activeBtn != null)
        {
            _activeBtn.onClick.AddListener(ActiveClick);
        }

        if (_unactiveBtn != null)
        {
            _unactiveBtn.onClick.AddListener(UnactiveClick);
        }

        if(_loadingBtn != null)
        {
            _loadingBtn.onClick.AddListener(LoadingClick);
        }
    }

    public event System.Action OnActiveButtonClick;
    public event System.Action OnUnactiveButtonClick;
    public event System.Action OnLoadingButtonClick;

    public void ChangeStateToActive()
    {
        EnableBtn(_activeBtn, true);
        EnableBtn(_unactiveBtn, false);
        EnableBtn(_loadingBtn, false);
    }

    public void ChangeStateToLoading()
    {
        EnableBtn(_activeBtn, false);
        EnableBtn(_unactiveBtn, false);
        EnableBtn(_loadingBtn, true);
    }

    public void ChangeStateToUnactive()
    {
        EnableBtn(_activeBtn, false);
        EnableBtn(_unactiveBtn, true);
        EnableBtn(_loadingBtn, false);
    }

    private void EnableBtn(Button btn, bool enable)
    {
        if (btn == null)
        {
            return;
        }

        btn.gameObject.SetActive(enable);
    }

    private void ActiveClick()
    {
        // The event is null when nobody has subscribed, so the check avoids a
        // NullReferenceException on clicks that no one listens to.
        if(OnActiveButtonClick != null)
        {
            OnActiveButtonClick();
        }
    }

    private void UnactiveClick()
    {
        if (OnUnactiveButtonClick != null)
        {
            OnUnactiveButtonClick();
        }
    }

    private void LoadingClick()
    {
        if (OnLoadingButtonClick != null)
        {
            OnLoadingButtonClick();
        }
    }
}
