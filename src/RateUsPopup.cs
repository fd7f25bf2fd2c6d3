/*
 * Rate prompt shown at most once per saved preferences. Show needs a ShowRateUs key, which this
 * class never sets, and no Rated or RateShown key. Rate records Rated, opens the store page and
 * hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPopup : MonoBehaviour {

    [SerializeField] private Button _rateBtn;
    [SerializeField] private Button _cancelBtn;

    [SerializeField] private string _andUrl;
    [SerializeField] private string _iosUrl;

    private bool _rated { get { return PlayerPrefs.HasKey("Rated"); }}
    private bool Shown { get { return PlayerPrefs.HasKey("RateShown"); } }

    private void Awake()
    {
        _rateBtn.onClick.AddListener(Rate);
        _cancelBtn.onClick.AddListener(Hide);
    }

    private void Rate()
    {
        // Only the key's presence is checked, so the stored value does not matter.
        PlayerPrefs.SetString("Rated", string.Empty);

        // Android opens _andUrl; every other platform, the editor included, opens _iosUrl.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(_andUrl);
        }
        else
        {
            Application.OpenURL(_iosUrl);
        }

        Hide();
    }

    public void Show()
    {
        if (PlayerPrefs.HasKey("ShowRateUs") && !_rated && !Shown)
        {
            PlayerPrefs.SetString("RateShown", "True");
            gameObject.SetActive(true);
        }
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
