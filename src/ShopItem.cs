/*
 * Manages one shop entry's buttons: buy for unowned items, select for owned ones, used for the
 * equipped one, and a timer while a time lock is active. On enable it refreshes the item's data
 * through ItemDataController and derives the button state from it. It also listens for another
 * item becoming used, and when that happens it unequips itself. Owned items ignore every time-lock
 * call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    [SerializeField] private GameObject _model = null;
    [SerializeField] private GameObject _modelImg = null;

    [SerializeField] private Button _buyBtn = null;
    [SerializeField] private Button _selectBtn = null;
    [SerializeField] private Button _usedBtn = null;
    [SerializeField] private Button _timerBtn = null;

    /// <summary>
    /// Found in Awake among the timer button's children; ChangeLockedBtnTime writes the countdown
    /// into it.
    /// </summary>
    private Text _timerTxt = null;

    [SerializeField] private ItemInfo _info = null;

    [SerializeField] private AdUnLocker _ad = null;

    [SerializeField]
    public ItemInfo Info
    {
        get { return _info; }
    }

    public AdUnLocker AdUnlocker
    {
        get { return _ad; }
    }

    private void Awake()
    {
        _selectBtn.onClick.AddListener(Use);

        _timerTxt = _timerBtn.gameObject.GetComponentInChildren<Text>();

        // On Android the 3D model is hidden and its image shown instead; every other platform
        // shows the model.
        if (Application.platform == RuntimePlatform.Android)
        {
            _model.SetActive(false);
            _modelImg.SetActive(true);
        }
        else
        {
            _model.SetActive(true);
            _modelImg.SetActive(false);
        }
    }

    private void OnEnable()
    {
        ItemDataController.OnChangeUsed += OnChangeUsed;
        // Item data is refreshed before UpdateState reads IsUse and Purchased.
        ItemDataController.UpdateInfoData(_info);
        UpdateState();
    }

    private void OnDisable()
    {
        ItemDataController.OnChangeUsed -= OnChangeUsed;
    }

    private void UpdateState()
    {
        // A used but unpurchased item falls through to the buy state; only owned items call Reach
        // on the ad unlocker.
        if (_info.IsUse && _info.Purchased)
        {
            ChangeBtnToUsed();
            _ad.Reach();
        }
        else if (_info.Purchased)
        {
            ChangeBtnToPurchased();
            _ad.Reach();
        }
        else
        {
            ChangeBtnToUnPurchased();
        }
    }

    private void OnChangeUsed(ItemId id)
    {
        // Only another item becoming used matters here: this item, if owned, is unequipped and
        // goes back to the select state; unowned items are left alone.
        if (id.Equals(_info.Id) == false && _info.Purchased)
        {
            ItemDataController.UnUseItem(_info);
            ChangeBtnToPurchased();
        }
    }

    public void OnPurchased()
    {
        // Buying equips the item straight away, and through Use the used state replaces the buy
        // button.
        ItemDataController.PurchaseItem(_info);
        Use();
    }

    public void Use()
    {
        ItemDataController.UseItem(_info);
        ChangeBtnToUsed();
    }

    public void ChangeBtnToUnPurchased()
    {
        EnableBuyBtn();

        if (_selectBtn != null)
        {
            _selectBtn.gameObject.SetActive(false);
        }

        if (_usedBtn != null)
        {
            _usedBtn.gameObject.SetActive(false);
        }
    }

    public void ChangeBtnToPurchased()
    {
        DisableBuyBtn();

        if (_selectBtn != null)
        {
            _selectBtn.gameObject.SetActive(true);
        }

        if (_usedBtn != null)
        {
            _usedBtn.gameObject.SetActive(false);
        }
    }

    public void ChangeBtnToTimeLocked()
    {
        // Owned items never show the timer.
        if(_info.Purchased)
        {
            return;
        }
        DisableBuyBtn();

        if (_selectBtn != null)
        {
            _selectBtn.gameObject.SetActive(false);
        }

        if (_usedBtn != null)
        {
            _usedBtn.gameObject.SetActive(false);
        }

        if (_timerBtn != null)
        {
            _timerBtn.gameObject.SetActive(true);
        }
    }

    public void ChangeLockedBtnTime(string time)
    {
        if(_info.Purchased)
        {
            return;
        }
        // The text is updated on every call, but the button layout is switched only the first
        // time, while the timer is still hidden.
        _timerTxt.text = time;

        if (_timerBtn.gameObject.activeSelf == false)
        {
            ChangeBtnToTimeLocked();
        }
    }

    /// <summary>
    /// Removing the lock hides the timer and gives an unowned item its buy button back.
    /// </summary>
    public void ChangeBtnToTimeUnLocked()
    {
        if (_info.Purchased == true)
        {
            return;
        }

        // The timer is hidden and the buy button restored, while select and used stay hidden.
        EnableBuyBtn();

        if (_selectBtn != null)
        {
            _selectBtn.gameObject.SetActive(false);
        }

        if (_usedBtn != null)
        {
            _usedBtn.gameObject.SetActive(false);
        }

        if (_timerBtn != null)
        {
            _timerBtn.gameObject.SetActive(false);
        }
    }

    public void ChangeBtnToUsed()
    {
        DisableBuyBtn();

        if (_selectBtn != null)
        {
            _selectBtn.gameObject.SetActive(false);
        }

        if (_usedBtn != null)
        {
            _usedBtn.gameObject.SetActive(true);
        }
    }

    private void DisableBuyBtn()
    {
        if (_buyBtn == null)
        {
            return;
        }
        // The buy button is hidden by turning off its Button, its image and its child Text, while
        // its GameObject stays active; EnableBuyBtn reverses all three.
        _buyBtn.enabled = false;
        _buyBtn.image.enabled = false;
        _buyBtn.GetComponentInChildren<Text>().enabled = false;
    }

    private void EnableBuyBtn()
    {
        if (_buyBtn == null)
        {
            return;
        }
        _buyBtn.enabled = true;
        _buyBtn.image.enabled = true;
        _buyBtn.GetComponentInChildren<Text>().enabled = true;
    }
}
