/*
 * Drives the shop panel: it shows and hides itself, and it locks every shop item while a DateTimer
 * on the same GameObject is running. When any item's AdUnlocker reports all ads watched, the timer
 * starts. The timer's start, tick and end events then switch all items to the locked state, update
 * their remaining-time text, and unlock them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuUIController : MonoBehaviour
{
    [SerializeField] private Button _exitButton;
    [SerializeField] private ShopItem[] _items;
    private DateTimer _dateTimer;

    private void Awake()
    {
        _exitButton.onClick.AddListener(Hide);

        // GetComponent looks only on this GameObject, so the DateTimer must sit beside this
        // controller.
        _dateTimer = GetComponent<DateTimer>();

        foreach (ShopItem shopItem in _items)
        {
            shopItem.AdUnlocker.OnAllAdWhatched.AddListener(OnAdUnlockItem);
        }

        _dateTimer.OnStartTimer += LockItems;
        _dateTimer.OnChangeTimerValue += ChangeLockItemsTime;
        _dateTimer.OnEndTimer += UnLockItems;
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    
    private void OnAdUnlockItem()
    {
        _dateTimer.StartTimer();
    }

    private void LockItems()
    {
        foreach (ShopItem item in _items)
        {
            item.ChangeBtnToTimeLocked();
        }
    }

    private void ChangeLockItemsTime(string time)
    {
        foreach (ShopItem item in _items)
        {
            item.ChangeLockedBtnTime(time);
        }
    }

    private void UnLockItems()
    {
        foreach (ShopItem item in _items)
        {
            item.ChangeBtnToTimeUnLocked();
        }
    }
}
