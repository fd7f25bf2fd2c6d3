/*
 * Opens the no-ads popup when the Button on the same object is clicked; Awake replaces any
 * serialized _btn with that component.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsOpenPopupBtn : MonoBehaviour {

    [SerializeField] private Button _btn;

    [SerializeField] private NoAdsPopup _noAdsPopup;

    private void Awake()
    {
        _btn = GetComponent<Button>();
        _btn.onClick.AddListener(Click);
    }

    public void Click()
    {
        _noAdsPopup.Shown();
    }
}
