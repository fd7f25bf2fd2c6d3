/*
 * Yes/no confirmation that reports the choice through the callback passed to Show: Yes reports
 * true and leaves the popup open, while No reports false and then hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitPopup : MonoBehaviour {

    [SerializeField] private Button _yesBtn;
    [SerializeField] private Button _noBtn;

    private System.Action<bool> _result;

    private void Awake()
    {
        _yesBtn.onClick.AddListener(YesClick);
        _noBtn.onClick.AddListener(Hide);
    }

    public void Show(System.Action<bool> callback)
    {
        gameObject.SetActive(true);
        _result = callback;
    }

    public void YesClick()
    {
        if (_result != null)
            _result(true);
    }

    public void Hide()
    {
        if (_result != null)
            _result(false);
        gameObject.SetActive(false);
    }

}
