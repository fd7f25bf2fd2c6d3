/*
 * Starts a purchase of the first product in Purchasing.Items. When that product's purchase is
 * reported, it turns off ads, unlocks every difficulty, refreshes the menu's difficulty buttons
 * and destroys the assigned button object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableAdsButton : MonoBehaviour {

    [SerializeField] private MainMenuUIController _menuUiController;

    private Button _thisButton;
    [SerializeField] private GameObject _destroyBtn;

    private string _id;

    private void Awake()
    {
        _thisButton = GetComponent<Button>();

        _id = Purchasing.Instance.Items[0];

        // When ads are already off, the button object is removed at once and no click or purchase
        // handler is attached.
        if (Ads.AdsSystem.AdsDisabled)
        {
            DisableBtn();
            return;
        }

        _thisButton.onClick.AddListener(Buy);
        Purchasing.Instance.OnPurchased += OnPurchase;

    }

    public void Buy()
    {
        Purchasing.Instance.BuyNonConsumable(_id);
    }

    private void OnPurchase(string id)
    {
        // Purchases reported for any other id are ignored.
        if (_id.Equals(id))
        {
            Ads.AdsSystem.DisableAds();
            ComplexityController.UnlockAllComplexity();
            _menuUiController.ActivateComplexityButtons();
            DisableBtn();
        }
    }

    private void DisableBtn()
    {
        Destroy(_destroyBtn);
    }
}
