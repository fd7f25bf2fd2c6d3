/*
 * Keeps this button only on the iPhone player or the macOS editor, where a click asks Purchasing
 * to restore transactions. On any other platform, Awake destroys the button's own game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetPurchasingButton : MonoBehaviour {

    private Button _thisButton;

    private void Awake()
    {
        _thisButton = GetComponent<Button>();

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            _thisButton.onClick.AddListener(OnClick);
        }
        else
        {
            DisableBtn();
        }
    }

    private void OnClick()
    {
        Purchasing.Instance.RestorePurchases();
    }

    private void DisableBtn()
    {
        Destroy(gameObject);
    }
}
